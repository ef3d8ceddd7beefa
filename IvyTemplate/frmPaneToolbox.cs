/*
 * A dockable toolbox pane that drives the PdfParser held by the shared EditorModel. Most buttons
 * follow one path: read options from the pane's controls, call one parser operation, redraw the
 * current preview panel, and rebuild txtCode from the parser's ParsingHistory. Exceptions inside a
 * try block are shown in a message box. Range filtering is a two-step sequence: Start Selection
 * picks the panel and shows its selection rectangle, then a filter button reads that rectangle,
 * applies the filter and ends the selection. SuggestDefinition writes a suggested definition into
 * the history by walking neighbouring tokens, and the insert button passes txtCode's text to
 * DefinitionInsert subscribers.
 */
using FastColoredTextBoxNS;
using SytaNix;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using System.Text.RegularExpressions;

namespace IvyTemplate
{
    public partial class frmPaneToolbox : DockContent
    {
        /// <summary>
        /// Stays null until Start Selection is clicked; userRect, endRangeSelection and the filter
        /// buttons all read through it, so they need that click first.
        /// </summary>
        private PreviewPanel selectionPreviewPanel;
        public event DefinitionInsertEventHandler DefinitionInsert;
        public delegate void DefinitionInsertEventHandler(string definition);

        /// <summary>
        /// parser, selectedToken and previewPanel below only forward to this model, so setting them
        /// here changes the state other panes see through the same model.
        /// </summary>
        public EditorModel model;
        PdfParser parser { get => model.parser; set => model.parser = value; }

        /// <summary>
        /// The rectangle the user drew on the selection panel, in integer preview coordinates.
        /// </summary>
        private Rectangle userRect { get => selectionPreviewPanel.UserRect; set => selectionPreviewPanel.UserRect = value; }
        private Token selectedToken { get => model.selectedToken; set=>model.selectedToken=value; }

        private PreviewPanel previewPanel { get => model.previewPanel; set => model.previewPanel =value; }

        public frmPaneToolbox()
        {
            InitializeComponent();
        }

        public void RefreshHistory()
        {
            showHistory();
        }

        /// <summary>
        /// Rebuilds the whole text on each call: a leading "p", then each history entry prefixed by
        /// "." and followed by CRLF, so ["Reset()", "Find(\"Total\")"] becomes
        /// "p.Reset()\r\n.Find(\"Total\")\r\n".
        /// </summary>
        private void showHistory()
        {
            txtCode.Clear();
            txtCode.Text = "p";
            for (int i = 0; i < parser.ParsingHistory.Count; i++)
            {
                txtCode.Text += "." + parser.ParsingHistory[i] + "\r\n";
            }
        }

