/*
 * Covers the SytaNix reading and parsing layer. PDFs are read into IvyDocument tokens, lines, page
 * sizes and images, an image-only page is read by OCR, and documents are saved and loaded as IPB.
 * DataSetParser walks the cells of a DataSet's tables much as PdfParser walks tokens. SheetsParser
 * and OneSheet build small in-memory DataSets, so each fact starts from a fresh parser. Further
 * facts cover DataTable helpers, TextBetween, and the exceptions thrown when a step fails or a
 * parser is built with data.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using SytaNix;
using Xunit;

namespace IvyTests
{
    public class SytaNixTests
    {
        [Fact]
        public void ReadPdfGivesTokensLinesAndPageSizes()
        {
            IvyDocument doc = TestDocuments.Invoice();

            Assert.Equal(new double[] { 612, 612 }, doc.PageSizesX);
            Assert.Equal(new double[] { 792, 792 }, doc.PageSizesY);
            Token total = doc.Tokens.Single(t => t.Text == "Total:");
            Assert.Equal(1, total.Page);
            Assert.Equal(72, total.X, 0);
            // Y is counted down from the top of the 792-point-high page, giving 792 − 700 − 12 =
            // 80, rather than up from the bottom as in PDF.
            Assert.Equal(792 - 700 - 12, total.Y, 0);
            Assert.StartsWith("Helvetica", total.Font);
            Token heading = doc.Tokens.Single(t => t.Text == "Terms");
            Assert.Equal(2, heading.Page);
            Assert.True(heading.Bold);
            Assert.Contains(doc.Tokens, t => t.Text == "Payment due in 30 days");
            // The rule under the header is stored with the same top-down flip: 792 − 595 = 197.
            Assert.Contains(doc.Lines, l => l.Page == 1 && l.Y1 == 792 - 595 && l.X1 == 72 && l.X2 == 350);
        }

        [Fact]
        public void OcrReadsTheWordsOfAnImageOnlyPage()
        {
            // OCR runs here only because the page has no text, and ReadImages also puts the image
            // into doc.Images.
            var options = new PdfReadOptions() { ReadImages = true, OCR = true, OcrMode = OcrMode.WhenNoText };
            IvyDocument doc = IvyDocumentReader.ReadPdf(TestDocuments.ImagePdf(), options);

            Assert.Single(doc.Images);
            // OCR words get page coordinates in the same top-down space as text tokens.
            Assert.Contains(doc.Tokens, t => t.Text == "HELLO" && t.Page == 1 && t.X >= 72 && t.Y >= 792 - 575);
            // OCR tokens are typed too, so "42" is marked as a number.
            Assert.Contains(doc.Tokens, t => t.Text == "42" && t.DataType == TokenDataType.Number);
        }

        [Fact]
        public void IpbRoundTripsInBothFormats()
        {
            IvyDocument doc = TestDocuments.Invoice();
            foreach (var type in new[] { IvyDocument.IpbType.Version1, IvyDocument.IpbType.Version2 })
            {
                string file = Path.GetTempFileName();
                doc.SaveIpb(file, type);
                // Loading with the defaults reads Version2 and falls back to Version1.
                IvyDocument loaded = IvyDocument.LoadIpb(file);
                File.Delete(file);
                // Text, x, y and page are joined into one string per token, so order and position
                // must all match.
                Assert.Equal(doc.Tokens.Select(t => t.Text + t.X + t.Y + t.Page), loaded.Tokens.Select(t => t.Text + t.X + t.Y + t.Page));
                Assert.Equal(doc.Lines.Count, loaded.Lines.Count);
                Assert.Equal(doc.PageSizesY, loaded.PageSizesY);
                // Next() on the loaded tokens returns the following token, so token links are
                // rebuilt on load.
                Assert.Same(loaded.Tokens[1], loaded.Tokens[0].Next());
            }
            byte[] bytes;
            // The out-parameter overload saves to memory, and LoadIpb(bytes) reads it back without
            // a file.
            doc.SaveIpb(out bytes, IvyDocument.IpbType.Version1);
            Assert.Equal(doc.Tokens.Count, IvyDocument.LoadIpb(bytes).Tokens.Count);
        }

        static DataSetParser SheetsParser()
        {
            var ds = new DataSet();
            DataTable first = ds.Tables.Add("Summary");
            for (int c = 0; c < 3; c++)
                first.Columns.Add("Column" + c);
            first.Rows.Add("", "", "");
            // The middle cell is empty, so Right() from Total must pass it. The value uses a
            // thousands separator.
            first.Rows.Add("Total", "", "1,234.50");
            first.Rows.Add("Due", "", "25/12/2024");
            DataTable second = ds.Tables.Add("Items");
            second.Columns.Add("A");
            second.Columns.Add("B");
            second.Rows.Add("Name", "Amount");
            second.Rows.Add("Apple", "2");
            second.Rows.Add("Pear", "5");
            return new DataSetParser() { DataSet = ds };
        }

        [Fact]
        public void DataSetParserFindsMovesAndConverts()
        {
            DataSetParser p = SheetsParser();

            // "1,234.50" reads as 1234.5, with the comma taken as a group separator.
            Assert.Equal(1234.5, p.Reset().Find("Total").Right().ToNumber());
            // Down() moves from the value to the date below it in the same column, and the date
            // parses as 25 December.
            Assert.Equal(new DateTime(2024, 12, 25), p.Down().ToDate());
            // Left() from the date passes the empty middle cell and reaches Due.
            Assert.Equal("Due", p.Left().ToString());
            // "it*" matches "Items", so sheet-name patterns ignore case.
            Assert.Equal("Items", p.FindSheetPattern("it*").SheetName);
            Assert.Equal("Pear", p.FindPattern("P?ar").Text);
            // Skip(1) drops "Reset()", so the history starts after the reset. The sheet pattern is
            // recorded without quotes.
            Assert.Equal(new[] { "Reset()", "Find(\"Total\")", "Right()", "Down()", "Left()", "FindSheetPattern(it*)", "FindPattern(\"P?ar\")" }.Skip(1), p.ParsingHistory);
        }

        [Fact]
        public void DataSetParserReadsTableAndGrid()
        {
            // Sheet index 1 is the second table, Items, so indexes start at zero.
            DataSetParser p = SheetsParser().FindSheet(1);

            // Table() uses the sheet's first row as column names, leaving two data rows.
            DataTable table = p.Table();
            Assert.Equal(new[] { "Name", "Amount" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(2, table.Rows.Count);
            DataTable grid = p.Grid();
            Assert.Equal("Field1", grid.Columns[0].ColumnName);
            // Grid() keeps the header row as data, so all three rows remain.
            Assert.Equal(3, grid.Rows.Count);
        }

        /// <summary>
        /// The column count comes from the first row, so every row must be that long.
        /// </summary>
        static DataSetParser OneSheet(params string[][] rows)
        {
            var ds = new DataSet();
            DataTable sheet = ds.Tables.Add("Sheet");
            foreach (string _ in rows[0])
                sheet.Columns.Add();
            foreach (string[] row in rows)
                sheet.Rows.Add(row);
            return new DataSetParser() { DataSet = ds };
        }

        [Fact]
        public void BelowAndAboveFindTextInTheLastColumn()
        {
            DataSetParser p = OneSheet(new[] { "", "Top" }, new[] { "Start", "" }, new[] { "", "Bottom" });

            // The Down() step starts from the reset position.
            p.Reset().Down();
            // Below() reaches text in the last column, not only in the cursor's own column.
            Assert.Equal("Bottom", p.Below().Text);
            Assert.Equal("Top", p.Reset().Down().Above().Text);
        }

        [Fact]
        public void GridCountsEmptyColumnsOnEachSideApart()
        {
            // Two empty columns left of the start are past the limit of one, while the data on the
            // right goes on: the table must not reach "Other".
            DataSetParser p = OneSheet(new[] { "Other", "", "", "A", "B", "C", "D" });
            p.Reset().Find("A");

            DataTable grid = p.Grid(true, false, true, false, 1, 0);
            Assert.Equal(new object[] { "A", "B", "C", "D" }, grid.Rows[0].ItemArray);
        }

        [Fact]
        public void TableHelpersLeaveOutMissingColumnsAndRollUpTokens()
        {
            var dt = new DataTable();
            dt.Columns.Add("Qty");
            dt.Columns.Add("Name", typeof(Token));
            dt.Rows.Add("", new Token() { Text = "Total" });
            dt.Rows.Add("5", new Token() { Text = "due" });

            // Index 7 is past the two columns and is left out, not rejected. The first argument is
            // true in both calls.
            Assert.Equal(new[] { "Qty" }, dt.SelectColumns(true, 0, 7).Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The unknown name "Missing" is dropped and Qty is kept.
            Assert.Equal("5", dt.SelectColumns(true, "Missing", "Qty").Rows[1][0]);
            DataTable rolled = dt.Rollup(false, 0);
            // The Name tokens of both rows end up joined as "Total due" in the first row.
            Assert.Equal("Total due", rolled.Rows[0]["Name"].ToString());
        }

        [Fact]
        public void SumGroupAndTextBetweenOnEmptyMatchesAndDates()
        {
            var dt = new DataTable();
            dt.Columns.Add("Day", typeof(DateTime));
            dt.Columns.Add("Qty", typeof(double));
            // Both rows share this timestamp, milliseconds included, so GroupBy forms one group.
            var day = new DateTime(2024, 12, 25, 10, 30, 15, 250);
            dt.Rows.Add(day, 2.0);
            dt.Rows.Add(day, 3.0);

            // No row matches the filter, so GetSum yields 0.
            Assert.Equal(0, dt.GetSum("Qty", "Qty > 10"));
            // The aggregate expressions, output names and types are parallel arrays, one entry per
            // output column.
            DataTable grouped = dt.GroupBy(new[] { dt.Columns["Day"] }, new[] { "Sum(Qty)" }, new[] { "Total" }, new[] { typeof(double) });
            Assert.Equal(5.0, grouped.Rows[0]["Total"]);
            // When the start marker is missing, the result is an empty string.
            Assert.Equal("", "Total: 5 USD".TextBetween("Amount:", "USD"));
            // The spaces around the value are kept: " 5 ".
            Assert.Equal(" 5 ", "Total: 5 USD".TextBetween("Total:", "USD"));
        }

        [Fact]
        public void FailedFindThrowsWithSequenceNameAndKeepsCursor()
        {
            DataSetParser p = SheetsParser().Reset("Totals");
            p.Find("Total");

            var e = Assert.Throws<ParserException>(() => p.Find("Missing"));
            Assert.Equal("Cannot find 'Missing'", e.Message);
            Assert.Equal("Totals", e.SequenceName);
            Assert.Equal("Total", p.Text);
        }

        [Fact]
        public void ParsersMadeWithDataHitTheLicenceCheck()
        {
            // Both parser constructors that take data throw, with the message "License expired!".
            Assert.Equal("License expired!", Assert.Throws<Exception>(() => new DataSetParser(new DataSet())).Message);
            Assert.Equal("License expired!", Assert.Throws<Exception>(() => new PdfParser(TestDocuments.Invoice())).Message);
            // Version is a static member set from StdUtils and is not restored. Construction still
            // throws afterwards.
            PdfParser.Version = StdUtils.GetStopExecCryptoValue();
            Assert.Equal("License expired!", Assert.Throws<Exception>(() => new PdfParser(TestDocuments.Invoice())).Message);
        }
    }
}
