/*
 * Builds a fixed-size About dialog in code: a label with the editor's assembly version and the
 * parser library's version, and one OK button.
 */
using System.Windows.Forms;

namespace IvyTemplate
{
    /// <summary>The program's name and the versions of the editor and of SytaNix.</summary>
    public class frmAbout : Form
    {
        public frmAbout()
        {
            Text = "About";
            Helper.SetDialogStyle(this, 360, 130);
            var lblAbout = new Label
            {
                Left = 12, Top = 12, Width = 336, Height = 70,
                Text = "Ivy Template Editor\r\nVersion " + typeof(frmAbout).Assembly.GetName().Version + "\r\nSytaNix " + SytaNix.PdfParser.Version
            };
            var cmdOk = new Button { Text = "OK", Left = 273, Top = 95, DialogResult = DialogResult.OK };
            // The same button is both accept and cancel, so Enter and Escape both close the dialog
            // with OK.
            AcceptButton = cmdOk;
            CancelButton = cmdOk;
            Controls.AddRange(new Control[] { lblAbout, cmdOk });
        }
    }
}
