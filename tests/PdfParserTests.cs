using System;
using System.Data;
using System.Linq;
using SytaNix;
using Xunit;

namespace IvyTests
{
    public class PdfParserTests
    {
        [Fact]
        public void FindsALabelAndStepsToItsValue()
        {
            PdfParser p = TestDocuments.InvoiceParser();

            // Right() steps from the Total label to the token beside it, and ToNumber turns its
            // text into the double 123.45.
            Assert.Equal(123.45, p.Reset().Find("Total").Right().ToNumber());
            // The date text is 03/04/2024, so with month-first off it reads as 3 April, not 4
            // March. This is a static option that is not restored, so it stays false for any fact
            // that runs afterwards.
            IvyOptions.ToDateFormatMonthFirst = false;
            Assert.Equal(new DateTime(2024, 4, 3), p.Reset().Find("Date").Right().ToDate());
            Assert.Equal("Date:", p.Reset().Find("Total").Down().Text);
            Assert.Equal("Item", p.Reset().Find("Date").Below().Text);
            // No Reset here, so Up() continues from Item; two steps up reach Total:.
            Assert.Equal("Total:", p.Up().Up().Text);
            Assert.Equal("Item", p.Reset().Find("Qty").Left().Text);
            // Only the steps since the last Reset are listed, and Reset itself is not one of them.
            Assert.Equal(new[] { "Find(\"Qty\")", "Left()" }, p.ParsingHistory);
            // Trace ends with the token found and the token stepped to.
            Assert.Equal(new[] { "Qty", "Item" }, p.Trace.Skip(p.Trace.Count - 2).Select(t => t.Text));
        }

