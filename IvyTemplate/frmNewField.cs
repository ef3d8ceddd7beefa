/*
 * Dialog with a caption label and one text box for field names. The constructor gives the label no
 * text, so it stays empty unless it is set from outside. OK and Cancel carry dialog results, and
 * as accept and cancel buttons they answer Enter and Escape.
 */
using System.Windows.Forms;

namespace IvyTemplate
{
    /// <summary>Asks for the names of new fields, several separated by commas or spaces.</summary>
    public class frmNewField : Form
    {
        public readonly Label lblTemplateName = new Label { Left = 12, Top = 12, Width = 360 };
        public readonly TextBox txtFieldName = new TextBox { Left = 12, Top = 40, Width = 360 };

        public frmNewField()
        {
            Text = "New Field";
            Helper.SetDialogStyle(this, 384, 110);
            var cmdOk = new Button { Text = "OK", Left = 216, Top = 74, DialogResult = DialogResult.OK };
            var cmdCancel = new Button { Text = "Cancel", Left = 297, Top = 74, DialogResult = DialogResult.Cancel };
            AcceptButton = cmdOk;
            CancelButton = cmdCancel;
            Controls.AddRange(new Control[] { lblTemplateName, txtFieldName, cmdOk, cmdCancel });
        }
    }
}
