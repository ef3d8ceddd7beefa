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


        static void mouseDown(Control control, Point p, MouseButtons button)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, p.X, p.Y, 0) });
        }

        [Fact]
        public void MainWindowOpensWithItsDockedPanes()
        {
            Ui.WithEditor((main, model) =>
            {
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
                Assert.Equal("License expired!", Assert.Throws<Exception>(() => main.OpenPdfFile(pdf)).Message);
                Assert.Empty(model.previewPanels);

                PreviewPanel preview = model.Show(TestDocuments.InvoiceParser(), pdf);
                Application.DoEvents();
                Assert.Equal(DockState.Document, preview.DockState);
                Assert.True(main.toolbox.Visible);
                Assert.Same(preview.PdfParser, model.parser);
                preview.SelectToken(preview.PdfParser.Tokens.FindIndex(t => t.Text == "Total:"));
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
                Control canvas = preview.Controls.OfType<Panel>().Single(p => p.AutoScroll).Controls[0];
                mouseDown(canvas, new Point((int)total.X + 10 + 3, (int)total.Y + 10 + 3), MouseButtons.Left);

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
                    wb.AddWorksheet("Summary").Cell(2, 1).Value = "Total";
                    wb.Worksheet("Summary").Cell(2, 2).Value = 42;
                    wb.AddWorksheet("Items").Cell(2, 1).Value = "Apple";
                    wb.SaveAs(xlsx);
                }
                Assert.Equal("License expired!", Assert.Throws<Exception>(() => main.OpenXlFile(xlsx)).Message);
                PreviewPanelDs sheets = model.Show(new DataSetParser() { DataSet = EditorModel.ReadDataSet(xlsx) }, xlsx);
                Assert.Equal(new[] { "Summary", "Items" }, sheets.tabSheets.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("42", sheets.Parser.Find("Total").Right().Text);
                Assert.Equal(ParserType.DataSet, model.currentParserType);

                string csv = Ui.Temp("items.csv", "Name,Amount\r\nPear,5\r\n");
                Assert.Equal("5", new DataSetParser() { DataSet = EditorModel.ReadDataSet(csv) }.Find("Pear").Right().Text);

                main.OpenTextFile(Ui.Temp("notes.txt", "Total 42\r\nThanks"));
                Application.DoEvents();
                var text = (PreviewPanelString)main.Controls.OfType<DockPanel>().Single().Documents.Last();
                Assert.Equal("Total 42\r\nThanks", text.Parser);
                Assert.Equal(DockState.Document, text.DockState);
                Assert.Equal(ParserType.String, model.currentParserType);
            });
        }

        [Fact]
        public void ToolboxTableAndGridShowTheRows()
        {
            Ui.WithEditor((main, model) =>
            {
                model.Show(TestDocuments.InvoiceParser(), "invoice.pdf");
                model.parser.Find("Item");
                Ui.Click(main.toolbox, "cmdTable_Click");
                Ui.Click(main.toolbox, "cmdGrid_Click");

                var tables = Application.OpenForms.OfType<frmTable>().ToList();
                Assert.Equal(2, tables.Count);
                var table = (DataTable)tables[0].grid.DataSource;
                Assert.Equal(new object[] { "Apple", "2", "1.50" }, table.Rows[0].ItemArray);
                Assert.Equal(new object[] { "Item", "Qty", "Price" }, ((DataTable)tables[1].grid.DataSource).Rows[0].ItemArray);
                tables.ForEach(t => t.Close());
            });
        }
    }
}
