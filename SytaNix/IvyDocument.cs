using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Drawing;
namespace SytaNix
{
  /// <summary>
  /// Keys and member numbers must stay fixed: Version1 files are read by protobuf member number and
  /// Version2 files by MessagePack key.
  /// </summary>
  [MessagePack.MessagePackObject]
  [ProtoBuf.ProtoContract]
  [ProtoBuf.ProtoInclude(1, typeof(Token))]
  public class IvyDocument
  {
    /// <summary>
    /// Version1 is GZip-compressed protobuf and Version2 is Deflate-compressed MessagePack; a file
    /// must be read with the format it was written in.
    /// </summary>
    public enum IpbType
    {
      Version1,
      Version2
    }
    [MessagePack.Key(1)]
    [ProtoBuf.ProtoMember(2)]
    public List<Token> Tokens;

    [MessagePack.Key(2)]
    [ProtoBuf.ProtoMember(3)]
    public double[] PageSizesX;

    [MessagePack.Key(3)]
    [ProtoBuf.ProtoMember(4)]
    public double[] PageSizesY;

    [MessagePack.Key(4)]
    [ProtoBuf.ProtoMember(5)]
    public List<LineF> Lines = new List<LineF>();

    [MessagePack.Key(5)]
    [ProtoBuf.ProtoMember(6)]
    public List<IvyImage> Images = new List<IvyImage>();

    [MessagePack.IgnoreMember]
    public PdfReadOptions PdfReadOptions;

    /// <summary>
    /// Page number to first and last index in Tokens. Valid only while Tokens is grouped by page
    /// and unchanged; rebuilt by setTokenPageStart and cleared after layout.
    /// </summary>
    private Dictionary<int, int> tokenPageStart;
    private Dictionary<int, int> tokenPageEnd;

    /// <summary>
    /// Save an IvyDocument in a .ipb file
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="ipbType"></param>
    public void SaveIpb(string filename, IpbType ipbType = IpbType.Version2)
    {

#pragma warning disable
      if (ipbType == IpbType.Version1)
      {
        using (FileStream fs = File.Create(filename))
        using (var ds = new GZipStream(fs, CompressionMode.Compress))
        {
          ProtoBuf.Serializer.Serialize<IvyDocument>(ds, this);
        }
      }
#pragma warning restore
      if (ipbType == IpbType.Version2)
      {
        using (FileStream fs = File.Create(filename))
        using (var ds = new DeflateStream(fs, CompressionLevel.Optimal))
        {
          MessagePack.MessagePackSerializer.Serialize<IvyDocument>(ds, this);
        }
      }
    }

