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

            Assert.Equal(123.45, p.Reset().Find("Total").Right().ToNumber());
            IvyOptions.ToDateFormatMonthFirst = false;
            Assert.Equal(new DateTime(2024, 4, 3), p.Reset().Find("Date").Right().ToDate());
            Assert.Equal("Date:", p.Reset().Find("Total").Down().Text);
            Assert.Equal("Item", p.Reset().Find("Date").Below().Text);
            Assert.Equal("Total:", p.Up().Up().Text);
            Assert.Equal("Item", p.Reset().Find("Qty").Left().Text);
            Assert.Equal(new[] { "Find(\"Qty\")", "Left()" }, p.ParsingHistory);
            Assert.Equal(new[] { "Qty", "Item" }, p.Trace.Skip(p.Trace.Count - 2).Select(t => t.Text));
        }

        [Fact]
        public void ReadsTableAndGridUnderAHeader()
        {
            PdfParser p = TestDocuments.InvoiceParser().Find("Item");

            DataTable table = p.Table();
            Assert.Equal(new[] { "Item", "Qty", "Price" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Apple", "2", "1.50" }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Pear", "5", "0.75" }, table.Rows[1].ItemArray);
            DataTable grid = p.Grid();
            Assert.Equal("Field1", grid.Columns[0].ColumnName);
            Assert.Equal(new object[] { "Item", "Qty", "Price" }, grid.Rows[0].ItemArray);
        }

        [Fact]
        public void ExtractsTheCurrentPageInEachTextPosition()
        {
            PdfParser p = TestDocuments.InvoiceParser().Find("Total").FilterCurrentPage();

            string compact = p.ExtractText();
            Assert.Contains("Total: 123.45", compact);
            Assert.DoesNotContain("Terms", compact);
            Assert.Matches("Total: {5,}123.45", p.ExtractText(TextPosition.GeometricSpaced, true, false, 5));
            Assert.StartsWith("Invoice Summary", p.ExtractText(TextPosition.TokenOrder, true, true, 5));
            Assert.Contains("\r\n\r\n", p.ExtractText(TextPosition.GeometricCompact, false, true, 5));
        }

        [Fact]
        public void FiltersByWindowOffsetAndPageAndClears()
        {
            PdfParser p = TestDocuments.InvoiceParser();
            int all = p.Tokens.Count;

            p.Find("Total").FilterWindow(60, 70, 400, 115);
            Assert.Equal(new[] { "Total:", "123.45", "Date:", "03/04/2024" }, p.Tokens.Select(t => t.Text));
            Assert.Equal("Total:", p.Token.Text);
            p.FilterClear().Find("Item").FilterCOffset(5, 5, 200, 20);
            Assert.Equal(new[] { "Item", "Qty" }, p.Tokens.Select(t => t.Text));
            Assert.Equal(new[] { 72.0, 272.0 }, p.Lines.Select(l => l.X1).Concat(p.Lines.Select(l => l.X2)));
            p.FilterClear().FilterPage(2);
            Assert.Equal(new[] { "Terms", "Payment due in 30 days" }, p.Tokens.Select(t => t.Text));
            Assert.Equal(all, p.FilterClear().Tokens.Count);
        }

        [Fact]
        public void SplitsIntoSectionsByFontAndFiltersOne()
        {
            PdfParser p = TestDocuments.InvoiceParser().Reset().Split();

            Assert.Equal(new[] { "Invoice Summary", "Item", "Qty", "Price", "Terms" }, p.Sections.Select(s => s.Text));
            Assert.Equal(1, p.Sections[0].Level);
            Assert.Equal(p.Sections[0].ID, p.Sections[1].ParentID);
            Assert.Equal(p.Sections[4], p.Sections[0].Next);
            p.Sections[4].Filter();
            Assert.Equal(new[] { "Terms", "Payment due in 30 days" }, p.Tokens.Select(t => t.Text));
            Assert.Equal("Thank you", p.Sections[3].Parse().Tokens.Last().Text);
        }

        [Fact]
        public void FailedStepsThrowAndBranchesFollowTheOutcome()
        {
            PdfParser p = TestDocuments.InvoiceParser().Reset("Totals");

            var e = Assert.Throws<ParserException>(() => p.Find("Missing"));
            Assert.Equal("Cannot find 'Missing'", e.Message);
            Assert.Equal("Totals", e.SequenceName);
            Assert.Null(p.Token);
            Assert.False(p.Try(x => x.Find("Missing")));
            Assert.True(p.Try(x => x.Find("Total")));
            Assert.Equal("none", p.If(x => x.Right().Right(), "found", "none"));
            Assert.Equal("Pear", p.If(x => x.FindPrev("Invoice"), x => x.Find("Pear"), x => x.Find("Apple")).Text);
            Assert.Equal("Invoice Summary", p.SetBookmark("top").Reset().GoBookmark("top").FindPrev("Invoice").Text);
        }
    }
}
