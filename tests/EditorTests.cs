/*
 * Exercises the editor's docked panes and document previews: the starting layout, opening PDFs,
 * spreadsheets and text, clicking tokens and document tabs, and the toolbox buttons and the code
 * they write. The helpers stand in for the user: mouse raises a control's protected mouse handler,
 * at maps a token onto the preview canvas, clickTab finds a point over a tab by hit testing and
 * presses there, and press makes a toolbox button clickable before clicking it. PDFs and
 * spreadsheets are handed to model.Show with a ready parser, since opening them through the main
 * form stops at the licence, as the tests assert.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrightIdeasSoftware;
using ClosedXML.Excel;
using IvyTemplate;
using IvyTemplateLib;
using SytaNix;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace IvyTests
{
    [Collection("Windows")]
    public class EditorTests
    {


        /// <summary>A mouse event ("Down", "Move") on a control, as the user's mouse raises it.</summary>
        static void mouse(Control control, string what, Point p, MouseButtons button)
        {
            // The protected handler is found by name, such as OnMouseDown, and given one click at
            // the point with no wheel movement.
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, p.X, p.Y, 0) });
        }

        /// <summary>The point of a token on the preview's canvas (pages 792 high, 10 apart).</summary>
        static Point at(Token t)
        {
            // Adds 13 across and 10 plus 3 down, plus 802 for each page before the token's; a
            // page-2 token at 72,120 lands at 85,935.
            return new Point((int)t.X + 13, (int)t.Y + 10 + (t.Page - 1) * 802 + 3);
        }

        static Control canvas(PreviewPanel preview)
        {
            // The only auto-scrolling Panel in the preview holds the drawing surface as its first
            // child.
            return preview.Controls.OfType<Panel>().Single(p => p.AutoScroll).Controls[0];
        }

        /// <summary>Clicks a document's tab where the tab strip shows it, with the pointer there.</summary>
        static void clickTab(DockContent content)
        {
            Control strip = content.Pane.Controls.OfType<DockPaneStripBase>().Single();
            // HitTest is protected, so it is looked up by reflection with its Point parameter.
            MethodInfo hitTest = typeof(DockPaneStripBase).GetMethod("HitTest", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Point) }, null);
            int index = content.Pane.DisplayingContents.IndexOf(content);
            // Walks x from 0 across the strip at half its height and takes the first point whose
            // hit test gives the content's index among the displayed contents; First throws if the
            // tab is not on the strip.
            Point p = Enumerable.Range(0, strip.Width).Select(x => new Point(x, strip.Height / 2)).First(q => (int)hitTest.Invoke(strip, new object[] { q }) == index);
            Cursor.Position = strip.PointToScreen(p);
            mouse(strip, "Down", p, MouseButtons.Left);
            // Lets the messages the press queued run before the caller checks the result.
            Application.DoEvents();
        }

        static void press(frmPaneToolbox toolbox, string button)
        {
            Button b = Ui.Get<Button>(toolbox, button);
            // PerformClick raises Click only for a button that can be selected, which a button on
            // a tab page not shown cannot be, so its page is selected first.
            if (b.Parent is TabPage page)
                Ui.Get<TabControl>(toolbox, "tabControl2").SelectedTab = page;
            b.PerformClick();
        }

        [Fact]
        public void MainWindowOpensWithItsDockedPanes()
        {
            Ui.WithEditor((main, model) =>
            {
                // The tree, properties and code panes start docked left and shown with the toolbox
                // hidden; row 1, under the library root, is Template1 and the file name is
                // noname.tl.
                Assert.Equal(DockState.DockLeft, main.templateTree.DockState);
                Assert.Equal(DockState.DockLeft, main.templateProperties.DockState);
                Assert.Equal(DockState.DockLeft, main.templatePropertiesCode.DockState);
                Assert.True(main.toolbox.IsHidden);
                Assert.True(main.templateTree.Visible && main.templateProperties.Visible && main.templatePropertiesCode.Visible);
                Assert.Equal("Template1", ((TreeItem)((OLVListItem)main.templateTree.tv1.Items[1]).RowObject).Name);
                Assert.Equal("noname.tl", model.Filename);
            });
        }

        [Fact]
        public void OpeningAPdfStopsAtTheLicenceAndAHandedParserPreviewsAndFinds()
        {
            Ui.WithEditor((main, model) =>
            {
                string pdf = Ui.Temp("invoice.pdf");
                File.WriteAllBytes(pdf, TestDocuments.InvoicePdf());
                // Opening a PDF through the main form stops with "License expired!" and opens no
                // preview.
                Assert.Equal("License expired!", Assert.Throws<Exception>(() => main.OpenPdfFile(pdf)).Message);
                Assert.Empty(model.previewPanels);

                // Showing the parser directly docks its preview as a document, brings up the
                // toolbox and makes its parser the model's current one.
                PreviewPanel preview = model.Show(TestDocuments.InvoiceParser(), pdf);
                Application.DoEvents();
                Assert.Equal(DockState.Document, preview.DockState);
                Assert.True(main.toolbox.Visible);
                Assert.Same(preview.PdfParser, model.parser);
                // Selects Total: and resets; FindThis then writes a Find for the selected token
                // into the history and leaves that token current and traced.
                preview.SelectToken(preview.PdfParser.Tokens.FindIndex(t => t.Text == "Total:"));
                press(main.toolbox, "cmdReset");
                main.toolbox.FindThis();
                Assert.Equal("Total:", model.parser.Token.Text);
                Assert.Equal("Find(\"Total:\")", model.parser.ParsingHistory.Last());
                Assert.Contains(model.parser.Token, model.parser.Trace);
            });
        }

        [Fact]
        public void ClickingATokenShowsItsProperties()
        {
            Ui.WithEditor((main, model) =>
            {
                PreviewPanel preview = model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                Application.DoEvents();
                Token total = preview.PdfParser.Tokens.Single(t => t.Text == "Total:");
                // A left press at the token's canvas point selects it in the preview and the model
                // and fills the properties grid: its text in row 0, page 1 in the Page row.
                mouse(canvas(preview), "Down", at(total), MouseButtons.Left);

                Assert.Same(total, preview.selectedToken);
                Assert.Same(total, model.selectedToken);
                Assert.Equal("Total:", main.tokenProperties.gvProp.Rows[0].Cells[1].Value);
                Assert.Equal(1, main.tokenProperties.gvProp.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Page").Cells[1].Value);
            });
        }

        [Fact]
        public void SpreadsheetsAndTextFilesGetTheirPreviews()
        {
            Ui.WithEditor((main, model) =>
            {
                string xlsx = Ui.Temp("sheets.xlsx");
                using (var wb = new XLWorkbook())
                {
                    // Two sheets, Summary with Total and 42 in row 2, and Items; the workbook is
                    // saved and closed before it is read.
                    wb.AddWorksheet("Summary").Cell(2, 1).Value = "Total";
                    wb.Worksheet("Summary").Cell(2, 2).Value = 42;
                    wb.AddWorksheet("Items").Cell(2, 1).Value = "Apple";
                    wb.SaveAs(xlsx);
                }
                // ReadDataSet feeds a DataSetParser directly; each sheet becomes a tab, and Right
                // of Total gives the number as text.
                Assert.Equal("License expired!", Assert.Throws<Exception>(() => main.OpenXlFile(xlsx)).Message);
                PreviewPanelDs sheets = model.Show(new DataSetParser() { DataSet = EditorModel.ReadDataSet(xlsx) }, xlsx);
                Assert.Equal(new[] { "Summary", "Items" }, sheets.tabSheets.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("42", sheets.Parser.Find("Total").Right().Text);
                Assert.Equal(ParserType.DataSet, model.currentParserType);

                string csv = Ui.Temp("items.csv", "Name,Amount\r\nPear,5\r\n");
                // A CSV read the same way gives a table whose cells can be found, here 5 right of
                // Pear.
                Assert.Equal("5", new DataSetParser() { DataSet = EditorModel.ReadDataSet(csv) }.Find("Pear").Right().Text);

                main.OpenTextFile(Ui.Temp("notes.txt", "Total 42\r\nThanks"));
                Application.DoEvents();
                // The text preview is the last document of the main form's single DockPanel, and
                // its Parser is the file's text.
                var text = (PreviewPanelString)main.Controls.OfType<DockPanel>().Single().Documents.Last();
                Assert.Equal("Total 42\r\nThanks", text.Parser);
                Assert.Equal(DockState.Document, text.DockState);
                Assert.Equal(ParserType.String, model.currentParserType);
                text.txtText.SelectionStart = 12;
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(text.txtText, new object[] { new KeyEventArgs(Keys.Right) });
                Assert.Equal("Line: 2  Column: 3  Position: 12", Ui.Get<ToolStripStatusLabel>(main, "lblLocation").Text);
            });
        }

        [Fact]
        public void ToolboxIsEnabledForAPdfAndItsNextButtonFinds()
        {
            Ui.WithEditor((main, model) =>
            {
                model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                Application.DoEvents();
                // The toolbox is enabled for a PDF; Find with "Date" moves to the token "Date:",
                // and opening a text file disables the toolbox again.
                Assert.True(main.toolbox.Enabled);
                Ui.Get<TextBox>(main.toolbox, "txtFind").Text = "Date";
                press(main.toolbox, "cmdFind");
                Assert.Equal("Date:", model.parser.Token.Text);

                main.OpenTextFile(Ui.Temp("notes.txt", "Total 42"));
                Application.DoEvents();
                Assert.False(main.toolbox.Enabled);
            });
        }

        [Fact]
        public void ClickingADocumentTabMakesItCurrent()
        {
            Ui.WithEditor((main, model) =>
            {
                PreviewPanel pdf = model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                PreviewPanelString text = model.Show("Total 42", "notes.txt");
                // Three documents are shown; the last, a CSV, stays current until a tab is
                // clicked.
                model.Show(new DataSetParser() { DataSet = EditorModel.ReadDataSet(Ui.Temp("items.csv", "Name,Amount\r\nPear,5\r\n")) }, "items.csv");
                Application.DoEvents();
                Assert.Equal(ParserType.DataSet, model.currentParserType);

                // Clicking the PDF's tab makes its parser current and shows the toolbox and token
                // properties; clicking the text tab hides the toolbox.
                clickTab(pdf);
                Assert.Equal(ParserType.Pdf, model.currentParserType);
                Assert.Same(pdf.PdfParser, model.parser);
                Assert.True(main.toolbox.Visible && main.tokenProperties.Visible);
                clickTab(text);
                Assert.Equal(ParserType.String, model.currentParserType);
                Assert.False(main.toolbox.Visible);
            });
        }

        [Fact]
        public void AClickedTokenIsCurrentForAutoSuggestAndOffset()
        {
            Ui.WithEditor((main, model) =>
            {
                IvyDocument document = TestDocuments.Invoice();
                Token total = document.Tokens.Single(t => t.Text == "Total:");
                // A copy of Total: moved to page 2 at Y 120 gives two tokens of that text, so a
                // generated Find has to tell them apart.
                Token repeated = total.Copy();
                repeated.Page = 2;
                repeated.Y = 120;
                document.Tokens.Add(repeated);
                PreviewPanel preview = model.Show(new PdfParser() { IvyDocument = document }, "invoice.pdf");
                Application.DoEvents();

                // A right press selects the copy; the token menu's Auto item then gets a move,
                // press and release at its middle.
                mouse(canvas(preview), "Down", at(repeated), MouseButtons.Right);
                Assert.Same(repeated, model.parser.Token);
                ToolStripItem auto = preview.contextMenuStripToken.Items["menuItemAuto"];
                Point item = new Point(auto.Bounds.X + 5, auto.Bounds.Y + auto.Bounds.Height / 2);
                foreach (string what in new[] { "Move", "Down", "Up" })
                    mouse(preview.contextMenuStripToken, what, item, what == "Move" ? MouseButtons.None : MouseButtons.Left);
                // The generated code finds Terms first, and the same chain run on a fresh parser
                // reaches the page-2 copy, not the first Total:.
                Assert.Equal("p.Reset()\r\n.Find(\"Terms\")\r\n.Find(\"Total:\")\r\n", Ui.Get<FastColoredTextBoxNS.FastColoredTextBox>(main.toolbox, "txtCode").Text);
                Assert.Same(repeated, new PdfParser() { IvyDocument = document }.Find("Terms").Find("Total:").Token);

                // The drawn selection 60,70 to 200,95 around "Total:" (72,80) holds it and "123.45".
                mouse(canvas(preview), "Down", at(total), MouseButtons.Left);
                // After Range, a press and a drag on the canvas draw the selection; after Offset
                // the parser's tokens are those inside it.
                press(main.toolbox, "cmdRange");
                mouse(canvas(preview), "Down", new Point(70, 80), MouseButtons.Left);
                mouse(canvas(preview), "Move", new Point(210, 105), MouseButtons.Left);
                press(main.toolbox, "cmdOffset");
                Assert.Equal(new[] { "Total:", "123.45" }, model.parser.Tokens.Select(t => t.Text));
            });
        }

        [Fact]
        public void ExtractTextLeavesADefinitionThatReturnsThePageText()
        {
            Ui.WithEditor((main, model) =>
            {
                model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                Ui.Get<TextBox>(main.toolbox, "txtFind").Text = "Terms";
                press(main.toolbox, "cmdFind");
                // OK is set up for the message box the Text button raises.
                Ui.AnswerMessageBox(DialogResult.OK);
                press(main.toolbox, "cmdText");

                string definition = Ui.Get<FastColoredTextBoxNS.FastColoredTextBox>(main.toolbox, "txtCode").Text;
                // The definition ends with FilterCurrentPage and ExtractText with its arguments
                // spelled out, and every token stays in the parser; run as a field, it gives the
                // same text as the default ExtractText call.
                Assert.EndsWith(".FilterCurrentPage()\r\n.ExtractText(TextPosition.GeometricCompact, true, true, 5)\r\n", definition);
                Assert.Equal(model.parser.AllTokens.Count, model.parser.Tokens.Count);
                Template template = model.templateLibrary.Templates[0];
                template.Fields.Add(new Field() { Name = "Terms", Code = definition });
                Assert.True(model.templateLibrary.RunTemplate(template, new object[] { "invoice.pdf", TestDocuments.InvoiceParser(), new string[0] }, null, out var results, false));
                Assert.Equal(TestDocuments.InvoiceParser().Find("Terms").FilterCurrentPage().ExtractText(), results.Single().Result);
            });
        }

        [Fact]
        public void ToolboxTableAndGridShowTheRows()
        {
            Ui.WithEditor((main, model) =>
            {
                model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                // Finds Item first; the table and grid buttons each open a frmTable, the table's
                // first row holding Apple, 2, 1.50 and the grid's first row the headers Item, Qty,
                // Price.
                model.parser.Find("Item");
                Ui.Click(main.toolbox, "cmdTable_Click");
                Ui.Click(main.toolbox, "cmdGrid_Click");

                var tables = Application.OpenForms.OfType<frmTable>().ToList();
                Assert.Equal(2, tables.Count);
                var table = (DataTable)tables[0].grid.DataSource;
                Assert.Equal(new object[] { "Apple", "2", "1.50" }, table.Rows[0].ItemArray);
                Assert.Equal(new object[] { "Item", "Qty", "Price" }, ((DataTable)tables[1].grid.DataSource).Rows[0].ItemArray);
                // Both are closed so no frmTable stays open for later tests.
                tables.ForEach(t => t.Close());
            });
        }
    }
}