        /// <summary>
        /// Run the step, redraw, then refresh the history. If the parser throws, the message is
        /// shown and the parser stays in whatever state the call left it.
        /// </summary>
        private void cmdFind_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Find(txtFind.Text);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdFindPrev_Click(object sender, EventArgs e)
        {
            try
            {
                parser.FindPrev(txtFind.Text);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdFindRegex_Click(object sender, EventArgs e)
        {
            try
            {
                // The box text is compiled as a pattern without escaping. An invalid pattern
                // throws here and reaches the message box before the parser is called.
                Regex regex = new Regex(txtFind.Text);
                parser.Find(regex);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        /// <summary>
        /// Button captions differ from field names: cmdHigher is captioned "Above" and calls Above,
        /// while cmdAbove is captioned "Up" and calls Up.
        /// </summary>
        private void cmdHigher_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Above(0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        /// <summary>
        /// Captioned "Below", while cmdBelow is captioned "Down" and calls Down.
        /// </summary>
        private void cmdLower_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Below(0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        /// <summary>
        /// Left, Right, Up and Down are called with two zero arguments, and Above and Below with
        /// one.
        /// </summary>
        private void cmdLeft_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Left(0,0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdRight_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Right(0,0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdAbove_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Up(0,0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdBelow_Click(object sender, EventArgs e)
        {
            try
            {
                parser.Down(0,0);
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset comes first, then TraceClear, and only then the redraw, so the preview
                // shows the reset state.
                parser.Reset();
                parser.TraceClear();
                previewPanel.Redraw();
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }
        private void cmdClearBorders_Click(object sender, EventArgs e)
        {
            txtColumnBorders.Text = "";
        }
        private void cmdTable_Click(object sender, EventArgs e)
        {
            try
            {
                // A blank text box leaves that option at the PdfTableOptions default. ToNumber
                // yields a nullable double, so text it cannot read makes the float cast throw, and
                // the catch below shows the message.
                PdfTableOptions options = new PdfTableOptions();
                if (!string.IsNullOrWhiteSpace(txtWhiteSpaceLimit.Text))
                {
                    options.WhiteSpaceLimit = (float)txtWhiteSpaceLimit.Text.ToNumber();
                }
                if (!string.IsNullOrWhiteSpace(txtMaxRowHeight.Text))
                {
                    options.MaxRowHeight = (float)txtMaxRowHeight.Text.ToNumber();
                }
                options.HeaderSeparatedByLine = chkHeaderSeparatedByLine.Checked;
                options.IncludeUnmatchedCells = chkIncludeUnmatchedCells.Checked;
                options.MultiPage = chkMultPage.Checked;
                options.ColumnsSeparatedByLines = chkColumnsSeparatedByLines.Checked;
                options.RowsSeparatedByLines = chkRowsSeparatedByLines.Checked;
                options.KeepCurrentPosition = chkKeepPosition.Checked;

                if (txtColumnBorders.Text.Trim().Length > 0)
                {
                    // Empty pieces, as between the comma and space of "1, 2", are dropped. A "\r"
                    // left by a line break is removed by the per-piece Trim.
                    string[] borders = txtColumnBorders.Text.Trim().Split(new char[] { ',', ' ', ';', '|', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // Any piece that fails to parse stops the whole click, and no table is built.
                    // For example, "10,x,30" reports 'x'.
                    double[] bordersDouble = new double[borders.Length];
                    for(int i=0;i<borders.Length;i++)
                    {
                        if(!double.TryParse(borders[i].Trim(),out double b))
                        {
                            MessageBox.Show("Error parsing number '" + borders[i] + "'");
                            return;
                        }
                        bordersDouble[i] = b;
                    }
                    options.ColumnBorders = bordersDouble;
                }
                // The history is refreshed after Table so txtCode shows whatever that call
                // recorded.
                frmTable.PreviewTable(parser.Table(options), this);
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }

        }

        /// <summary>
        /// Builds the same options as cmdTable_Click, but sends them to parser.Grid.
        /// </summary>
        private void cmdGrid_Click(object sender, EventArgs e)
        {
            try
            {
                PdfTableOptions options = new PdfTableOptions();
                if (!string.IsNullOrWhiteSpace(txtWhiteSpaceLimit.Text))
                {
                    options.WhiteSpaceLimit = (float)txtWhiteSpaceLimit.Text.ToNumber();
                }
                if (!string.IsNullOrWhiteSpace(txtMaxRowHeight.Text))
                {
                    options.MaxRowHeight = (float)txtMaxRowHeight.Text.ToNumber();
                }
                options.HeaderSeparatedByLine = chkHeaderSeparatedByLine.Checked;
                options.IncludeUnmatchedCells = chkIncludeUnmatchedCells.Checked;
                options.MultiPage = chkMultPage.Checked;
                options.ColumnsSeparatedByLines = chkColumnsSeparatedByLines.Checked;
                options.RowsSeparatedByLines = chkRowsSeparatedByLines.Checked;
                options.KeepCurrentPosition = chkKeepPosition.Checked;

                if (txtColumnBorders.Text.Trim().Length > 0)
                {
                    // Empty pieces are not removed here, so the numbers need exactly one separator
                    // between them. "10,20" parses, but "10, 20" gives an empty piece and the
                    // parse error for ''.
                    string[] borders = txtColumnBorders.Text.Trim().Split(new char[] { ',', ' ', ';', '|', '\n' });
                    double[] bordersDouble = new double[borders.Length];
                    for (int i = 0; i < borders.Length; i++)
                    {
                        if (!double.TryParse(borders[i].Trim(), out double b))
                        {
                            MessageBox.Show("Error parsing number '" + borders[i] + "'");
                            return;
                        }
                        bordersDouble[i] = b;
                    }
                    options.ColumnBorders = bordersDouble;
                }
                frmTable.PreviewTable(parser.Grid(options), this);
                showHistory();
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }

        private void cmdRange_Click(object sender, EventArgs e)
        {
            // Uses the registered panel whose ID matches the current preview panel. First throws
            // if no panel in model.previewPanels matches, and nothing here catches that.
            selectionPreviewPanel = model.previewPanels.First(r => r.ID == previewPanel.ID);
            selectionPreviewPanel.ShowSelectionRectangle();
            // Swaps the Start and Cancel buttons. endRangeSelection swaps them back.
            cmdRange.Visible = false;
            cmdRangeCancel.Visible = true;
        }

        private void cmdRangeCancel_Click(object sender, EventArgs e)
        {
            endRangeSelection(); 
        }
        /// <summary>
        /// Shared by Cancel and by all four filter buttons, which call it after applying their
        /// filter.
        /// </summary>
        private void endRangeSelection() 
        {
            
            selectionPreviewPanel.HideSelectionRectangle();
            showHistory();
            cmdRange.Visible = true;
            cmdRangeCancel.Visible = false;
        }
        private void cmdClearFilter_Click(object sender, EventArgs e)
        {
            parser.FilterClear();
            previewPanel.Redraw();
        }

        private void cmdWindow_Click(object sender, EventArgs e)
        {
            // Passes the rectangle as left, top, right and bottom edges.
            selectionPreviewPanel.PdfParser.FilterWindow(userRect.X, userRect.Y, userRect.Right, userRect.Bottom);
            endRangeSelection();
        }

        private void cmdOffset_Click(object sender, EventArgs e)
        {

            // Sends the distances from the selected token to the rectangle's edges, each rounded
            // up. For example, a token at (100.4, 50.2) and a rect of X=90, Y=40, Right=200,
            // Bottom=70 give 11, 11, 100 and 20. A token must already be selected.
            selectionPreviewPanel.PdfParser.FilterOffset((float)Math.Ceiling(selectedToken.X - userRect.X),
                (float)Math.Ceiling(selectedToken.Y - userRect.Y),
                (float)Math.Ceiling(userRect.Right - selectedToken.X),
                (float)Math.Ceiling(userRect.Bottom - selectedToken.Y));
            endRangeSelection();
        }

        private void cmdCWindow_Click(object sender, EventArgs e)
        {
            selectionPreviewPanel.PdfParser.FilterCWindow(userRect.X, userRect.Y, userRect.Right, userRect.Bottom);
            endRangeSelection();
        }

        private void cmdCOffset_Click(object sender, EventArgs e)
        {
            // Computes the same rounded distances as cmdOffset_Click, but calls FilterCOffset.
            selectionPreviewPanel.PdfParser.FilterCOffset((float)Math.Ceiling(selectedToken.X - userRect.X),
                (float)Math.Ceiling(selectedToken.Y - userRect.Y),
                (float)Math.Ceiling(userRect.Right - selectedToken.X),
                (float)Math.Ceiling(userRect.Bottom - selectedToken.Y));
            endRangeSelection();
        }
        private void cmdText_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts from the compact default. The radio buttons are exclusive, so at most one
                // of the two checks below changes it.
                TextPosition pos = TextPosition.GeometricCompact;
                if (radioGeometricSpaced.Checked)
                {
                    pos = TextPosition.GeometricSpaced;
                }

                if (radioTokenOrder.Checked)
                {
                    pos = TextPosition.TokenOrder;
                }

                bool removeBlanks = chkRemoveBlankLines.Checked;
                bool trim = chkTrimSpaces.Checked;

                // txtLineDeviation must hold a number, otherwise nothing is extracted.
                if (!double.TryParse(txtLineDeviation.Text.Trim(), out double deviation))
                {
                    MessageBox.Show("Error parsing number '" + txtLineDeviation.Text + "'");
                    return;
                }

                // The text comes from a clone filtered to the current page. The main parser then
                // has its filter cleared and takes over the clone's history, so txtCode shows the
                // steps the clone recorded.
                PdfParser pageParser = parser.Clone().FilterCurrentPage();
                string text;
                // When all settings match the designer defaults (compact, both boxes checked,
                // deviation 5), the parameterless overload is used.
                if (pos==TextPosition.GeometricCompact && removeBlanks == true && trim == true && deviation == 5)
                {
                    text = pageParser.ExtractText();
                }
                else 
                {
                    text = pageParser.ExtractText(pos, removeBlanks, trim, deviation);
                }
                parser.FilterClear();
                parser.ParsingHistory = pageParser.ParsingHistory;
                showHistory();
                MessageBox.Show(text);
            }
            catch (Exception r)
            {
                MessageBox.Show(r.Message);
            }
        }
        private void frmPaneToolbox_Load(object sender, EventArgs e)
        {
            // Keeps the pane's Enabled in step with model.EnableToolbox and updates it when that
            // property changes.
            DataBindings.Add("Enabled", model, "EnableToolbox", true, DataSourceUpdateMode.OnPropertyChanged);

        }
        /// <summary>
        /// Replaces the history with one suggested definition entry for the selected token. Text
        /// that is neither a number nor a date is found directly. A number or date is reached from
        /// a text label, found first to its left on the same line and, failing that, above it.
        /// previewPanel.selectedTokenCollectionIndex is used as an index into parser.Tokens, so
        /// both must refer to the same token list.
        /// </summary>
        public void SuggestDefinition()
        {
            string text = previewPanel.selectedToken.Text;
            double? num = text.ToNumber();
            if (num == null)
            {
                if (text.ToDate() == null)
                {
                    if (isFirst(previewPanel.selectedTokenCollectionIndex))
                    {
                        txtCode.Clear();
                        string definition = "Reset()\r\n.Find(\"" + previewPanel.selectedToken.Text + "\")";
                        parser.ParsingHistory.Clear();
                        parser.TraceClear();
                        parser.ParsingHistory.Add(definition);

                        showHistory();
                        return;
                    }
                    else
                    {
                        // An earlier token already contains this text, so anchor Find steps are
                        // put in front to reach this occurrence.
                        string anchorPath = findAnchorPath(previewPanel.selectedTokenCollectionIndex);
                        string definition = "Reset()" + anchorPath + "\r\n.Find(\"" + previewPanel.selectedToken.Text + "\")";
                        parser.ParsingHistory.Clear();
                        parser.TraceClear();
                        parser.ParsingHistory.Add(definition);

                        showHistory();
                        return;
                    }
                }
            }
            // Steps left across numeric and date tokens, adding one .Right() per step, until a
            // label is reached. For a row "Total 12.50 3.00" with "3.00" selected, this walks over
            // "12.50" to "Total" and yields two .Right() steps.
            string steps = "";
            int index = previewPanel.selectedTokenCollectionIndex;
            int labelIndex;
            while (true)
            {
                labelIndex = findLeftToken(index);
                if (labelIndex < 0)
                {
                    break;
                }

                steps += "\r\n.Right()";
                index = labelIndex;
                num = parser.Tokens[labelIndex].Text.ToNumber();
                if (num == null)
                {
                    if (parser.Tokens[labelIndex].Text.ToDate() == null)
                    {
                        break;
                    }
                }
            }
            // If the left walk ended without a label (labelIndex is -1), its steps are discarded
            // and the same walk is repeated upwards with .Down() steps, starting from the selected
            // token again.
            index = previewPanel.selectedTokenCollectionIndex;
            if (labelIndex < 0)
            {
                steps = "";
                while (true)
                {
                    labelIndex = findUpToken(index);
                    if (labelIndex < 0)
                    {
                        break;
                    }

                    steps += "\r\n.Down()";
                    index = labelIndex;
                    num = parser.Tokens[labelIndex].Text.ToNumber();
                    if (num == null)
                    {
                        if (parser.Tokens[labelIndex].Text.ToDate() == null)
                        {
                            break;
                        }
                    }
                }
            }
            if (labelIndex >= 0)
            {
                string anchorPath = findAnchorPath(labelIndex);
                // The whole definition is stored as a single history entry, so showHistory prints
                // it after one "p.".
                string definition = "Reset()" + anchorPath + "\r\n.Find(\"" + parser.Tokens[labelIndex].Text + "\")" + steps;
                parser.ParsingHistory.Clear();
                parser.TraceClear();
                parser.ParsingHistory.Add(definition);
                showHistory();
            }
            else
            {
                MessageBox.Show("Could not suggest a definition");
            }
        }
        /// <summary>
        /// Takes the token's horizontal centre and returns the nearest earlier token in list order
        /// whose horizontal span covers it. For X=100 and Width=20 the centre is 110, so a token
        /// spanning 95 to 125 matches. Neither Y nor page is compared, and -1 means no match.
        /// </summary>
        private int findUpToken(int index)
        {
            float X = parser.Tokens[index].X+parser.Tokens[index].Width/2;
            for(int i=index-1;i>=0;i--)
            {
                if(parser.Tokens[i].X<=X && parser.Tokens[i].X+parser.Tokens[i].Width>=X)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Takes the vertical centre and scans back on the same page only, stopping at the first
        /// page change. A match must cover that centre vertically and start further left. -1 means
        /// no match.
        /// </summary>
        private int findLeftToken(int index)
        {
            float Y = parser.Tokens[index].Y + parser.Tokens[index].Height/ 2;
            int page = parser.Tokens[index].Page;
            for (int i = index - 1; i >= 0; i--)
            {
                if (parser.Tokens[i].Page != page)
                {
                    break;
                }
                if (parser.Tokens[i].Y <= Y && parser.Tokens[i].Y + parser.Tokens[i].Height >= Y && parser.Tokens[i].X < parser.Tokens[index].X)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds the Find steps needed before Find(text) so it lands on this occurrence. Scanning
        /// back, each earlier token containing the text adds a Find in front. A heading candidate
        /// also adds one and, unless it is itself first, is anchored recursively.
        /// </summary>
        private string findAnchorPath(int index)
        {
            if(index<=0)
            {
                return "";
            }
            if(isFirst(index))
            {
                return "";
            }
            string path = "";
            for (int i = index-1;i>=0;i--)
            {
                if(parser.Tokens[i].Text.Contains(parser.Tokens[index].Text))
                {
                    path = "\r\n.Find(\"" + parser.Tokens[i].Text + "\")" + path;
                    if (isFirst(i))
                    {
                        return path;
                    }
                }
                // A heading candidate is more than 1.9 taller, or more than 0.9 taller and bold
                // while the target is not. With a target of height 10 and not bold, a bold 11
                // qualifies but a plain 11 does not.
                if (parser.Tokens[i].Height > parser.Tokens[index].Height + 1.9 || 
                    (parser.Tokens[i].Height > parser.Tokens[index].Height +0.9 && 
                    parser.Tokens[index].Bold==false && 
                    parser.Tokens[i].Bold==true
                    ))
                {
                    // Trimmed text of 3 characters or fewer, numbers and dates are never used as
                    // headings.
                    if (parser.Tokens[i].Text.Trim().Length > 3)
                    {
                        if (parser.Tokens[i].Text.ToNumber() == null)
                        {
                            if (parser.Tokens[i].Text.ToDate() == null)
                            {
                                path = "\r\n.Find(\"" + parser.Tokens[i].Text + "\")" + path;
                                if(isFirst(i))
                                {
                                    return path;
                                }
                                return (findAnchorPath(i) + path);
                            }
                        }
                    }
                }
            }
            return path;
        }
        /// <summary>
        /// True when no earlier token's text contains this token's text, using a case-sensitive
        /// substring test. Index 0 is always first, and "Total" is not first after "Grand Total".
        /// </summary>
        private bool isFirst(int index)
        {
            for (int i = index - 1; i >= 0; i--)
            {
                if (parser.Tokens[i].Text.Contains(parser.Tokens[index].Text))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calls the Next handler directly, which ignores its sender and event arguments.
        /// </summary>
        public void FindThis()
        {
            txtFind.Text = previewPanel.selectedToken.Text;

            cmdFind_Click(null, null);
        }

        /// <summary>
        /// Writes the borders comma-joined, for example {12.5, 80} becomes "12.5,80". Both table
        /// handlers split on the comma.
        /// </summary>
        public void ColumnBordersChanged(double[] borders)
        {
            txtColumnBorders.Text = string.Join<double>(",", borders);
        }
        private void cmdApplyToDefinition_Click(object sender, EventArgs e)
        {
            // Does nothing when no handler is subscribed.
            DefinitionInsert?.Invoke(txtCode.Text);
        }


        private void cmdSectionByFont_Click(object sender, EventArgs e)
        {
            // Resets before splitting. The sections window opens only if Split produced at least
            // one section.
            parser.Reset().Split();
            showHistory();

            if (parser.Sections.Count > 0)
            {
                frmSections f = new frmSections();
                f.Sections = parser.Sections;
                f.model = model;
                f.Show();
            }
        }
        /// <summary>
        /// Opens the sections window on existing sections without splitting again.
        /// </summary>
        private void cmdViewSections_Click(object sender, EventArgs e)
        {
            if (parser.Sections.Count == 0)
            {
                MessageBox.Show("Sections do not exist.\r\nPlease use Split function to create Sections first.");
                return;
            }

            frmSections f = new frmSections();
            f.Sections = parser.Sections;
            f.model = model;
            f.Show();
        }

        private void cmdClearSections_Click(object sender, EventArgs e)
        {
            // The history is refreshed afterwards so txtCode shows whatever the clear call
            // recorded.
            parser.SectionsClear();
            showHistory();
        }
    }
}
