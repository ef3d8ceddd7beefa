/*
 * Shows text in a read-only, unwrapped text box and reports the caret's line and column whenever a
 * mouse button or key is released. Entering the panel makes it the model's current document.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace IvyTemplate
{
    /// <summary>
    /// A text document (txt, htm, xml, json). Its parser is the text itself, which templates get
    /// as s.
    /// </summary>
    public class PreviewPanelString : DockContent
    {
        public delegate void CursorLocationEventHandler(float X, float Y, string message);

        public event CursorLocationEventHandler CursorLocationChanged;

        readonly EditorModel model;
        public readonly TextBox txtText = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public string FileName { get; private set; }
        public string Parser { get; private set; }

        public PreviewPanelString(EditorModel model, string text, string fileName)
        {
            this.model = model;
            Parser = text;
            FileName = fileName;
            Text = fileName;
            TabText = System.IO.Path.GetFileName(fileName);
            txtText.Text = text;
            txtText.MouseUp += (s, e) => location();
            txtText.KeyUp += (s, e) => location();
            Controls.Add(txtText);
        }

        void location()
        {
            string before = txtText.Text.Substring(0, txtText.SelectionStart);
            int line = before.Split('\n').Length - 1;
            int column = before.Length - before.LastIndexOf('\n') - 1;
            CursorLocationChanged?.Invoke(column, line, "Line: " + (line + 1) + "  Column: " + (column + 1) + "  Position: " + txtText.SelectionStart);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            model.Select(this);
        }
    }
}
