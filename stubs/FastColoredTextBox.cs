// Stand-in for FastColoredTextBox (FastColoredTextBoxNS), which no registry here serves: an
// editable multi-line code box over a WinForms TextBox. The highlighting settings the designers
// set are kept as plain properties and draw nothing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
    public enum Language { Custom, CSharp, VB, HTML, XML, SQL, PHP, JS, Lua, JSON }

    public enum BracketsHighlightStrategy { Strategy1, Strategy2 }

    /// <summary>Colours of the box's own marks; the designers read it from their resources.</summary>
    [Serializable]
    public class ServiceColors
    {
        public Color CollapseMarkerForeColor { get; set; }
        public Color CollapseMarkerBackColor { get; set; }
        public Color CollapseMarkerBorderColor { get; set; }
        public Color ExpandMarkerForeColor { get; set; }
        public Color ExpandMarkerBackColor { get; set; }
        public Color ExpandMarkerBorderColor { get; set; }
    }

    public class FastColoredTextBox : TextBox, ISupportInitialize
    {
        public FastColoredTextBox()
        {
            Multiline = true;
            AcceptsTab = true;
            AcceptsReturn = true;
            ScrollBars = ScrollBars.Both;
        }

        public char[] AutoCompleteBracketsList { get; set; }
        public string AutoIndentCharsPatterns { get; set; }
        public Size AutoScrollMinSize { get; set; }
        public Brush BackBrush { get; set; }
        public BracketsHighlightStrategy BracketsHighlightStrategy { get; set; }
        public int CharHeight { get; set; }
        public int CharWidth { get; set; }
        public Color DisabledColor { get; set; }
        public bool IsReplaceMode { get; set; }
        public Language Language { get; set; }
        public char LeftBracket { get; set; }
        public char LeftBracket2 { get; set; }
        public char RightBracket { get; set; }
        public char RightBracket2 { get; set; }
        public Padding Paddings { get; set; }
        public Color SelectionColor { get; set; }
        public ServiceColors ServiceColors { get; set; }
        public bool ShowLineNumbers { get; set; }
        public int WordWrapIndent { get; set; }
        public int Zoom { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
