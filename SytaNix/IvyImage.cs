/*
 * An image placed on a document page, stored as serialisable bytes with its position and size in
 * page units, and decoded to a Bitmap on demand. Ocr runs Tesseract on a grayscale copy of the
 * bitmap and replaces the stored image with that copy. It then maps each recognised word's pixel
 * box back into page coordinates as a Token. Resize, SetGrayscale and RemoveNoise form a private
 * chain: bilinear scaling, then luminance grayscale, then thresholding toward black and white.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace SytaNix
{
  [MessagePack.MessagePackObject]
  [ProtoBuf.ProtoContract]
  public class IvyImage
  {
    [MessagePack.Key(0)]
    [ProtoBuf.ProtoMember(1)]
    public int Page;

    [MessagePack.Key(1)]
    [ProtoBuf.ProtoMember(2)]
    public double X;

    [MessagePack.Key(2)]
    [ProtoBuf.ProtoMember(3)]
    public double Y;

    [MessagePack.Key(3)]
    [ProtoBuf.ProtoMember(4)]
    public double Width;

    [MessagePack.Key(4)]
    [ProtoBuf.ProtoMember(5)]
    public double Height;

    [MessagePack.Key(5)]
    [ProtoBuf.ProtoMember(6)]
    public byte[] ImageBytes;

    /// <summary>
    /// Cache for the Bitmap property; null until it is first read or set.
    /// </summary>
    private Bitmap _bitmap;

    [MessagePack.IgnoreMember]
    public Bitmap Bitmap
    {
      // Decoded once from ImageBytes and cached. Undecodable or missing bytes give a 1x1 bitmap
      // instead of an exception. The stream stays open, since GDI+ reads it for the bitmap's
      // whole life.
      get
      {
        if (_bitmap == null)
        {
          try
          {
            _bitmap = new Bitmap(new MemoryStream(ImageBytes));
          }
          catch (Exception)
          {
            _bitmap = new Bitmap(1,1);
          }
        }
        return _bitmap;
      }
      // Setting the bitmap also re-encodes ImageBytes as BMP, so serialised output matches the new
      // bitmap.
      set
      {
        _bitmap = value;
        using (MemoryStream ms = new MemoryStream())
        {
          _bitmap.Save(ms, ImageFormat.Bmp);
          ImageBytes = ms.ToArray();
        }
      }
    }

    public List<Token> Ocr(string tesseractDataFolder, string language)
    {
      List<Token> ocr = new List<Token>();
      // Holds the original bitmap so its pixel size can scale word boxes below, even after Bitmap
      // is replaced by the grayscale copy.
      Bitmap newBitmap = Bitmap;

      using (var engine = new Tesseract.TesseractEngine(@tesseractDataFolder, language, Tesseract.EngineMode.LstmOnly))
      {
        using (var img = Tesseract.PixConverter.ToPix(newBitmap))
        {
          using var img2 = img.ConvertRGBToGray();
          // Assigning Bitmap also rewrites ImageBytes, so the image keeps the grayscale version
          // after OCR.
          Bitmap = Tesseract.PixConverter.ToBitmap(img2);
          using (var page = engine.Process(img2, Tesseract.PageSegMode.SparseTextOsd))
          {
            using (var iter = page.GetIterator())
            {
              iter.Begin();
              do
              {

                var text = iter.GetText(Tesseract.PageIteratorLevel.Word);

                // In a do-while, continue still evaluates iter.Next, so a word with no text is
                // skipped without ending the loop.
                if (text == null) continue;

                Tesseract.Rect wordRect;
                iter.TryGetBoundingBox(Tesseract.PageIteratorLevel.Word, out wordRect);
                var fontAttributes = iter.GetWordFontAttributes();
                Tesseract.FontInfo fontInfo = null;
                if (fontAttributes != null)
                {
                  fontInfo = fontAttributes.FontInfo;
                }

                // Converts pixel height to page units; e.g. a 30-pixel word in a 300-pixel-tall
                // bitmap shown 100 units high gives 10. Heights under 8 round up, so 7.2 becomes
                // 8.
                float height = (float)(wordRect.Height * (Height / newBitmap.Height));
                if (height < 8) { height = (float)Math.Ceiling(height); }
                else { height = (float)Math.Round(height); }

                // Coordinates scale from pixels to page units and then add the image's page
                // offset, rounded to one decimal; e.g. X1 150 in a 600-pixel-wide bitmap with
                // Width 200 and X 50 gives 100.
                Token t = new Token
                {
                  Page = Page,
                  Text = text,
                  X = (float)Math.Round((wordRect.X1 * (Width / newBitmap.Width)) + X,1),
                  Y = (float)Math.Round((wordRect.Y1 * (Height / newBitmap.Height)) + Y,1),
                  Width = (float)Math.Round(wordRect.Width * (Width / newBitmap.Width), 1),
                  Height = height,
                  DataType = iter.GetWordIsNumeric() ? TokenDataType.Number : TokenDataType.String
                };

                if (fontInfo != null)
                {
                  t.Font = fontInfo.Name;
                  t.Bold = fontInfo.IsBold;
                  t.Italic = fontInfo.IsItalic;
                }
                else
                {
                  // Without font attributes from Tesseract, the token gets plain Arial.
                  t.Font = "Arial";
                  t.Bold = false;
                  t.Italic = false;
                }

                // A default IvyColor has every channel at 0, so OCR tokens read as Black.
                t.Color = new IvyColor();
                ocr.Add(t);

              } while (iter.Next(Tesseract.PageIteratorLevel.Word));
            }
          }
        }
      }
      // The grayscale bitmap has replaced it.
      newBitmap.Dispose();
      return ocr;
    }

    private Bitmap Resize(Bitmap bmp, int newWidth, int newHeight)
    {

      Bitmap bmap = new Bitmap(newWidth, newHeight, bmp.PixelFormat);

      // Maps each output pixel back to a source position; e.g. 200 pixels shrunk to 100 gives 2.0,
      // so output x 3 samples source x 6.
      double nWidthFactor = (double)bmp.Width / newWidth;
      double nHeightFactor = (double)bmp.Height / newHeight;

      double fx, fy, nx, ny;
      int cx, cy, fr_x, fr_y;
      Color color1 = new Color();
      Color color2 = new Color();
      Color color3 = new Color();
      Color color4 = new Color();
      byte nRed, nGreen, nBlue;

      byte bp1, bp2;

      for (int x = 0; x < bmap.Width; ++x)
      {
        for (int y = 0; y < bmap.Height; ++y)
        {

          fr_x = (int)Math.Floor(x * nWidthFactor);
          fr_y = (int)Math.Floor(y * nHeightFactor);
          // The neighbour index is clamped at the last column or row so sampling stays inside the
          // source.
          cx = fr_x + 1;
          if (cx >= bmp.Width)
            cx = fr_x;
          cy = fr_y + 1;
          if (cy >= bmp.Height)
            cy = fr_y;
          fx = x * nWidthFactor - fr_x;
          fy = y * nHeightFactor - fr_y;
          nx = 1.0 - fx;
          ny = 1.0 - fy;

          color1 = bmp.GetPixel(fr_x, fr_y);
          color2 = bmp.GetPixel(cx, fr_y);
          color3 = bmp.GetPixel(fr_x, cy);
          color4 = bmp.GetPixel(cx, cy);

          // Blue
          bp1 = (byte)(nx * color1.B + fx * color2.B);

          bp2 = (byte)(nx * color3.B + fx * color4.B);

          // Each channel is blended horizontally in two rows, then vertically; the byte casts
          // truncate fractions at each stage.
          nBlue = (byte)(ny * bp1 + fy * bp2);

          // Green
          bp1 = (byte)(nx * color1.G + fx * color2.G);

          bp2 = (byte)(nx * color3.G + fx * color4.G);

          nGreen = (byte)(ny * bp1 + fy * bp2);

          // Red
          bp1 = (byte)(nx * color1.R + fx * color2.R);

          bp2 = (byte)(nx * color3.R + fx * color4.R);

          nRed = (byte)(ny * bp1 + fy * bp2);

          bmap.SetPixel(x, y, Color.FromArgb(255, nRed, nGreen, nBlue));
        }
      }

      // The scaled image is grayed and then thresholded, so the result is not a colour image.
      bmap = SetGrayscale(bmap);
      bmap = RemoveNoise(bmap);

      return bmap;
    }

    private Bitmap SetGrayscale(Bitmap img)
    {
      // Works on a clone and returns another clone, leaving the input bitmap unchanged.
      Bitmap temp = (Bitmap)img.Clone();
      Color c;
      for (int i = 0; i < temp.Width; i++)
      {
        for (int j = 0; j < temp.Height; j++)
        {
          c = temp.GetPixel(i, j);
          // Luminance weights; e.g. pure red 255 gives gray 76.
          byte gray = (byte)(.299 * c.R + .587 * c.G + .114 * c.B);

          temp.SetPixel(i, j, Color.FromArgb(gray, gray, gray));
        }
      }
      return (Bitmap)temp.Clone();
    }

    private Bitmap RemoveNoise(Bitmap bmap)
    {

      for (var x = 0; x < bmap.Width; x++)
      {
        for (var y = 0; y < bmap.Height; y++)
        {
          var pixel = bmap.GetPixel(x, y);
          // Pixels below 162 on all channels become black, those above on all become white, and
          // any others, such as gray exactly 162, stay as they are; the bitmap is changed in
          // place.
          if (pixel.R < 162 && pixel.G < 162 && pixel.B < 162)
            bmap.SetPixel(x, y, Color.Black);
          else if (pixel.R > 162 && pixel.G > 162 && pixel.B > 162)
            bmap.SetPixel(x, y, Color.White);
        }
      }
      return bmap;
    }
  }
}
