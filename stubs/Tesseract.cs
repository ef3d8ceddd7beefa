// Stand-in for the Tesseract .NET wrapper that IvyImage.Ocr calls; the wrapper is not served
// here. Only the called members. The recognition is handed on to the tesseract program (Debian's
// tesseract-ocr), run on the image with "tsv" output, one word a row.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Tesseract
{
    public enum EngineMode { TesseractOnly, LstmOnly, TesseractAndLstm, Default }

    public enum PageSegMode { SparseText = 11, SparseTextOsd = 12 }

    public enum PageIteratorLevel { Block, Para, TextLine, Word, Symbol }

    public struct Rect
    {
        public int X1, Y1, Width, Height;
    }

    public class FontInfo
    {
        public string Name;
        public bool IsBold;
        public bool IsItalic;
    }

    public class FontAttributes
    {
        public FontInfo FontInfo;
    }

    public class Pix : IDisposable
    {
        internal Bitmap Bitmap;

        /// <summary>
        /// Gives a 24-bit image with equal red, green and blue in each pixel, where Tesseract's Pix
        /// gives an 8-bit grey one.
        /// </summary>
        public Pix ConvertRGBToGray()
        {
            var gray = new Bitmap(Bitmap.Width, Bitmap.Height, PixelFormat.Format24bppRgb);
            for (int x = 0; x < Bitmap.Width; x++)
                for (int y = 0; y < Bitmap.Height; y++)
                {
                    Color c = Bitmap.GetPixel(x, y);
                    int g = (int)(.299 * c.R + .587 * c.G + .114 * c.B);
                    gray.SetPixel(x, y, Color.FromArgb(g, g, g));
                }
            return new Pix { Bitmap = gray };
        }

        /// <summary>
        /// Frees nothing here, unlike Tesseract's Pix, which releases its native image.
        /// </summary>
        public void Dispose() { }
    }

    public static class PixConverter
    {
        public static Pix ToPix(Bitmap bitmap) { return new Pix { Bitmap = new Bitmap(bitmap) }; }

        public static Bitmap ToBitmap(Pix pix) { return new Bitmap(pix.Bitmap); }
    }

    public class TesseractEngine : IDisposable
    {
        readonly string dataPath, language;

        /// <summary>
        /// The engine mode is ignored here, while Tesseract's engine sets it up with its data when
        /// built.
        /// </summary>
        public TesseractEngine(string dataPath, string language, EngineMode engineMode)
        {
            this.dataPath = dataPath;
            this.language = language;
        }

        public Page Process(Pix image, PageSegMode pageSegMode)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            image.Bitmap.Save(file, ImageFormat.Png);
            try
            {
                string args = "\"" + file + "\" stdout -l " + language + " --psm " + (int)pageSegMode;
                if (Directory.Exists(dataPath))
                    args += " --tessdata-dir \"" + dataPath + "\"";
                var psi = new ProcessStartInfo("tesseract", args + " tsv") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                using (var p = System.Diagnostics.Process.Start(psi))
                {
                    p.ErrorDataReceived += (s, e) => { };
                    p.BeginErrorReadLine();
                    string tsv = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        throw new InvalidOperationException("tesseract failed with exit code " + p.ExitCode);
                    return new Page(tsv);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        public void Dispose() { }
    }

    public class Page : IDisposable
    {
        internal readonly List<KeyValuePair<string, Rect>> Words = new List<KeyValuePair<string, Rect>>();

        internal Page(string tsv)
        {
            // Columns: level page block par line word left top width height conf text; level 5
            // rows are words.
            foreach (string line in tsv.Split('\n').Skip(1))
            {
                string[] c = line.TrimEnd('\r').Split('\t');
                if (c.Length < 12 || c[0] != "5" || string.IsNullOrWhiteSpace(c[11]))
                    continue;
                var r = new Rect { X1 = int.Parse(c[6], CultureInfo.InvariantCulture), Y1 = int.Parse(c[7], CultureInfo.InvariantCulture), Width = int.Parse(c[8], CultureInfo.InvariantCulture), Height = int.Parse(c[9], CultureInfo.InvariantCulture) };
                Words.Add(new KeyValuePair<string, Rect>(c[11], r));
            }
        }

        public ResultIterator GetIterator() { return new ResultIterator(this); }

        public void Dispose() { }
    }

    public class ResultIterator : IDisposable
    {
        readonly Page page;
        int index;

        internal ResultIterator(Page page) { this.page = page; }

        public void Begin() { index = 0; }

        /// <summary>
        /// The level is ignored and each step moves one word on, unlike Tesseract's iterator, which
        /// moves by the given level.
        /// </summary>
        public bool Next(PageIteratorLevel level) { return ++index < page.Words.Count; }

        public string GetText(PageIteratorLevel level)
        {
            return index < page.Words.Count ? page.Words[index].Key : null;
        }

        public bool TryGetBoundingBox(PageIteratorLevel level, out Rect bounds)
        {
            bounds = index < page.Words.Count ? page.Words[index].Value : default(Rect);
            return index < page.Words.Count;
        }

        /// <summary>The program's output names no fonts, so there are none to give.</summary>
        public FontAttributes GetWordFontAttributes() { return null; }

        public bool GetWordIsNumeric()
        {
            string text = GetText(PageIteratorLevel.Word);
            return text != null && text.All(ch => char.IsDigit(ch) || ch == '.' || ch == ',' || ch == '-');
        }

        public void Dispose() { }
    }
}
