/*
 * Static entry points that build an IvyDocument. The two ReadPdf overloads parse a PDF from a path
 * or from bytes, and the two ReadIpb overloads hand an IPB file or buffer to IvyDocument.LoadIpb.
 */
namespace SytaNix
{
    public static class IvyDocumentReader
    {
        /// <summary>
        /// A new PdfPigReader is made for each call because the reader keeps per-page state in its
        /// fields.
        /// </summary>
        public static IvyDocument ReadPdf(string filename, PdfReadOptions pdfReadOptions = null)
        {
            PdfPigReader pdfReader = new PdfPigReader();

            return pdfReader.ReadPdf(filename, pdfReadOptions);
        }

        public static IvyDocument ReadPdf(byte[] fileContents, PdfReadOptions pdfReadOptions = null)
        {
            PdfPigReader pdfReader = new PdfPigReader();

            return pdfReader.ReadPdf(fileContents, pdfReadOptions);
        }

        /// <summary>
        /// Unlike the PDF overloads, the options here have no default value and are passed straight
        /// to IvyDocument.LoadIpb.
        /// </summary>
        public static IvyDocument ReadIpb(string filename, PdfReadOptions pdfReadOptions)
        {
            return IvyDocument.LoadIpb(filename, pdfReadOptions);
        }

        public static IvyDocument ReadIpb(byte[] fileContents, PdfReadOptions pdfReadOptions)
        {
            return IvyDocument.LoadIpb(fileContents, pdfReadOptions);
        }

    }
}
