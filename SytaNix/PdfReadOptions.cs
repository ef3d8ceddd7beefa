/*
 * Plain settings object of public fields with defaults, covering token layout, which content kinds
 * are read (lines, curves, annotations, images), image compression and quality, shadow removal,
 * token merging and splitting, a password and OCR settings.
 */
namespace SytaNix
{
    public class PdfReadOptions
    {
        public TokenLayoutType TokenLayoutType;
        public bool ReadLines = true;
        public bool ReadCurves = true;
        public bool ReadAnnotations = true;
        public bool ReadImages = false;
        public bool CompressImages = false;
        public int CompressionQuality = 50;
        public bool RemoveShadows = true;
        public decimal TokenMergeTolerance = 1;
        public bool SplitTokensByLines = false;
        public string Password = null;
        public bool OCR = false;
        public string TesseractDataFolder = "./tessdata";
        public string TesseractLanguage = "eng";
        public OcrMode OcrMode = OcrMode.WhenNoOverlappingText;
    }
}
