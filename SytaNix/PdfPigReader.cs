/*
 * Turns a PDF, opened from a path or a byte array with an optional password, into an IvyDocument
 * of positioned text tokens, line segments, annotation tokens and images, page by page. Each
 * page's size and rotation go into fields that addLine reads while it collects path segments into
 * the per-page Lines list. Letters then become tokens whose Y is measured down from the page top.
 * In FollowPdfSequence layout, letters are buffered in TempTokens by text sequence and merged by
 * addTempTokens, which also checks Lines. Lines are sorted and PerformTokenLayout runs only if
 * some token exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing.Imaging;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Annotations;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;

namespace SytaNix
{
    internal class PdfPigReader
    {
        /// <summary>
        /// Holds segments of the current page only. It is replaced at the start of each page, after
        /// the previous page's list was added to the document when ReadLines is set. addTempTokens
        /// reads it for vertical-line splitting.
        /// </summary>
        List<LineF> Lines = new List<LineF>();

        /// <summary>
        /// Set by the page loop before any addLine call: the one-based page number, the page
        /// rotation in degrees, and the raw page size that addLine uses to flip Y and to tag lines.
        /// </summary>
        private int currPage;
        private int pageRotation;
        private double pageWidth;
        private double pageHeight;

        public IvyDocument ReadPdf(string document, PdfReadOptions pdfReadOptions)
        {

            // The password is set only when one is given; otherwise the default parsing options
            // are used.
            ParsingOptions parsingOptions = new ParsingOptions();
            if (pdfReadOptions != null && pdfReadOptions.Password != null)
            {
                parsingOptions.Password = pdfReadOptions.Password;
            }

            // The document is disposed when this method returns, so the private overload must
            // finish all page, letter and image access first. Image bytes are copied into arrays,
            // so they outlive the document.
            using var doc = PdfDocument.Open(document, parsingOptions);

            return ReadPdf(doc, pdfReadOptions);
        }

        public IvyDocument ReadPdf(byte[] document, PdfReadOptions pdfReadOptions)
        {

            ParsingOptions parsingOptions = new ParsingOptions();
            if (pdfReadOptions != null && pdfReadOptions.Password != null)
            {
                parsingOptions.Password = pdfReadOptions.Password;
            }
            // Disposed on return, as in the path overload.
            using var doc = PdfDocument.Open(document, parsingOptions);

            return ReadPdf(doc, pdfReadOptions);
        }

        private IvyDocument ReadPdf(PdfDocument document, PdfReadOptions pdfReadOptions)
        {

            // A null options object becomes defaults, so later code reads the options without null
            // checks.
            if (pdfReadOptions == null)
            {
                pdfReadOptions = new PdfReadOptions();
            }

            IvyDocument ivyDoc = new IvyDocument();
            ivyDoc.Tokens = new List<Token>();
            ivyDoc.PdfReadOptions = pdfReadOptions;

            int numOfPages = document.NumberOfPages;

            // Page sizes are stored as absolute values in zero-based slots, while tokens and lines
            // carry the one-based page number.
            ivyDoc.PageSizesX = new double[numOfPages];
            ivyDoc.PageSizesY = new double[numOfPages];

            for (int i = 0; i < numOfPages; i++)
            {
                currPage = i + 1;
                var page = document.GetPage(currPage);
                pageRotation = page.Rotation.Value;
                pageWidth = page.Width;
                pageHeight = page.Height;
                ivyDoc.PageSizesX[i] = Math.Abs(pageWidth);
                ivyDoc.PageSizesY[i] = Math.Abs(pageHeight);
                // Reset before reading paths so that merging on this page tests only this page's
                // segments. It stays empty when ReadLines is off.
                Lines = new List<LineF>();

                if (pdfReadOptions.ReadLines)
                {
                    if (page.ExperimentalAccess.Paths.Count > 0)
                    {
                        for (int pathIndex = 0; pathIndex < page.ExperimentalAccess.Paths.Count; pathIndex++)
                        {

                            var path = page.ExperimentalAccess.Paths[pathIndex];

                            // prevPoint holds the start of the current subpath, taken from a Move
                            // or from the first Line or curve when no Move came first. currPoint
                            // holds the last end point. Both flags are reset per path, not per
                            // subpath.
                            double prevPointX = 0;
                            double prevPointY = 0;

                            double currPointX = 0;
                            double currPointY = 0;
                            bool moveSeen = false;
                            bool pointSeen = false;

                            if (path != null)
                            {
                                for (int subpath = 0; subpath < path.Count; subpath++)
                                {

                                    if (path[subpath].Commands != null)
                                    {
                                        foreach (var command in path[subpath].Commands)
                                        {


                                            // A Move only marks the subpath start; it emits no
                                            // segment.
                                            if (command is PdfSubpath.Move move)
                                            {

                                                prevPointX = move.Location.X;
                                                prevPointY = move.Location.Y;
                                                moveSeen = true;
                                            }
                                            else if (command is PdfSubpath.Line lineCommand)
                                            {
                                                // Straight segments are always kept; their From
                                                // point seeds the subpath start if no Move came
                                                // before.
                                                if (!moveSeen)
                                                {
                                                    prevPointX = lineCommand.From.X;
                                                    prevPointY = lineCommand.From.Y;
                                                    moveSeen = true;
                                                }
                                                currPointX = lineCommand.To.X;
                                                currPointY = lineCommand.To.Y;

                                                pointSeen = true;
                                                LineF line = new LineF()
                                                {
                                                    X1 = lineCommand.From.X,
                                                    Y1 = lineCommand.From.Y,
                                                    X2 = currPointX,
                                                    Y2 = currPointY
                                                };
                                                addLine(line);
                                            }
                                            else if (command is PdfSubpath.BezierCurve curve)
                                            {

                                                if (!moveSeen)
                                                {
                                                    prevPointX = curve.StartPoint.X;
                                                    prevPointY = curve.StartPoint.Y;
                                                    moveSeen = true;

                                                }

                                                currPointX = curve.EndPoint.X;
                                                currPointY = curve.EndPoint.Y;
                                                pointSeen = true;

                                                // With ReadCurves set, a curve is reduced to the
                                                // chord between its end points and its control
                                                // points are ignored, so an arc from (0,0) to
                                                // (10,10) becomes one straight segment.
                                                if (pdfReadOptions.ReadCurves)
                                                {
                                                    LineF line = new LineF()
                                                    {
                                                        X1 = curve.StartPoint.X,
                                                        Y1 = curve.StartPoint.Y,
                                                        X2 = curve.EndPoint.X,
                                                        Y2 = curve.EndPoint.Y
                                                    };
                                                    addLine(line);
                                                }
                                            }
                                            else if (command is PdfSubpath.Close && moveSeen && pointSeen)
                                            {
                                                LineF line = new LineF()
                                                {
                                                    X1 = prevPointX,
                                                    Y1 = prevPointY,
                                                    X2 = currPointX,
                                                    Y2 = currPointY
                                                };
                                                addLine(line);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The LineF objects stay in ivyDoc.Lines after Lines is replaced on the next
                    // page.
                    ivyDoc.Lines.AddRange(Lines);
                }

                // Stays null unless FollowPdfSequence letters appear; it then maps key 0 to this
                // page's number for SeparatedByVerticalLine.
                Dictionary<int, int> linePageStart = null;
                // Starting at -1 makes the first letter on a page begin a new group; the flush
                // that this triggers finds an empty buffer and adds nothing.
                int prevTextSequence = -1;
                for (int j = 0; j < page.Letters.Count; j++)
                {

                    var letter = page.Letters[j];

                    if (letter.Value != null)
                    {
                        int textSequence = letter.TextSequence;
                        // X and Width are rounded to one decimal. Height starts as the absolute
                        // point size and is rounded only after Y is computed.
                        var token = new Token()
                        {
                            Page = i + 1,
                            Text = letter.Value,
                            X = (float)Math.Round((float)letter.Location.X, 1),
                            Width = (float)Math.Round((float)letter.Width, 1),
                            Height = (float)Math.Abs(letter.PointSize)
                        };
                        // For letters rotated 270 degrees, X is shifted left by the letter height:
                        // X 100 with size 12 gives 88.
                        if (letter.TextOrientation == TextOrientation.Rotate270)
                        {
                            token.X = token.X - token.Height;
                        }
                        // Y becomes the top of the letter, measured down from the page top. With
                        // page height 792, baseline Y 700 and size 12, Y is 792 - 700 - 12 = 80.
                        // For a non-positive page height, the Y is only negated before the height
                        // is subtracted.
                        if (page.Height > 0)
                        {
                            token.Y = (float)Math.Round((float)(page.Height - letter.Location.Y) - token.Height, 1);
                        }
                        else
                        {
                            token.Y = (float)Math.Round((float)(-letter.Location.Y) - token.Height, 1);
                        }
                        // Rounded to a whole number after Y was computed from the unrounded size,
                        // so 11.5 becomes 12 here.
                        token.Height = (float)Math.Round(token.Height, 0);
                        token.Font = letter.FontName;
                        // The suffixes ",Bold" and ",Italic" are removed from the name and set
                        // their flag. A name that contains Bold or Italic in another way, such as
                        // "Arial-BoldMT", keeps its name but still sets the flag.
                        if (token.Font != null)
                        {
                            if (token.Font.Contains(",Bold"))
                            {
                                token.Font = token.Font.Replace(",Bold", "");
                                token.Bold = true;
                            }
                            if (token.Font.Contains("Bold"))
                            {
                                token.Bold = true;
                            }
                            if (token.Font.Contains(",Italic"))
                            {
                                token.Font = token.Font.Replace(",Italic", "");
                                token.Italic = true;
                            }
                            if (token.Font.Contains("Italic"))
                            {
                                token.Italic = true;
                            }
                        }
                        // Each component is scaled by 255 and truncated, so 0.5 gives 127.
                        var rgb = letter.Color.ToRGBValues();
                        token.Color = new IvyColor()
                        {
                            R = (int)(rgb.Item1 * 255),
                            G = (int)(rgb.Item2 * 255),
                            B = (int)(rgb.Item3 * 255)
                        };
                        // In other layout modes each letter is added as its own token at once.
                        if (pdfReadOptions.TokenLayoutType != TokenLayoutType.FollowPdfSequence)
                        {
                            ivyDoc.Tokens.Add(token);
                        }
                        else
                        {
                            // A new map is built for each letter, always holding 0 mapped to the
                            // current page number, so the map used at a flush names the page being
                            // read.
                            linePageStart = new Dictionary<int, int>();
                            linePageStart.Add(0, i + 1);

                            // A letter with the same TextSequence as the previous one joins the
                            // buffer. A change flushes the buffered group through addTempTokens
                            // and starts a new group with this letter.
                            if (textSequence == prevTextSequence)
                            {
                                TempTokens.Add(token);
                            }
                            else
                            {
                                addTempTokens(ivyDoc, pdfReadOptions, linePageStart);
                                TempTokens = new List<Token>();
                                TempTokens.Add(token);
                            }
                            prevTextSequence = textSequence;
                        }
                    }
                }

                // Any exception while reading annotations ends processing of the remaining
                // annotations on this page; tokens already added stay.
                if (pdfReadOptions.ReadAnnotations)
                {
                    try
                    {
                        var annotations = page.ExperimentalAccess.GetAnnotations();
                        foreach (var annotation in annotations)
                        {
                            string text = "";
                            // Text and FreeText annotations use their content, and Widget
                            // annotations use the string form of their V entry. Other types leave
                            // text empty and are skipped.
                            if (annotation.Type == AnnotationType.Text || annotation.Type == AnnotationType.FreeText)
                            {
                                text = annotation.Content;
                            }
                            if (annotation.Type == AnnotationType.Widget)
                            {
                                if (annotation.AnnotationDictionary.Data.ContainsKey("V"))
                                {
                                    text = annotation.AnnotationDictionary.Data["V"].ToString();
                                }
                            }
                            if (text != "")
                            {
                                // Text that begins with "(" has every leading and trailing
                                // parenthesis removed, so "(Yes)" becomes "Yes" and "()" becomes
                                // empty, which the next check then skips.
                                if (text.StartsWith("("))
                                {
                                    text = text.Trim(new[] { '(', ')' });
                                }

                                if (text != "")
                                {
                                    // Annotation Y uses the rectangle Top directly as the top
                                    // edge, so no height is subtracted as it is for letters. Width
                                    // and height are rounded to whole units.
                                    Token fieldToken = new Token()
                                    {
                                        Page = i + 1,
                                        Text = text,
                                        X = (float)Math.Round(annotation.Rectangle.Left, 1),
                                        Width = (float)Math.Round(annotation.Rectangle.Width, 0),
                                        Height = (float)Math.Round(annotation.Rectangle.Height, 0),
                                        Y = (page.Height > 0 ? (float)Math.Round((float)(page.Height - annotation.Rectangle.Top), 1) : (float)Math.Round((float)(-annotation.Rectangle.Top), 1)),
                                        Font = "Annotation",
                                        Color = new IvyColor()
                                    };

                                    // Only a Rotate value of exactly "90" changes placement: X
                                    // takes the rectangle Top, and Y becomes page width minus
                                    // Left.
                                    string rotation = "0";
                                    if (annotation.AnnotationDictionary.Data.ContainsKey("Rotate"))
                                    {
                                        rotation = annotation.AnnotationDictionary.Data["Rotate"].ToString();
                                        if (rotation == "90")
                                        {
                                            fieldToken.Y = (float)Math.Round((float)(page.Width - annotation.Rectangle.Left), 1);
                                            fieldToken.X = (float)Math.Round(annotation.Rectangle.Top, 1);
                                        }
                                    }

                                    if (annotation.AnnotationDictionary.Data.ContainsKey("DA"))
                                    {
                                        // The DA text is split on spaces, and the integer just
                                        // before a Tf operator becomes the height, so "/Helv 12 Tf
                                        // 0 g" gives 12. A size of 0, or a decimal such as 10.5,
                                        // fails the checks and leaves the rectangle height.
                                        string[] daParts = annotation.AnnotationDictionary.Data["DA"].ToString().Replace("(", "").Replace(")", "").Trim().Split(' ');
                                        for (var k = 0; k < daParts.Length; k++)
                                        {
                                            int textSize;
                                            if (daParts[k].ToLower() == "tf" && k > 0 && int.TryParse(daParts[k - 1], out textSize))
                                            {
                                                if (textSize > 0)
                                                {
                                                    fieldToken.Height = textSize;
                                                }
                                            }
                                        }
                                    }

                                    if (annotation.AnnotationDictionary.Data.ContainsKey("RD"))
                                    {
                                        // RD is read as four comma-separated invariant-culture
                                        // numbers: left, top, right, bottom. They are applied with
                                        // different signs and fields for 90 rotation. Unrotated, X
                                        // 100 with width 50, left 2 and right 3 gives X 102 and
                                        // width 47. Fewer than four parts, or a number that does
                                        // not parse, throws into the outer catch.
                                        string[] differences = annotation.AnnotationDictionary.Data["RD"].ToString().Replace("[", "").Replace("]", "").Trim().Split(',');
                                        float diffLeft = float.Parse(differences[0], System.Globalization.CultureInfo.InvariantCulture);
                                        float diffTop = float.Parse(differences[1], System.Globalization.CultureInfo.InvariantCulture);
                                        float diffRight = float.Parse(differences[2], System.Globalization.CultureInfo.InvariantCulture);
                                        float diffBottom = float.Parse(differences[3], System.Globalization.CultureInfo.InvariantCulture);
                                        if (rotation == "90")
                                        {
                                            fieldToken.X = fieldToken.X - diffBottom;
                                            fieldToken.Y = fieldToken.Y - diffLeft;
                                            fieldToken.Width = fieldToken.Width + diffTop;
                                            fieldToken.Height = fieldToken.Height + diffRight;
                                        }
                                        else
                                        {
                                            fieldToken.X = fieldToken.X + diffLeft;
                                            fieldToken.Y = fieldToken.Y + diffBottom;
                                            fieldToken.Width = fieldToken.Width - diffRight;
                                            fieldToken.Height = fieldToken.Height - diffTop;
                                        }
                                    }

                                    if (annotation.AnnotationDictionary.Data.ContainsKey("DS"))
                                    {
                                        string ds = annotation.AnnotationDictionary.Data["DS"].ToString();
                                        // The colour must be "#" followed by six uppercase hex
                                        // digits, the size is the number before "pt", and the
                                        // family is the letters after "font: ". For "font:
                                        // Helvetica 10.5pt; color:#FF0000" this gives red, height
                                        // 10 (10.5 rounds to even), and Font "Annotation:
                                        // Helvetica".
                                        string color = Regex.Match(ds, "#[0-9A-F]{6}").Value;
                                        string fontSize = Regex.Match(ds, "[0-9]+.?[0-9]*pt").Value.Replace("pt", "");
                                        string fontFamily = Regex.Match(ds, @"font: [A-z]+").Value.Replace("font:", "").Trim();
                                        if (color.Length == 7)
                                        {
                                            var rgbColor = FromHex(color);
                                            fieldToken.Color.R = rgbColor.R;
                                            fieldToken.Color.G = rgbColor.G;
                                            fieldToken.Color.B = rgbColor.B;
                                        }

                                        if (fontSize.Length > 0)
                                        {
                                            fieldToken.Height = (float)Math.Round(Double.Parse(fontSize, System.Globalization.CultureInfo.InvariantCulture), 0);
                                        }

                                        if (fontFamily.Length > 0)
                                        {
                                            fieldToken.Font = fieldToken.Font + ": " + fontFamily;
                                        }
                                    }
                                    // Annotation tokens go straight into Tokens, even in
                                    // FollowPdfSequence mode, so they never pass through the merge
                                    // buffer.
                                    ivyDoc.Tokens.Add(fieldToken);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                if (pdfReadOptions.ReadImages)
                {
                    IEnumerable<IPdfImage> images = page.GetImages();
                    // The JPEG encoder and quality settings are built once per page that reads
                    // images. A quality outside 0 to 100 falls back to 50.
                    ImageCodecInfo jpegEncoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    long compressionQuality = 50;
                    if (pdfReadOptions.CompressionQuality >= 0 && pdfReadOptions.CompressionQuality <= 100)
                    {
                        compressionQuality = pdfReadOptions.CompressionQuality;
                    }
                    EncoderParameters encoderParameters = new EncoderParameters()
                    {
                        Param = new[] { new EncoderParameter(Encoder.Quality, compressionQuality) }
                    };
                    foreach (var image in images)
                    {
                        byte[] bytes;
                        Bitmap bmp = null;
                        // PNG is preferred, then decoded bytes, then the raw stream bytes. The
                        // memory is copied into an array.
                        if (!image.TryGetPng(out bytes))
                        {
                            ReadOnlyMemory<byte> imageMemory;
                            Memory<byte> decoded;
                            if (image.TryGetBytesAsMemory(out decoded))
                            {
                                imageMemory = decoded;
                            }
                            else
                            {
                                imageMemory = image.RawMemory;
                            }
                            bytes = imageMemory.ToArray();
                        }
                        try
                        {
                            // The stream stays open until Save below, since GDI+ reads it for
                            // the bitmap's whole life.
                            bmp = new Bitmap(new MemoryStream(bytes));
                        }
                        catch (Exception e)
                        {
                            // An image that cannot be decoded leaves bmp null and is then skipped
                            // entirely: no IvyImage is added and no OCR runs.
                            bmp = null;
                        }
                        try
                        {
                            if (bmp != null)
                            {
                                byte[] compressedBytes = null;
                                // JPEG re-encoding is tried only when CompressImages is set. A
                                // failure leaves compressedBytes null, so the original bytes are
                                // kept.
                                if (pdfReadOptions.CompressImages)
                                {
                                    try
                                    {
                                        using (var ms = new MemoryStream())
                                        {
                                            bmp.Save(ms, jpegEncoder, encoderParameters);
                                            compressedBytes = ms.ToArray();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }
                                var ipbImage = new IvyImage();
                                ipbImage.X = image.Bounds.Left;
                                // Y is page height minus the bounds' Top, the image's top edge
                                // measured down from the page top.
                                ipbImage.Y = (page.Height - image.Bounds.Top);
                                ipbImage.Width = image.Bounds.Width;
                                ipbImage.Height = image.Bounds.Height;
                                ipbImage.Page = currPage;
                                // The smaller encoding is stored, and equal sizes keep the JPEG. A
                                // 120,000-byte original with a 40,000-byte JPEG stores the JPEG.
                                if (compressedBytes == null || bytes.Length < compressedBytes.Length)
                                {
                                    ipbImage.ImageBytes = bytes;
                                }
                                else
                                {
                                    ipbImage.ImageBytes = compressedBytes;
                                }
                                ivyDoc.Images.Add(ipbImage);
                                if (pdfReadOptions.OCR)
                                {
                                    bool ocrThisImage = false;
                                    // WhenNoText counts tokens from the whole document so far, not
                                    // just this page. In TextOrder mode, this page's last text
                                    // group is still in TempTokens until the flush after the image
                                    // loop, so it is not counted here.
                                    if (pdfReadOptions.OcrMode == OcrMode.Always)
                                    {
                                        ocrThisImage = true;
                                    }
                                    else if (pdfReadOptions.OcrMode == OcrMode.WhenNoText)
                                    {
                                        if (ivyDoc.Tokens.Count == 0)
                                        {
                                            ocrThisImage = true;
                                        }
                                    }
                                    else if (pdfReadOptions.OcrMode == OcrMode.WhenNoOverlappingText)
                                    {
                                        // OCR runs unless some token on the same page has its X
                                        // and Y strictly inside the image rectangle; a token
                                        // exactly on an edge does not count.
                                        ocrThisImage = true;
                                        for (int k = 0; k < ivyDoc.Tokens.Count; k++)
                                        {
                                            if (ivyDoc.Tokens[k].Page == ipbImage.Page && ivyDoc.Tokens[k].X > ipbImage.X && ivyDoc.Tokens[k].X < ipbImage.X + ipbImage.Width && ivyDoc.Tokens[k].Y > ipbImage.Y && ivyDoc.Tokens[k].Y < ipbImage.Y + ipbImage.Height)
                                            {
                                                ocrThisImage = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (ocrThisImage)
                                    {
                                        // OCR tokens go directly into Tokens, so later images see
                                        // them in both the WhenNoText and the overlap checks.
                                        List<Token> imageTokens = ipbImage.Ocr(pdfReadOptions.TesseractDataFolder, pdfReadOptions.TesseractLanguage);
                                        ivyDoc.Tokens.AddRange(imageTokens);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            bmp?.Dispose();
                        }
                    }
                }

                // Flushes the page's last buffered group, so no text-sequence group spans two
                // pages. In other layout modes the buffer is empty and nothing is added.
                addTempTokens(ivyDoc, pdfReadOptions, linePageStart);
                TempTokens = new List<Token>();

            }

            if (ivyDoc.Tokens.Count > 0)
            {

                // Lines are ordered by page, then X1, Y1, X2 and Y2. This sort and
                // PerformTokenLayout run only when at least one token exists, so a document
                // without text keeps its lines in extraction order.
                ivyDoc.Lines.Sort(delegate (LineF a, LineF b)
                {
                    return
                       a.Page > b.Page ? 1 :
                       a.Page < b.Page ? -1 :
                       a.X1 > b.X1 ? 1 :
                       a.X1 < b.X1 ? -1 :
                       a.Y1 > b.Y1 ? 1 :
                       a.Y1 < b.Y1 ? -1 :
                       a.X2 > b.X2 ? 1 :
                       a.X2 < b.X2 ? -1 : a.Y2.CompareTo(b.Y2);
                });

                ivyDoc.PerformTokenLayout(pdfReadOptions);
            }

            return ivyDoc;
        }

        /// <summary>
        /// Parses six hex digits, with an optional leading "#", into a Color: "#FF8000" gives 255,
        /// 128, 0. Any other length throws.
        /// </summary>
        Color FromHex(string hex)
        {
            if (hex.StartsWith("#"))
            {
                hex = hex.Substring(1);
            }
            if (hex.Length != 6)
            {
                throw new Exception("Color not valid");
            }
            return Color.FromArgb(
                int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
        }

        /// <summary>
        /// Holds the current text-sequence group in FollowPdfSequence mode. ReadPdf fills it and
        /// replaces it with a new list after each flush.
        /// </summary>
        public List<Token> TempTokens = new List<Token>();

        /// <summary>
        /// Sorts the buffer with TokenComparer, then merges each token into a running token while
        /// the two overlap within TokenMergeTolerance, share font, bold and italic, and differ in
        /// height by under 0.1. When SplitTokensByLines is set, they also must not be separated by
        /// a vertical line from this page's Lines. Each break emits the running token, and the last
        /// one is emitted after the loop.
        /// </summary>
        void addTempTokens(IvyDocument ivyDoc, PdfReadOptions pdfReadOptions, Dictionary<int, int> linePageStart)
        {
            if (TempTokens.Count > 0)
            {

                TempTokens.Sort(new TokenComparer());
                var prevtoken = TempTokens[0];
                for (int j = 1; j < TempTokens.Count; j++)
                {
                    var token = TempTokens[j];
                    if (
                        prevtoken.Overlap(token, (float)pdfReadOptions.TokenMergeTolerance) &&
                        prevtoken.Font == token.Font && prevtoken.Bold == token.Bold &&
                        prevtoken.Italic == token.Italic && Math.Abs(prevtoken.Height - token.Height) < 0.1 &&
                        (!pdfReadOptions.SplitTokensByLines || !IvyDocument.SeparatedByVerticalLine(prevtoken, token, Lines, linePageStart))
                        )
                    {

                        // Combine returns the merged token, which is then compared with the next
                        // one, so a run of matching letters collapses into a single token.
                        prevtoken = prevtoken.Combine(TempTokens[j]);
                        continue;
                    }
                    else
                    {
                        ivyDoc.Tokens.Add(prevtoken);
                        prevtoken = token;
                    }
                }
                ivyDoc.Tokens.Add(prevtoken);
            }
        }


        /// <summary>
        /// On a page rotated 90 degrees, X and Y are swapped without flipping. Otherwise Y is
        /// flipped against pageHeight, so height 792 and Y 100 gives 692, or Y is negated when the
        /// height is not positive. Coordinates are then rounded to one decimal and tagged with
        /// currPage.
        /// </summary>
        void addLine(LineF line)
        {
            if (pageRotation == 90)
            {
                double x = line.X1;
                line.X1 = line.Y1;
                line.Y1 = x;
                x = line.X2;
                line.X2 = line.Y2;
                line.Y2 = x;
            }
            else
            {

                if (pageHeight > 0)
                {
                    line.Y1 = pageHeight - line.Y1;
                    line.Y2 = pageHeight - line.Y2;
                }
                else
                {
                    line.Y1 = -line.Y1;
                    line.Y2 = -line.Y2;
                }

            }
            line.X1 = Math.Round(line.X1, 1);
            line.Y1 = Math.Round(line.Y1, 1);
            line.X2 = Math.Round(line.X2, 1);
            line.Y2 = Math.Round(line.Y2, 1);
            line.Page = currPage;
            Lines.Add(line);

        }

    }
}
