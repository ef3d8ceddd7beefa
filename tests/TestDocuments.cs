/*
 * Builds small PDFs in memory with PdfPig's document builder and hands them to the tests as raw
 * bytes, as a read IvyDocument, or inside a PdfParser. The letter pages are 612 by 792 points, so
 * a y near 740 sits close to the top.
 */
using System.Drawing;
using System.IO;
using SytaNix;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace IvyTests
{
    /// <summary>
    /// Documents the tests read: an invoice of two pages written with PdfPig, and parsers made
    /// behind the licence check (parameterless constructor, document handed in).
    /// </summary>
    static class TestDocuments
    {
        /// <summary>
        /// Label and value pairs share a baseline. For example, "Total:" and "123.45" are both at y
        /// 700, with the value 88 points to the right at x 160.
        /// </summary>
        public static byte[] InvoicePdf()
        {
            var builder = new PdfDocumentBuilder();
            var regular = builder.AddStandard14Font(Standard14Font.Helvetica);
            var bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
            var page = builder.AddPage(612, 792);
            page.AddText("Invoice Summary", 18, new PdfPoint(72, 740), bold);
            page.AddText("Total:", 12, new PdfPoint(72, 700), regular);
            page.AddText("123.45", 12, new PdfPoint(160, 700), regular);
            page.AddText("Date:", 12, new PdfPoint(72, 680), regular);
            page.AddText("03/04/2024", 12, new PdfPoint(160, 680), regular);
            // Table rows step down 15 points: the header is at 600, then 580 and 565, and the
            // columns start at x 72, 200 and 300.
            page.AddText("Item", 12, new PdfPoint(72, 600), bold);
            page.AddText("Qty", 12, new PdfPoint(200, 600), bold);
            page.AddText("Price", 12, new PdfPoint(300, 600), bold);
            // A one-point rule at y 595 runs from x 72 to 350, between the header baseline and the
            // first row.
            page.DrawLine(new PdfPoint(72, 595), new PdfPoint(350, 595), 1);
            page.AddText("Apple", 12, new PdfPoint(72, 580), regular);
            page.AddText("2", 12, new PdfPoint(200, 580), regular);
            page.AddText("1.50", 12, new PdfPoint(300, 580), regular);
            page.AddText("Pear", 12, new PdfPoint(72, 565), regular);
            page.AddText("5", 12, new PdfPoint(200, 565), regular);
            page.AddText("0.75", 12, new PdfPoint(300, 565), regular);
            page.AddText("Thank you", 12, new PdfPoint(72, 450), regular);
            // A second page gives the tests text beyond the first page.
            var page2 = builder.AddPage(612, 792);
            page2.AddText("Terms", 18, new PdfPoint(72, 740), bold);
            page2.AddText("Payment due in 30 days", 12, new PdfPoint(72, 700), regular);
            return builder.Build();
        }

        /// <summary>A page that holds only a picture of the words "HELLO 42".</summary>
        public static byte[] ImagePdf()
        {
            byte[] png;
            // The bitmap is 600 by 150 pixels, and the words are drawn at pixel offset 20, 30 on a
            // white ground.
            using (var bmp = new Bitmap(600, 150))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 60, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString("HELLO 42", font, Brushes.Black, 20, 30);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // The PNG bytes are copied out before the stream is disposed.
                png = ms.ToArray();
            }
            var builder = new PdfDocumentBuilder();
            // The rectangle is 300 by 75 points, half the pixel size, and it keeps the bitmap's
            // 4:1 shape.
            builder.AddPage(612, 792).AddPng(png, new PdfRectangle(72, 500, 372, 575));
            return builder.Build();
        }

        /// <summary>A letter page of 12pt words, each at its PDF point (from the bottom left).</summary>
        public static PdfParser Page(params (string Text, double X, double Y)[] words)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(612, 792);
            // Each word is set in Helvetica at 12pt. With no words, the page is still added,
            // blank.
            foreach (var w in words)
                page.AddText(w.Text, 12, new PdfPoint(w.X, w.Y), font);
            return new PdfParser() { IvyDocument = IvyDocumentReader.ReadPdf(builder.Build()) };
        }

        public static IvyDocument Invoice()
        {
            return IvyDocumentReader.ReadPdf(InvoicePdf());
        }

        /// <summary>
        /// Each call builds and reads a fresh invoice, so parsers never share a document.
        /// </summary>
        public static PdfParser InvoiceParser()
        {
            return new PdfParser() { IvyDocument = Invoice() };
        }
    }
}
