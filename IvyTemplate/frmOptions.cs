/*
 * Options dialog built entirely in code. Every input is a public readonly field, so the owner can
 * fill it and read it back directly; the constructor only lays the controls out and adds them. The
 * two sets of radio buttons sit in separate group boxes, which lets one token-layout choice and
 * one OCR-mode choice be checked at the same time. Check boxes on the form itself are independent
 * of each other. OK and Cancel close the form through their DialogResult values.
 */
using System.Windows.Forms;

namespace IvyTemplate
{
    /// <summary>
    /// The options for reading PDFs: lines, curves, annotations, images, shadows, token layout and
    /// merge tolerance, and OCR. frmMain fills the controls from the model's PdfReadOptions and
    /// reads them back on OK.
    /// </summary>
    public class frmOptions : Form
    {
        public readonly CheckBox chkReadLines = new CheckBox { Text = "Read lines", Left = 12, Top = 12, Width = 200 };
        public readonly CheckBox chkReadCurves = new CheckBox { Text = "Read curves", Left = 12, Top = 36, Width = 200 };
        public readonly CheckBox chkReadAnnotations = new CheckBox { Text = "Read annotations", Left = 12, Top = 60, Width = 200 };
        public readonly CheckBox chkReadImages = new CheckBox { Text = "Read images", Left = 12, Top = 84, Width = 200 };
        public readonly CheckBox chkRemoveShadows = new CheckBox { Text = "Remove shadows", Left = 12, Top = 108, Width = 200 };
        public readonly CheckBox chkSplitTokensByLines = new CheckBox { Text = "Split tokens by lines", Left = 12, Top = 132, Width = 200 };
        /// <summary>
        /// Range is 0 to 100, since the NumericUpDown default minimum is 0. One decimal is shown
        /// and the arrows step by 0.1, so 2.5 goes to 2.6.
        /// </summary>
        public readonly NumericUpDown nuTokenMergeTolerance = new NumericUpDown { Left = 160, Top = 160, Width = 70, DecimalPlaces = 1, Increment = 0.1m, Maximum = 100 };
        /// <summary>
        /// These four are placed in the Token layout group below. Radio buttons with the same
        /// parent exclude each other, so only one of the four can be checked.
        /// </summary>
        public readonly RadioButton radioUseWhitespace = new RadioButton { Text = "Use whitespace tokens", Top = 20, Left = 10, Width = 200 };
        public readonly RadioButton radioIgnoreWhitespace = new RadioButton { Text = "Ignore whitespace tokens", Top = 44, Left = 10, Width = 200 };
        public readonly RadioButton radioFollowPdf = new RadioButton { Text = "Follow PDF sequence", Top = 68, Left = 10, Width = 200 };
        public readonly RadioButton radioNone = new RadioButton { Text = "None", Top = 92, Left = 10, Width = 200 };
        public readonly CheckBox chkRunOcr = new CheckBox { Text = "Run OCR on images", Left = 250, Top = 12, Width = 200 };
        public readonly TextBox txtTesseractDataFolder = new TextBox { Left = 370, Top = 40, Width = 150 };
        public readonly TextBox txtTesseractLanguage = new TextBox { Left = 370, Top = 68, Width = 150 };
        /// <summary>
        /// The OCR mode choices go into their own group, so checking one here does not clear the
        /// token-layout choice.
        /// </summary>
        public readonly RadioButton radioAlways = new RadioButton { Text = "Always", Top = 20, Left = 10, Width = 240 };
        public readonly RadioButton radioWhenNoText = new RadioButton { Text = "When the document has no text", Top = 44, Left = 10, Width = 240 };
        public readonly RadioButton radioWhenNoOverlap = new RadioButton { Text = "When no text overlaps the image", Top = 68, Left = 10, Width = 240 };

        public frmOptions()
        {
            Text = "Options";
            Helper.SetDialogStyle(this, 540, 330);
            var layout = new GroupBox { Text = "Token layout", Left = 12, Top = 190, Width = 220, Height = 120 };
            layout.Controls.AddRange(new Control[] { radioUseWhitespace, radioIgnoreWhitespace, radioFollowPdf, radioNone });
            var ocrMode = new GroupBox { Text = "OCR", Left = 250, Top = 100, Width = 270, Height = 100 };
            ocrMode.Controls.AddRange(new Control[] { radioAlways, radioWhenNoText, radioWhenNoOverlap });
            var cmdOk = new Button { Text = "OK", Left = 364, Top = 290, DialogResult = DialogResult.OK };
            var cmdCancel = new Button { Text = "Cancel", Left = 445, Top = 290, DialogResult = DialogResult.Cancel };
            AcceptButton = cmdOk;
            CancelButton = cmdCancel;
            // The captions are unnamed labels created inline, so only the input controls can be
            // reached from outside. The two group boxes are added here as single controls carrying
            // their radio buttons.
            Controls.AddRange(new Control[] { chkReadLines, chkReadCurves, chkReadAnnotations, chkReadImages, chkRemoveShadows, chkSplitTokensByLines,
                new Label { Text = "Token merge tolerance", Left = 12, Top = 162, Width = 145 }, nuTokenMergeTolerance, layout, chkRunOcr,
                new Label { Text = "Tesseract data folder", Left = 250, Top = 42, Width = 118 }, txtTesseractDataFolder,
                new Label { Text = "Tesseract language", Left = 250, Top = 70, Width = 118 }, txtTesseractLanguage, ocrMode, cmdOk, cmdCancel });
        }
    }
}