    /// <summary>
    /// Serialize an IvyDocument to a byte array
    /// </summary>
    /// <param name="fileContent"></param>
    /// <param name="ipbType"></param>
    public void SaveIpb(out byte[] fileContent, IpbType ipbType = IpbType.Version2)
    {
      // fileContent stays null if ipbType matches neither format.
      fileContent = null;
#pragma warning disable
      if (ipbType == IpbType.Version1)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          // The compressor is disposed before ToArray so its final block reaches the MemoryStream;
          // reading earlier would return truncated data.
          using (var ds = new GZipStream(ms, CompressionMode.Compress))
          {
            ProtoBuf.Serializer.Serialize<IvyDocument>(ds, this);
          }
          fileContent = ms.ToArray();
        }
      }
#pragma warning restore
      if (ipbType == IpbType.Version2)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          using (var ds = new DeflateStream(ms, CompressionLevel.Optimal))
          {
            MessagePack.MessagePackSerializer.Serialize<IvyDocument>(ds, this);
          }
          fileContent = ms.ToArray();
        }
      }
    }

    /// <summary>
    /// Load IvyDocument from an ipb file stored into a byte array
    /// </summary>
    /// <param name="fileContents"></param>
    /// <param name="pdfReadOptions"></param>
    /// <param name="ipbType"></param>
    /// <returns></returns>
    public static IvyDocument LoadIpb(byte[] fileContents, PdfReadOptions pdfReadOptions = null, IpbType ipbType = IpbType.Version2)
    {
      // Any failure of a Version2 load is retried as Version1, so older files load with the
      // default arguments. If the retry fails too, its exception propagates instead of the first
      // one.
      try
      {
        using (var ms = new MemoryStream(fileContents))
        {
          return LoadIpb(ms, "", pdfReadOptions, ipbType);
        }
      }
      catch
      {
        if (ipbType == IpbType.Version2)
        {
          using (var ms = new MemoryStream(fileContents))
          {
            return LoadIpb(ms, "", pdfReadOptions, IpbType.Version1);
          }
        }
        throw;
      }
    }

    /// <summary>
    /// Load IvyDocument from ipb file
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="pdfReadOptions"></param>
    /// <param name="ipbType"></param>
    /// <returns></returns>
    public static IvyDocument LoadIpb(string filename, PdfReadOptions pdfReadOptions=null, IpbType ipbType = IpbType.Version2)
    {
      try
      {
        using (FileStream fs = File.OpenRead(filename))
        {
          return LoadIpb(fs, filename, pdfReadOptions, ipbType);
        }
      }
      catch
      {
        // The file is reopened because the failed attempt consumed and disposed the first stream.
        if (ipbType == IpbType.Version2)
        {
          using (FileStream fs = File.OpenRead(filename))
          {
            return LoadIpb(fs, filename, pdfReadOptions, IpbType.Version1);
          }
        }
        throw;
      }
    }
    /// <summary>
    /// Restores state that is not serialized: each token's Index and its link to the list it sits
    /// in. A null pdfReadOptions becomes a default instance.
    /// </summary>
    private static IvyDocument LoadIpb(Stream fs, string filename, PdfReadOptions pdfReadOptions, IpbType ipbType = IpbType.Version2)
    {
      if (pdfReadOptions == null)
      {
        pdfReadOptions = new PdfReadOptions();
      }
#pragma warning disable
      if (ipbType == IpbType.Version1)
      {
        using (var ds = new GZipStream(fs, CompressionMode.Decompress))
        {

          var ivyDoc = ProtoBuf.Serializer.Deserialize<IvyDocument>(ds);

          ivyDoc.PdfReadOptions = pdfReadOptions;
          for (int i = 0; i < ivyDoc.Tokens.Count; i++)
          {
            ivyDoc.Tokens[i].Index = i;
            ivyDoc.Tokens[i].SetBaseCollection(ivyDoc.Tokens);

            // A new IvyColor has all channels 0, so tokens saved without a colour load as black.
            if (ivyDoc.Tokens[i].Color == null)
            {
              ivyDoc.Tokens[i].Color = new IvyColor();
            }
          }

          return ivyDoc;
        }

      }
#pragma warning restore
      else
      {
        using (var ds = new DeflateStream(fs, CompressionMode.Decompress))
        {
          var ivyDoc = MessagePack.MessagePackSerializer.Deserialize<IvyDocument>(ds);

          ivyDoc.PdfReadOptions = pdfReadOptions;
          for (int i = 0; i < ivyDoc.Tokens.Count; i++)
          {
            ivyDoc.Tokens[i].Index = i;
            ivyDoc.Tokens[i].SetBaseCollection(ivyDoc.Tokens);
          }
          return ivyDoc;
        }
      }
    }

    /// <summary>
    /// Combines tokens based on the predicate
    /// </summary>
    /// <param name="predicate"></param>
    public void CombineTokens(Comparison<Token> predicate)
    {
      CombineTokens(predicate, "");
    }

    /// <summary>
    /// Combines tokens based on the predicate and delimits with the speicified delimiter
    /// </summary>
    /// <param name="predicate"></param>
    /// <param name="character"></param>
    public void CombineTokens(Comparison<Token> predicate, string character)
    {
      // Greedy merge per page: each unmarked token absorbs every unmarked token on the same page
      // that the predicate matches. The result depends on token order. Only pages 1 up to the last
      // token's page are visited, so tokens on page 0 are not kept.
      if (Tokens == null || Tokens.Count == 0)
      {
        return;
      }

      setTokenPageStart();

      BitArray marked = new BitArray(Tokens.Count);

      var tokens = new List<Token>();

      int a, b;
      a = 0;
      b = 0;

      for (int p = 1; p <= Tokens[Tokens.Count - 1].Page; p++)
      {
        if (tokenPageStart.ContainsKey(p))
        {
          a = tokenPageStart[p];
          b = tokenPageEnd[p];

          for (int i = a; i <= b; i++)
          {
            if (marked[i] == false)
            {
              Token mergedToken = Tokens[i];
              marked[i] = true;

              // Indices below i are already marked, so starting at a only adds skipped checks.
              for (int j = a; j <= b; j++)
              {
                if (marked[j] == false)
                {
                  // The predicate sees the merged token so far, so a growing token can reach
                  // tokens that the first one alone would not match.
                  if (predicate(mergedToken, Tokens[j]) == 0)
                  {
                    mergedToken = TokenUtils.combineInline(mergedToken, Tokens[j], character);
                    marked[j] = true;
                  }
                }
              }
              tokens.Add(mergedToken);
            }
          }
        }
      }

      Tokens = tokens;

    }

    /// <summary>
    /// Records the first and last index of each run of equal Page values. Tokens must be non-empty
    /// and grouped by page; a page occurring in two runs makes Add throw. Example: pages 1,1,2 give
    /// starts {1:0, 2:2} and ends {0:-1, 1:1, 2:2}.
    /// </summary>
    private void setTokenPageStart()
    {
      tokenPageStart = new Dictionary<int, int>();
      tokenPageEnd = new Dictionary<int, int>();

      int currentPage = 0;

      for (int i = 0; i < Tokens.Count; i++)
      {
        if (Tokens[i].Page != currentPage)
        {
          tokenPageStart.Add(Tokens[i].Page, i);
          // On the first page change this closes the previous run; for the first token that is
          // page 0 with end -1.
          tokenPageEnd.Add(currentPage, i - 1);
          currentPage = Tokens[i].Page;
        }
      }
      tokenPageEnd.Add(Tokens[Tokens.Count - 1].Page, Tokens.Count - 1);
    }


    /// <summary>
    /// Removes duplicate or tokens that match the predicate
    /// </summary>
    /// <param name="predicate"></param>
    public void RemoveTokens(Comparison<Token> predicate)
    {
      if (Tokens == null || Tokens.Count == 0)
      {
        return;
      }

      // Keeps the first token of each matching group and drops later matches. Only the next ten
      // tokens are compared, so Tokens must be sorted to put duplicates next to each other.
      setTokenPageStart();

      BitArray marked = new BitArray(Tokens.Count);

      var tokens = new List<Token>();
      int c = 0;

      for (int p = 1; p <= Tokens[Tokens.Count - 1].Page; p++)
      {
        if (tokenPageStart.ContainsKey(p))
        {
          var a = tokenPageStart[p];
          c = tokenPageEnd[p];
          for (int i = a; i <= c; i++)
          {
            if (marked[i] == false)
            {
              Token keptToken = Tokens[i];

              //compare this token to all the others on the page
              for (int j = i + 1; j <= c; j++)
              {
                if (j > i + 10) break; //compare no more than the next ten tokens
                if (marked[j] == false)
                {
                  if (predicate(keptToken, Tokens[j]) == 0)
                  {
                    marked[j] = true; //remove matching tokens

                  }
                }
              }
              tokens.Add(keptToken);
            }
          }
        }
      }

      Tokens = tokens;

    }

    /// <summary>
    /// Splits tokens that are combined by a character
    /// </summary>
    /// <param name="chars"></param>
    /// <param name="minLength"></param>
    public void SplitTokensByCharSequence(char[] chars, int minLength)
    {
      Tokens = TokenUtils.SplitTokensList(Tokens, chars, minLength);
    }

    /// <summary>
    /// If pdfReadOptions.TokenLayoutType == FollowPdfSequence, we only sort the tokens.
    /// 
    /// If pdfReadOptions.TokenLayoutType == UseWhitespaceTokens, we attempt to intelligently layout each token into 
    /// strings containing: Font, Bold, Italic, whitespace, Font, Bold, Italic, whitespace ... in an identical fashion as layed
    /// out in the PDF document.  This means that we asume that the rendering engine inserts whitespace tokens into the PDF sequence 
    /// in the correct order, and we attempt to merge tokens together in the order they appear in the PDF sequence.  This is much more
    /// efficient at token layout than TokenLayoutType.IgnoreWhitespaceTokens but works only for the documents where it applies.
    /// 
    /// If pdfReadOptions.TokenLayoutType == IgnoreWhitespaceTokens, we attempt to intelligently layout each token into 
    /// strings containing: Font, Bold, Italic first, then match in whitespace Font, Bold, Italic as appropriate.
    /// This means that we ignore the PDF token sequencing instructions, and we attempt to layout the tokens into
    /// paragraphs that best reflect how we visualize the tokens on the printed PDF page.  This method works well for cases
    /// where there are a lot of documents with fancy text formatting spread from left to write across the page horizontally
    /// in one dinstinct line at a time, but could also be very inefficient in cases where there are many lines spread over
    /// the horizonatal plane at the time.
    /// </summary>
    /// <param name="pdfReadOptions"></param>
    public void PerformTokenLayout(PdfReadOptions pdfReadOptions)
    {
      List<LineF> outLines = new List<LineF>();
      Dictionary<int, int> outLinePageStart = new Dictionary<int, int>();
      // Without SplitTokensByLines the lists stay empty and the predicates never consult vertical
      // lines.
      if (pdfReadOptions.SplitTokensByLines)
      {
        getLinesAndPageStarts(out outLines, out outLinePageStart);
      }
      PerformTokenLayout(pdfReadOptions, outLines, outLinePageStart);
    }

    /// <summary>
    /// Keeps only near-vertical lines whose X ends differ by at most 5. Page start indices are
    /// taken before the sort, so they match the sorted list only if Lines already come grouped in
    /// ascending page order.
    /// </summary>
    internal void getLinesAndPageStarts(out List<LineF> lines, out Dictionary<int, int> linePageStart)
    {
      lines = new List<LineF>();
      linePageStart = new Dictionary<int, int>();

      //get only the vertical lines from the lines list
      int currentPage = 0;
      foreach (var line in Lines)
      {
        if (Math.Abs(line.X1 - line.X2) > 5) continue;
        lines.Add(line);
        if (line.Page != currentPage)
        {
          linePageStart.Add(line.Page, lines.Count - 1);
          currentPage = line.Page;
        }
      }

      // Sorted by page, then X1, so SeparatedByVerticalLine can stop once X1 passes the right
      // token centre.
      lines.Sort(new Comparison<LineF>((LineF a, LineF b) => a.Page > b.Page ? 1 : (a.Page < b.Page ? -1 : (a.X1.CompareTo(b.X1)))));
    }

    internal void PerformTokenLayout(PdfReadOptions pdfReadOptions, List<LineF> lines, Dictionary<int, int> linePageStart)
    {
      if (pdfReadOptions.TokenLayoutType != TokenLayoutType.None && pdfReadOptions.TokenLayoutType != TokenLayoutType.FollowPdfSequence)
      {
        // Sorting comes first because RemoveTokens and CombineTokens work on contiguous page
        // ranges, and RemoveTokens compares only near neighbours.
        Tokens.Sort(new TokenComparer());

        if (pdfReadOptions.RemoveShadows)
        {
          RemoveTokens(delegate (Token t1, Token t2)
          {
            // A shadow is non-blank text identical to a token it overlaps by more than 55%. The
            // first one in sort order is kept.
            if (t1.OverlapRatio(t2) > .55 && t1.Text == t2.Text && t1.Text.Trim() != "")
            {
              return 0;
            }
            return -1;
          });
        }

        // Combining the tokens either by matching/mergin whitespace or just automatically by merging all tokens
        switch (pdfReadOptions.TokenLayoutType)
        {
          case TokenLayoutType.UseWhitespaceTokens:
            {
              CombineTokens(delegate (Token t1, Token t2)
              {
                // Unlike the other mode, font names are not compared here. Tokens whose font
                // starts with "Annotation" never merge.
                if (t1.Overlap(t2, (float)pdfReadOptions.TokenMergeTolerance) &&
                  t1.Bold == t2.Bold &&
                  t1.Italic == t2.Italic &&
                  Math.Abs(t1.Height - t2.Height) < .1 &&
                  !t1.Font.StartsWith("Annotation") &&
                  !t2.Font.StartsWith("Annotation") &&
                  (!pdfReadOptions.SplitTokensByLines || !SeparatedByVerticalLine(t1, t2, lines, linePageStart))
                   )
                {
                  return 0;
                }
                return -1;
              });
              // Merged tokens change extent, so they are re-sorted before splitting.
              Tokens.Sort(new TokenComparer());
              SplitTokensByCharSequence(new char[] { ' ', '.' }, 4);
              SplitTokensByCharSequence(new char[] { '…' }, 1);

              // Drops tokens made only of spaces, dots and ellipses, such as leader dots, then
              // trims what remains.
              Tokens.RemoveAll(x => string.IsNullOrWhiteSpace(x.Text.Trim(new char[] {'…', ' ', '.' })));
              foreach (var token in Tokens)
              {
                token.Text = token.Text.Trim();
              }
              break;
            }
          case TokenLayoutType.IgnoreWhitespaceTokens:
            {
              // Whitespace tokens are dropped first because this mode joins by geometry, not by
              // the whitespace in the PDF sequence.
              Tokens.RemoveAll(x => string.IsNullOrWhiteSpace(x.Text.Trim(new char[] { '…' })));
              CombineTokens(delegate (Token t1, Token t2)
              {
                if (t1.Overlap(t2, (float)pdfReadOptions.TokenMergeTolerance) &&
                  t1.Font == t2.Font &&
                  t1.Bold == t2.Bold &&
                  t1.Italic == t2.Italic &&
                  Math.Abs(t1.Height - t2.Height) < .1 &&
                  !t1.Font.StartsWith("Annotation") &&
                  !t2.Font.StartsWith("Annotation") &&
                  (!pdfReadOptions.SplitTokensByLines || !SeparatedByVerticalLine(t1, t2, lines, linePageStart)))
                {
                  return 0;
                }
                return -1;
              });
              Tokens.Sort(new TokenComparer());
              // Joins with a space the tokens to the right on the same line. The gap must be
              // positive and at most t1's height, and the Y offset under a third of it. Example:
              // height 12 allows a gap up to 12 and Y within 4.
              CombineTokens(delegate (Token t1, Token t2)
              {
                if ((t2.X > (t1.X + t1.Width)) &&           //token 2 comes after token 1
                    (t2.X - t1.X - t1.Width) <= t1.Height &&  //token 2 is close enough to 1
                    Math.Abs(t1.Y - t2.Y) < t1.Height / 3 &&  //token 1 and 2 approximately the same lines
                    t1.Font == t2.Font &&                     //token 1 and 2 have the same font attributes
                    t1.Bold == t2.Bold &&
                    t1.Italic == t2.Italic &&
                    !t1.Font.StartsWith("Annotation") &&
                    !t2.Font.StartsWith("Annotation") &&
                    Math.Abs(t1.Height - t2.Height) < .1 &&            //token 1 and 2 have the same size
                    (!pdfReadOptions.SplitTokensByLines || !SeparatedByVerticalLine(t1, t2, lines, linePageStart)))
                {
                  return 0;
                }
                return -1;
              }, " ");

              Tokens.RemoveAll(x => string.IsNullOrWhiteSpace(x.Text.Trim(new char[] { '…', ' ', '.' })));
              Tokens.Sort(new TokenComparer());
              break;
            }
        }
      }
      else
      {
        // None and FollowPdfSequence only sort.
        Tokens.Sort(new TokenComparer());
      }

      for (int i = 0; i < Tokens.Count; i++)
      {
        Tokens[i].Index = i;
      }
      tokenPageStart = null;
      tokenPageEnd = null;
    }

    /// <summary>
    /// True when a vertical line on the same page lies between the two horizontal token centres and
    /// spans t1's vertical centre. Lines must be sorted as in getLinesAndPageStarts. Example:
    /// centres at x 100 and 140, y 50; a line at X1 120 from 40 to 60 separates them.
    /// </summary>
    public static bool SeparatedByVerticalLine(Token t1, Token t2, List<LineF> lines, Dictionary<int, int> linePageStart)
    {
      // Tokens on different pages, or on a page without vertical lines, are never separated.
      if (t1.Page != t2.Page) return false;
      if (!linePageStart.ContainsKey(t1.Page)) return false;

      var x1 = t1.X + t1.Width / 2.0;
      var x2 = t2.X + t2.Width / 2.0;
      var y = t1.Y + t1.Height / 2.0;
      var xMin = Math.Min(x1, x2);
      var xMax = Math.Max(x1, x2);

      for (int i = linePageStart[t1.Page]; i < lines.Count; i++)
      {
        var line = lines[i];
        if (line.Page < t1.Page) continue;
        if (line.Page > t1.Page) break;
        // A line exactly at either centre still counts as separating.
        if (line.X1 < xMin) continue;
        if (line.X1 > xMax) break;
        // A line ending exactly at y still crosses it.
        if (line.Y1 < y && line.Y2 < y) continue;
        if (line.Y1 > y && line.Y2 > y) continue;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Appends another IvyDocument's content
    /// </summary>
    /// <param name="anotherIvyDocument"></param>
    public void Append(IvyDocument anotherIvyDocument)
    {
      // The other document's tokens and lines are added as the same objects, so their Page and
      // Index also change in that document. Example: appending 2 pages to 3 moves its page 1 to
      // page 4.
      int tokenCountOriginal = Tokens.Count;
      int linesCountOriginal = Lines.Count;
      int pageCountOriginal = PageSizesX.Length;

      Tokens.AddRange(anotherIvyDocument.Tokens);
      Lines.AddRange(anotherIvyDocument.Lines);

      for (int i = tokenCountOriginal; i < Tokens.Count; i++)
      {
        Tokens[i].Page += pageCountOriginal;
        Tokens[i].Index += tokenCountOriginal;
        Tokens[i].SetBaseCollection(Tokens);
      }

      for (int i = linesCountOriginal; i < Lines.Count; i++)
      {
        Lines[i].Page += pageCountOriginal;
      }

      // The page count comes from PageSizesX; PageSizesY is assumed to have the same length.
      Array.Resize(ref PageSizesX, PageSizesX.Length + anotherIvyDocument.PageSizesX.Length);
      Array.Copy(anotherIvyDocument.PageSizesX, 0, PageSizesX, pageCountOriginal, anotherIvyDocument.PageSizesX.Length);

      Array.Resize(ref PageSizesY, PageSizesY.Length + anotherIvyDocument.PageSizesY.Length);
      Array.Copy(anotherIvyDocument.PageSizesY, 0, PageSizesY, PageSizesY.Length - anotherIvyDocument.PageSizesY.Length, anotherIvyDocument.PageSizesY.Length);

    }
  }
}