        [Fact]
        public void ReadsTableAndGridUnderAHeader()
        {
            PdfParser p = TestDocuments.InvoiceParser().Find("Item");

            DataTable table = p.Table();
            // Table() takes its column names from the header row the cursor sits on.
            Assert.Equal(new[] { "Item", "Qty", "Price" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Cells stay as printed text, so the price is "1.50" and not 1.5.
            Assert.Equal(new object[] { "Apple", "2", "1.50" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Pear", "5", "0.75" }, table.Rows[1].ItemArray);
            // Grid() from the same position keeps the header as data row 0 and gives the columns
            // generic Field names.
            DataTable grid = p.Grid();
            Assert.Equal("Field1", grid.Columns[0].ColumnName);
            Assert.Equal(new object[] { "Item", "Qty", "Price" }, grid.Rows[0].ItemArray);
            // No rows follow the Thank you line, so the table is empty and no exception is thrown.
            Assert.Equal(0, TestDocuments.InvoiceParser().Find("Thank you").Table().Rows.Count);
        }

        [Fact]
        public void PositionModeKeepsCellsLeftOfAndPastTheHeader()
        {
            var options = new PdfTableOptions() { Version1Compatible = true };
            // Apple at x 72 lies left of the first header (Qty at 200), yet it is kept as the
            // row's first cell, giving three cells under a two-word header.
            PdfParser left = TestDocuments.Page(("Qty", 200, 600), ("Price", 300, 600), ("Apple", 72, 580), ("2", 200, 580), ("1.50", 300, 580));
            Assert.Equal(new object[] { "Apple", "2", "1.50" }, left.Find("Qty").Table(options).Rows[0].ItemArray);

            PdfParser between = TestDocuments.Page(("Item", 72, 600), ("Qty", 200, 600), ("Price", 300, 600), ("Apple", 72, 580), ("x", 150, 580), ("2", 200, 580), ("1.50", 300, 580));
            // The stray "x" at 150 sits between Item and Qty, and it does not push 1.50 out of the
            // Price column.
            Assert.Equal("1.50", between.Find("Item").Table(options).Rows[0]["Price"]);
        }

        [Fact]
        public void BordersKeepAColumnFilledOnlyInALaterRow()
        {
            // "note" at x 300 lies under no header word and on a later line (y 565) than Apple (y
            // 580).
            PdfParser p = TestDocuments.Page(("Item", 72, 600), ("Qty", 200, 600), ("Apple", 72, 580), ("2", 200, 580), ("note", 300, 565));

            // Four borders make three bands: 60–150, 150–250 and 250–350. Item (72), Qty (200) and
            // note (300) fall one in each band.
            DataTable table = p.Find("Item").Table(new PdfTableOptions() { ColumnBorders = new double[] { 60, 150, 250, 350 } });
            Assert.Equal(3, table.Columns.Count);
            // The third column comes from the borders alone. note lands in row 1 because its y
            // differs from Apple's.
            Assert.Equal("note", table.Rows[1][2]);
        }

        [Fact]
        public void AHeaderOfTwoLinesSpansBothTokens()
        {
            // Unit and Price are 10 units apart vertically and both sit near x 300, so they form
            // one header cell.
            PdfParser p = TestDocuments.Page(("Item", 72, 600), ("Unit", 310, 600), ("Price", 300, 590), ("Apple", 72, 570), ("1.50", 300, 570));

            // TableCellType.Token makes the cells Token objects instead of strings, so the joined
            // header's position can be read.
            DataTable grid = p.Find("Item").Grid(new PdfTableOptions() { TableCellType = TableCellType.Token });
            Token header = (Token)grid.Rows[0][1];
            Assert.Equal("Unit Price", header.Text);
            // The joined header keeps Price's x of 300, rounded to whole units, not Unit's 310.
            Assert.Equal(300, header.X, 0);
        }

        [Fact]
        public void ExtractsTheCurrentPageInEachTextPosition()
        {
            // FilterCurrentPage narrows the parser to the page of the found token, which is page
            // 1.
            PdfParser p = TestDocuments.InvoiceParser().Find("Total").FilterCurrentPage();

            string compact = p.ExtractText();
            Assert.Contains("Total: 123.45", compact);
            Assert.DoesNotContain("Terms", compact);
            // The spaced mode pads by x position, leaving five or more spaces between Total: and
            // its value.
            Assert.Matches("Total: {5,}123.45", p.ExtractText(TextPosition.GeometricSpaced, true, false, 5));
            // Token order starts with the heading, because it is the first token of the page.
            Assert.StartsWith("Invoice Summary", p.ExtractText(TextPosition.TokenOrder, true, true, 5));
            string withBlanks = p.ExtractText(TextPosition.GeometricCompact, false, true, 5);
            Assert.StartsWith("Invoice Summary\r\n", withBlanks);
            // This call keeps the empty line between the last item row and Thank you, and ends
            // lines with CRLF.
            Assert.Contains("Pear 5 0.75\r\n\r\nThank you", withBlanks);
            Assert.Contains("Thank you", p.ExtractText(TextPosition.GeometricCompact, true, true, 0.25));
            // Each page's lines are indented from the page's left edge alike.
            Assert.Matches("\r\n {9}Thank you\r\n {9}Terms\r\n {9}Payment due", p.FilterClear().ExtractText(TextPosition.GeometricSpaced, true, false, 5));
        }

        [Fact]
        public void FiltersByWindowOffsetAndPageAndClears()
        {
            IvyDocument doc = TestDocuments.Invoice();
            // A rule from above-left of the window that enters it through its left edge.
            doc.Lines.Add(new LineF() { Page = 1, X1 = 0, Y1 = 0, X2 = 120, Y2 = 150 });
            // Setting IvyDocument on a new parser gives it the document that already holds the
            // added rule.
            PdfParser p = new PdfParser() { IvyDocument = doc };
            int all = p.Tokens.Count;

            p.Find("Total").FilterWindow(60, 70, 400, 115);
            Assert.Equal(new[] { "Total:", "123.45", "Date:", "03/04/2024" }, p.Tokens.Select(t => t.Text));
            // Only the added rule remains, and its end at x 120 is unchanged.
            Assert.Equal(new[] { 120.0 }, p.Lines.Select(l => l.X2));
            Assert.Equal("Total:", p.Token.Text);
            // FilterClear runs first, so the earlier window does not narrow this one. The offset
            // window is placed relative to the cursor on Item.
            p.FilterClear().Find("Item").FilterCOffset(5, 5, 200, 20);
            Assert.Equal(new[] { "Item", "Qty" }, p.Tokens.Select(t => t.Text));
            // The first list holds X1 values and the second X2 values, so a single rule remains,
            // running from 72 to 272.
            Assert.Equal(new[] { 72.0, 272.0 }, p.Lines.Select(l => l.X1).Concat(p.Lines.Select(l => l.X2)));
            p.FilterClear().FilterPage(2);
            Assert.Equal(new[] { "Terms", "Payment due in 30 days" }, p.Tokens.Select(t => t.Text));
            // FilterClear undoes the page filter and restores the full token list.
            Assert.Equal(all, p.FilterClear().Tokens.Count);
        }

        [Fact]
        public void SplitsIntoSectionsByFontAndFiltersOne()
        {
            // Split divides the document into sections by font, starting from the reset position.
            PdfParser p = TestDocuments.InvoiceParser().Reset().Split();

            Assert.Equal(new[] { "Invoice Summary", "Item", "Qty", "Price", "Terms" }, p.Sections.Select(s => s.Text));
            Assert.Equal(1, p.Sections[0].Level);
            Assert.Equal(p.Sections[0].ID, p.Sections[1].ParentID);
            // Next skips the nested Item, Qty and Price sections and reaches Terms, the next
            // section on the heading's level.
            Assert.Equal(p.Sections[4], p.Sections[0].Next);
            // Filtering a section narrows the parser's Tokens to that section's tokens.
            p.Sections[4].Filter();
            Assert.Equal(new[] { "Terms", "Payment due in 30 days" }, p.Tokens.Select(t => t.Text));
            // The Price section runs up to Terms, so the last token of its own parser is Thank
            // you.
            Assert.Equal("Thank you", p.Sections[3].Parse().Tokens.Last().Text);
        }

        [Fact]
        public void FailedStepsThrowAndBranchesFollowTheOutcome()
        {
            // The name passed to Reset is carried by the exceptions thrown in this sequence.
            PdfParser p = TestDocuments.InvoiceParser().Reset("Totals");

            var e = Assert.Throws<ParserException>(() => p.Find("Missing"));
            Assert.Equal("Cannot find 'Missing'", e.Message);
            Assert.Equal("Totals", e.SequenceName);
            Assert.Null(p.Token);
            // Try returns the outcome as a bool and swallows the failure.
            Assert.False(p.Try(x => x.Find("Missing")));
            Assert.True(p.Try(x => x.Find("Total")));
            // The second Right() finds nothing past the value, so the failure selects "none".
            Assert.Equal("none", p.If(x => x.Right().Right(), "found", "none"));
            // FindPrev succeeds from Total, so the then-branch runs and Find moves on to Pear.
            Assert.Equal("Pear", p.If(x => x.FindPrev("Invoice"), x => x.Find("Pear"), x => x.Find("Apple")).Text);
            // The bookmark saves the position on Pear. After Reset, GoBookmark returns there, so
            // FindPrev searches upward from Pear.
            Assert.Equal("Invoice Summary", p.SetBookmark("top").Reset().GoBookmark("top").FindPrev("Invoice").Text);
        }
    }
}
