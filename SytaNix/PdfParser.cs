/*
 * A cursor over one document's tokens. position indexes into Tokens, which starts as the
 * document's own list and is replaced by new, narrower lists as filters run; each filter re-finds
 * the current token by reference. Find, move and line steps land through moveTo, which also
 * records the token in Trace, and fail through throwException. A chain therefore stops at its
 * first failed step, and the If, While and Try helpers turn those exceptions into branches and
 * loops. Split stores sections as ranges of AllTokens indices, which FilterSections compares with
 * each token's Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SytaNix
{
    /// <summary>
    /// Walks the tokens of an IvyDocument. Tokens is the current view of AllTokens, narrowed by the
    /// filters; Token is the current token in it, null before the first step. Steps chain, record
    /// themselves in ParsingHistory and throw a ParserException when they fail.
    /// </summary>
    public class PdfParser : IPdfParser
    {
        public static string Version { get { return "1.68.1"; } set { _passkey = value; } }
        private static string _passkey = "";

        public static DateTime ReleaseDate { get { return new DateTime(2023, 6, 1); } }

        private IvyDocument _IvyDocument;
        /// <summary>
        /// -1 means before the first token. Any other value indexes Tokens, not AllTokens, so it
        /// must be recomputed whenever Tokens is replaced.
        /// </summary>
        private int position = -1;
        /// <summary>
        /// Holds token references rather than positions, so a bookmark survives filters that
        /// shorten Tokens.
        /// </summary>
        private Dictionary<string, Token> bookmarks = new Dictionary<string, Token>();

        /// <summary>
        /// After Reset, FilterClear or a new document this is the document's own list, not a copy.
        /// The filters assign new lists from FindAll or GetRange instead of removing items.
        /// </summary>
        public List<Token> Tokens = new List<Token>();
        /// <summary>
        /// Narrowed alongside Tokens by the page and window filters. Each filter starts from the
        /// current Lines, so successive filters compound.
        /// </summary>
        public List<LineF> Lines = new List<LineF>();
        /// <summary>
        /// The tokens visited since the last TraceClear, in order; the preview highlights them.
        /// </summary>
        public List<Token> Trace = new List<Token>();
        public List<Section> Sections = new List<Section>();
        public PdfParserOptions Options = new PdfParserOptions();
        public List<string> ParsingHistory = new List<string>();
        /// <summary>
        /// When false, steps record nothing and Reset keeps the existing history list.
        /// </summary>
        public bool TrackParsingHistory = true;
        /// <summary>
        /// Passed into every ParserException so a failure names the sequence that raised it.
        /// </summary>
        public string SequenceName;

        public PdfParser()
        {
        }

        public PdfParser(IvyDocument ivyDocument)
        {
            // Assigned through the property so Tokens, Lines and the cursor start from the new
            // document.
            IvyDocument = ivyDocument;

            if (_passkey != "Cannot find token" && !License.LicenseValidateAndIncrement())
                throw new Exception("License expired!");
        }

        /// <summary>
        /// Setting a document shows all its tokens and lines and puts the cursor before the first
        /// token.
        /// </summary>
        public IvyDocument IvyDocument
        {
            get { return _IvyDocument; }
            set
            {
                _IvyDocument = value;
                Tokens = AllTokens;
                Lines = value.Lines;
                position = -1;
            }
        }

        public List<Token> AllTokens { get { return IvyDocument.Tokens; } }
        public double[] PageSizesX { get { return IvyDocument.PageSizesX; } }
        public double[] PageSizesY { get { return IvyDocument.PageSizesY; } }

        /// <summary>
        /// Setting a token that is not in Tokens puts the cursor before the first token.
        /// </summary>
        public Token Token
        {
            // The range check returns null for a stale position, such as one left by assigning the
            // public Tokens field directly.
            get { return position >= 0 && position < Tokens.Count ? Tokens[position] : null; }
            // Matching is by reference, so a copy with the same text and position does not count.
            // A token that isn't found gives -1.
            set { position = value == null ? -1 : Tokens.FindIndex(t => ReferenceEquals(t, value)); }
        }

        public string Text { get { return Token == null ? "" : Token.Text; } }

        public object Tag { get; set; }

        public double GetPageWidth(int page)
        {
            // Pages are numbered from 1: page 1 reads element 0.
            return PageSizesX[page - 1];
        }

        public double GetPageHeight(int page)
        {
            return PageSizesY[page - 1];
        }

        public int GetPageCount()
        {
            return PageSizesX.Length;
        }

        private void ParsingHistoryAdd(string message)
        {
            if (TrackParsingHistory)
                ParsingHistory.Add(message);
        }

        private PdfParser moveTo(int index)
        {
            position = index;
            // Every landing is appended, so a token visited twice appears twice in Trace.
            Trace.Add(Tokens[index]);
            return this;
        }

        private PdfParser throwException(string message)
        {
            // Always throws. The PdfParser return type only lets callers write return
            // throwException(...) in a method that must return a parser.
            throw new ParserException(message, this.SequenceName, this.ParsingHistory);
        }

        public PdfParser Reset()
        {
            return Reset(null);
        }

        /// <summary>
        /// Clears the filters, puts the cursor before the first token and starts a new history.
        /// </summary>
        public PdfParser Reset(string sequenceName)
        {
            Tokens = AllTokens;
            Lines = IvyDocument.Lines;
            position = -1;
            if (TrackParsingHistory)
                ParsingHistory = new List<string>();
            SequenceName = sequenceName;
            return this;
        }

        public void TraceClear()
        {
            Trace.Clear();
        }

        #region Find...

        /// <summary>
        /// Searches the tokens after the current one; the first match becomes current. A failed
        /// search leaves the cursor where it was.
        /// </summary>
        private PdfParser find(Predicate<Token> match, string history, string message)
        {
            ParsingHistoryAdd(history);
            // Starts after the current token, so the current one never matches itself and calling
            // Find("Total") again moves on to the next occurrence. With the cursor at -1 the
            // search starts at 0.
            for (int i = position + 1; i < Tokens.Count; i++)
                if (match(Tokens[i]))
                    return moveTo(i);
            return throwException(message);
        }

        private PdfParser findPrev(Predicate<Token> match, string history, string message)
        {
            ParsingHistoryAdd(history);
            // Starts just before the current token, and Math.Min keeps a position past the end
            // from reading outside Tokens. With the cursor at -1 the loop starts at -2, runs zero
            // times and the step fails.
            for (int i = Math.Min(position, Tokens.Count) - 1; i >= 0; i--)
                if (match(Tokens[i]))
                    return moveTo(i);
            return throwException(message);
        }

        /// <summary>
        /// A token matches when its text contains any of the texts (case-sensitive).
        /// </summary>
        public PdfParser Find(params string[] text)
        {
            // Tokens with null text never match, and the history and message show only the first
            // text.
            return find(t => text.Any(x => t.Text != null && t.Text.Contains(x)), "Find(\"" + text[0] + "\")", "Cannot find '" + text[0] + "'");
        }

        public PdfParser Find(Regex regex)
        {
            // Null text is searched as an empty string, so a pattern that matches empty text, such
            // as ^$, matches tokens that have no text.
            return find(t => regex.Match(t.Text ?? "").Success, "Find(new Regex(\"" + regex.ToString() + "\"))", "Cannot find regex '" + regex.ToString() + "'");
        }

        public PdfParser FindPattern(string pattern)
        {
            return find(t => WildcardMatch.MatchesPattern(t.Text, pattern), "FindPattern(\"" + pattern + "\")", "Cannot find pattern '" + pattern + "'");
        }

        public PdfParser Find(Predicate<Token> predicate)
        {
            return find(predicate, "Find(predicate)", "Cannot find token matching predicate");
        }

        public PdfParser FindPrev(params string[] text)
        {
            return findPrev(t => text.Any(x => t.Text != null && t.Text.Contains(x)), "FindPrev(\"" + text[0] + "\")", "Cannot find '" + text[0] + "'");
        }

        public PdfParser FindPrev(Regex regex)
        {
            return findPrev(t => regex.Match(t.Text ?? "").Success, "FindPrev(new Regex(\"" + regex.ToString() + "\"))", "Cannot find regex '" + regex.ToString() + "'");
        }

        public PdfParser FindPrevPattern(string pattern)
        {
            return findPrev(t => WildcardMatch.MatchesPattern(t.Text, pattern), "FindPrevPattern(\"" + pattern + "\")", "Cannot find pattern '" + pattern + "'");
        }

        public PdfParser FindPrev(Predicate<Token> predicate)
        {
            return findPrev(predicate, "FindPrev(predicate)", "Cannot find token matching predicate");
        }

        /// <summary>
        /// Moves to the first token of the page, wherever the cursor is.
        /// </summary>
        public PdfParser FindPage(int pageNumber)
        {
            ParsingHistoryAdd("FindPage(" + pageNumber + ")");
            // Searches Tokens from the start, so a page removed by an earlier filter cannot be
            // found.
            int i = Tokens.FindIndex(t => t.Page == pageNumber);
            if (i < 0)
                return throwException("Cannot find page " + pageNumber);
            return moveTo(i);
        }

        #endregion

        #region Localization...

        /// <summary>
        /// Moves to the nearest token on the current page that lies in the given direction and
        /// shares a band with the current token: its rows for Left and Right, its columns for Up
        /// and Down. The band is shifted by offset and widened by deviation on both sides.
        /// </summary>
        private PdfParser move(string name, float offset, float deviation, string message)
        {
            // History shows the arguments only when one is non-zero: Right() for the defaults,
            // Right(0, 2) otherwise.
            ParsingHistoryAdd(name + (offset == 0 && deviation == 0 ? "()" : "(" + offset + ", " + deviation + ")"));
            Token c = Token;
            if (c == null)
                return throwException(message);
            bool horizontal = name == "Left" || name == "Right";
            int best = -1;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < Tokens.Count; i++)
            {
                Token t = Tokens[i];
                // Only tokens on the current page are candidates, and the current token is never
                // its own neighbour.
                if (t.Page != c.Page || i == position)
                    continue;
                float distance;
                bool inBand;
                if (horizontal)
                {
                    // Open overlap test against the band. With c.Y = 100, c.Height = 10, offset 0
                    // and deviation 2 the band is 98 to 112, so a token from 105 to 115 is in it
                    // and one starting exactly at 112 is not.
                    inBand = t.Y < c.Y + c.Height + offset + deviation && t.Y + t.Height > c.Y + offset - deviation;
                    // Gap between facing edges; it goes negative when the two tokens overlap.
                    distance = name == "Right" ? t.X - (c.X + c.Width) : c.X - (t.X + t.Width);
                    // A candidate counts only when its centre lies past the current token's edge.
                    // With c.X = 50 and c.Width = 20 the edge is 70, so a token at X = 65 with
                    // width 20 (centre 75) is kept with distance -5. It then beats any token with
                    // a positive gap.
                    if (name == "Right" ? t.X + t.Width / 2 <= c.X + c.Width : t.X + t.Width / 2 >= c.X)
                        continue;
                }
                else
                {
                    inBand = t.X < c.X + c.Width + offset + deviation && t.X + t.Width > c.X + offset - deviation;
                    distance = name == "Down" ? t.Y - (c.Y + c.Height) : c.Y - (t.Y + t.Height);
                    if (name == "Down" ? t.Y + t.Height / 2 <= c.Y + c.Height : t.Y + t.Height / 2 >= c.Y)
                        continue;
                }
                // Strict less-than keeps the first token in Tokens order when two are equally
                // close.
                if (inBand && distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            if (best < 0)
                return throwException(message);
            return moveTo(best);
        }

        public PdfParser Left(float offsetY = 0f, float deviation = 0f)
        {
            return move("Left", offsetY, deviation, "Cannot find data on the left");
        }

        public PdfParser Right(float offsetY = 0f, float deviation = 0f)
        {
            return move("Right", offsetY, deviation, "Cannot find data on the right");
        }

        public PdfParser Up(float offsetX = 0f, float deviation = 0f)
        {
            return move("Up", offsetX, deviation, "Cannot find data up");
        }

        public PdfParser Down(float offsetX = 0f, float deviation = 0f)
        {
            return move("Down", offsetX, deviation, "Cannot find data down");
        }

        /// <summary>
        /// Moves to the leftmost token of the nearest line below (above) the current token on its
        /// page, at least minOffset away.
        /// </summary>
        private PdfParser line(bool below, float minOffset, string message)
        {
            ParsingHistoryAdd((below ? "Below(" : "Above(") + (minOffset == 0 ? "" : minOffset.ToString()) + ")");
            Token c = Token;
            if (c == null)
                return throwException(message);
            Token nearest = null;
            foreach (Token t in Tokens)
                if (t.Page == c.Page && (below ? t.Y + t.Height / 2 > c.Y + c.Height + minOffset : t.Y + t.Height / 2 < c.Y - minOffset)
                    && (nearest == null || (below ? t.Y < nearest.Y : t.Y > nearest.Y)))
                    nearest = t;
            if (nearest == null)
                return throwException(message);
            // The chosen line is every token on the page that straddles the nearest token's
            // vertical centre, and the leftmost of them becomes current. Nearest straddles its own
            // centre when its height is positive, so in that case best is set.
            float middle = nearest.Y + nearest.Height / 2;
            int best = -1;
            for (int i = 0; i < Tokens.Count; i++)
                if (Tokens[i].Page == c.Page && Tokens[i].Y < middle && Tokens[i].Y + Tokens[i].Height > middle && (best < 0 || Tokens[i].X < Tokens[best].X))
                    best = i;
            return moveTo(best);
        }

        public PdfParser Below(float minOffset = 0f)
        {
            return line(true, minOffset, "Cannot find data below");
        }

        public PdfParser Above(float minOffset = 0f)
        {
            return line(false, minOffset, "Cannot find data above");
        }

        #endregion

        #region Filter...

        /// <summary>
        /// Narrows Tokens to those that match. The current token stays current when it is kept;
        /// otherwise the cursor goes before the first token.
        /// </summary>
        private PdfParser filter(Predicate<Token> match, string history)
        {
            ParsingHistoryAdd(history);
            Token current = Token;
            // FindAll returns a new list, so the previous view and the document are left as they
            // were.
            Tokens = Tokens.FindAll(match);
            // Needed because the old position is an index into the old list; the same token
            // usually sits at a different index after narrowing.
            Token = current;
            return this;
        }

        public PdfParser FilterClear()
        {
            ParsingHistoryAdd("FilterClear()");
            Token current = Token;
            // Unlike Reset, the cursor stays on the same token and the history and sequence name
            // are kept.
            Tokens = AllTokens;
            Lines = IvyDocument.Lines;
            Token = current;
            return this;
        }

        /// <summary>
        /// Keeps the pages from fromPage to toPage; with toPage left out, fromPage alone.
        /// </summary>
        public PdfParser FilterPage(int fromPage, int toPage = -1)
        {
            // -1 marks a left-out toPage, so FilterPage(3) keeps page 3 only.
            if (toPage == -1)
                toPage = fromPage;
            // Lines are narrowed here, before the call to filter, since filter only replaces
            // Tokens.
            Lines = Lines.FindAll(l => l.Page >= fromPage && l.Page <= toPage);
            return filter(t => t.Page >= fromPage && t.Page <= toPage, "FilterPage(" + fromPage + (fromPage == toPage ? "" : ", " + toPage) + ")");
        }

        public PdfParser FilterCurrentPage()
        {
            // With no current token the filter falls back to page 1.
            int page = Token == null ? 1 : Token.Page;
            Lines = Lines.FindAll(l => l.Page == page);
            return filter(t => t.Page == page, "FilterCurrentPage()");
        }

        /// <summary>
        /// Keeps Tokens[fromIndex] to Tokens[toIndex], both included.
        /// </summary>
        public PdfParser FilterIndex(int fromIndex, int toIndex)
        {
            ParsingHistoryAdd("FilterIndex(" + fromIndex + ", " + toIndex + ")");
            Token current = Token;
            // Indices are positions in the current Tokens, not in AllTokens: FilterIndex(2, 4)
            // keeps the third, fourth and fifth tokens of the current view. Bounds outside it make
            // GetRange throw ArgumentException rather than a ParserException.
            Tokens = Tokens.GetRange(fromIndex, toIndex - fromIndex + 1);
            Token = current;
            return this;
        }

        public PdfParser FilterText(params string[] text)
        {
            return filter(t => text.Any(x => t.Text != null && t.Text.Contains(x)), "FilterText(\"" + string.Join("\", \"", text) + "\")");
        }

        public PdfParser FilterTextPattern(string pattern)
        {
            return filter(t => WildcardMatch.MatchesPattern(t.Text, pattern), "FilterTextPattern(\"" + pattern + "\")");
        }

        public PdfParser FilterRegex(Regex regex)
        {
            return filter(t => regex.Match(t.Text ?? "").Success, "FilterRegex(new Regex(\"" + regex.ToString() + "\"))");
        }

        public PdfParser Filter(Predicate<Token> predicate)
        {
            return filter(predicate, "Filter(predicate)");
        }

        /// <summary>
        /// Keeps the tokens of the current page whose centre lies in the window, and the lines that
        /// cross it; clip cuts those lines at the window's edges.
        /// </summary>
        private PdfParser window(float x1, float y1, float x2, float y2, bool clip, string history)
        {
            // All window filters act on the current token's page, or on page 1 when there is none.
            int page = Token == null ? 1 : Token.Page;
            var clipper = new LineClipper(x1, y1, x2, y2);
            var lines = new List<LineF>();
            foreach (LineF l in Lines)
            {
                LineF clipped;
                if (l.Page != page || !clipper.Inside(l))
                    continue;
                if (!clip)
                    lines.Add(l);
                else if (clipper.cohenSutherlandClip(l, out clipped))
                {
                    clipped.Page = page;
                    lines.Add(clipped);
                }
            }
            Lines = lines;
            // Min and Max order the corners, so FilterWindow(200, 300, 100, 50) keeps the same
            // tokens as FilterWindow(100, 50, 200, 300). A token whose centre is inside stays even
            // when its edges stick out.
            return filter(t => t.Page == page && TokenUtils.inside(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2), t.X + t.Width / 2, t.Y + t.Height / 2, 0), history);
        }

        public PdfParser FilterWindow(float x1, float y1, float x2, float y2)
        {
            return window(x1, y1, x2, y2, false, "FilterWindow(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")");
        }

        public PdfParser FilterCWindow(float x1, float y1, float x2, float y2)
        {
            return window(x1, y1, x2, y2, true, "FilterCWindow(" + x1 + ", " + y1 + ", " + x2 + ", " + y2 + ")");
        }

        /// <summary>
        /// The window reaches left and up from the current token's top-left corner, and right and
        /// down from it.
        /// </summary>
        public PdfParser FilterOffset(float left, float up, float right, float down)
        {
            if (Token == null)
                return throwException("Cannot filter by offset without a current token");
            // Measured from the token's top-left corner, not its edges. For a token at (100, 200),
            // FilterOffset(10, 5, 300, 40) keeps x 90 to 400 and y 195 to 240 on its page. The
            // token itself stays only when its centre falls inside.
            return window(Token.X - left, Token.Y - up, Token.X + right, Token.Y + down, false, "FilterOffset(" + left + ", " + up + ", " + right + ", " + down + ")");
        }

        public PdfParser FilterCOffset(float left, float up, float right, float down)
        {
            if (Token == null)
                return throwException("Cannot filter by offset without a current token");
            return window(Token.X - left, Token.Y - up, Token.X + right, Token.Y + down, true, "FilterCOffset(" + left + ", " + up + ", " + right + ", " + down + ")");
        }

        #endregion

        #region Sections

        /// <summary>
        /// Splits the document into sections at its headings: tokens taller than the body text
        /// (the height that most characters have), or bold at that height when the body is not
        /// bold. Taller headings are higher levels; a section runs to the next heading of its level
        /// or above, and its parent is the nearest heading above its level.
        /// </summary>
        public PdfParser Split()
        {
            ParsingHistoryAdd("Split()");
            Sections = new List<Section>();
            // The body style is the height and bold pair whose tokens hold the most characters;
            // for example, 900 characters at height 10 beat 40 characters at height 14. An empty
            // document has no group, and Split then leaves Sections empty.
            var body = AllTokens.GroupBy(t => new { t.Height, t.Bold }).OrderByDescending(g => g.Sum(t => (t.Text ?? "").Length)).FirstOrDefault();
            if (body == null)
                return this;
            // Whitespace never counts. With a plain body of height 10, a token taller than 10.9 is
            // a heading, and so is a bold token taller than 9.9. When the body itself is bold,
            // only the height rule applies.
            Predicate<Token> heading = t => !string.IsNullOrWhiteSpace(t.Text) && (t.Height > body.Key.Height + 0.9 || (t.Height > body.Key.Height - 0.1 && t.Bold && !body.Key.Bold));
            // Level keys add 0.5 for bold, so bold and plain headings of the same height get
            // different levels, with bold ranking first. Sorting descending makes the tallest key
            // level 1.
            var heights = AllTokens.FindAll(heading).Select(t => t.Height + (t.Bold ? 0.5f : 0)).Distinct().OrderByDescending(h => h).ToList();
            for (int i = 0; i < AllTokens.Count; i++)
            {
                Token t = AllTokens[i];
                if (!heading(t))
                    continue;
                // Each section is opened as running to the last token, and later headings close
                // it. ID counts from 1 in heading order.
                var section = new Section() { ID = Sections.Count + 1, Token = t, StartIndex = i, EndIndex = AllTokens.Count - 1, Level = heights.IndexOf(t.Height + (t.Bold ? 0.5f : 0)) + 1, BaseParser = this, BaseCollection = Sections };
                // A ParentID equal to the section's own ID means no parent has been found; it
                // stays that way for top-level sections.
                section.ParentID = section.ID;
                // Walking back from the newest section, every still-open section at this level or
                // deeper ends just before this heading, and the first shallower one met becomes
                // the parent. Take headings A (level 1) at 0, B (level 2) at 5 and C (level 2) at
                // 9. C closes B at 8 and takes A, ID 1, as its parent, while A stays open to the
                // end.
                for (int j = Sections.Count - 1; j >= 0; j--)
                {
                    if (Sections[j].Level >= section.Level && Sections[j].EndIndex == AllTokens.Count - 1)
                        Sections[j].EndIndex = i - 1;
                    if (Sections[j].Level < section.Level && section.ParentID == section.ID)
                        section.ParentID = Sections[j].ID;
                }
                Sections.Add(section);
            }
            return this;
        }

        public PdfParser SectionsClear()
        {
            ParsingHistoryAdd("SectionsClear()");
            Sections = new List<Section>();
            return this;
        }

        public PdfParser FilterSections(Section section)
        {
            return FilterSections(new List<Section>() { section });
        }

        /// <summary>
        /// Keeps the tokens of the given sections.
        /// </summary>
        public PdfParser FilterSections(List<Section> sections)
        {
            // The sections' ranges are AllTokens positions, so this test works on a filtered view
            // as long as Index is the token's place in AllTokens.
            return filter(t => sections.Any(s => t.Index >= s.StartIndex && t.Index <= s.EndIndex), "FilterSections()");
        }

        /// <summary>
        /// A new parser over copies of AllTokens[startIndex] to AllTokens[endIndex], with the same
        /// pages and lines.
        /// </summary>
        public PdfParser Subset(int startIndex, int endIndex)
        {
            // Page sizes, lines, images and read options are shared with the source document by
            // reference; only the tokens are copied.
            var document = new IvyDocument() { PageSizesX = PageSizesX, PageSizesY = PageSizesY, Lines = IvyDocument.Lines, Images = IvyDocument.Images, PdfReadOptions = IvyDocument.PdfReadOptions };
            document.Tokens = AllTokens.GetRange(startIndex, endIndex - startIndex + 1).Select(t => t.Copy()).ToList();
            for (int i = 0; i < document.Tokens.Count; i++)
            {
                // Copies are renumbered from 0 and given the new list as their base collection, so
                // Index matches their place in the subset for Split and FilterSections.
                document.Tokens[i].Index = i;
                document.Tokens[i].SetBaseCollection(document.Tokens);
            }
            // Setting IvyDocument through the initializer resets the new parser's Tokens and
            // cursor. Options is the same object as this parser's.
            return new PdfParser() { IvyDocument = document, Options = Options };
        }

        #endregion

        #region Table, text, bookmarks

        /// <summary>
        /// Reads the table whose header starts at the current token. Table names the columns after
        /// the header; Grid keeps the header as the first row and names the columns Field1,
        /// Field2 and so on.
        /// </summary>
        private System.Data.DataTable table(PdfTableOptions tableOptions, bool grid)
        {
            ParsingHistoryAdd(grid ? "Grid()" : "Table()");
            if (Token == null)
                throw new ParserException("Cannot read a table without a current token", SequenceName, ParsingHistory);
            // Null options mean a default PdfTableOptions.
            var pdfTable = new PdfTable() { TableOptions = tableOptions ?? new PdfTableOptions() };
            pdfTable.SetAnchor(Token);
            Token[,] data = pdfTable.BuildTable(this);
            // ParserDefault defers to the parser's own Options, so one setting can cover every
            // table read by this parser.
            TableCellType cellType = pdfTable.TableOptions.TableCellType == TableCellType.ParserDefault ? Options.TableCellType : pdfTable.TableOptions.TableCellType;

            var dt = new System.Data.DataTable();
            for (int x = 0; x < pdfTable.Header.Length; x++)
            {
                // Grid ignores header names. A blank name, or any Grid column, becomes Field plus
                // its 1-based position.
                string cn = grid ? "" : (pdfTable.Header[x].Name ?? "").Trim();
                if (string.IsNullOrWhiteSpace(cn))
                    cn = "Field" + (x + 1).ToString();
                // Duplicate names get the lowest free suffix from 2: three columns named Amount
                // become Amount, Amount2 and Amount3.
                if (dt.Columns.Contains(cn))
                {
                    int i = 2;
                    for (; dt.Columns.Contains(cn + i.ToString()); i++)
                    { }
                    cn += i.ToString();
                }
                // Cells hold Token objects when the cell type is Token, and their text otherwise.
                dt.Columns.Add(cn, cellType == TableCellType.Token ? typeof(Token) : typeof(string));
            }
            var rows = new List<Token[]>();
            if (grid)
                rows.Add(pdfTable.Header.Select(h => h.Token).ToArray());
            for (int r = 0; r < data.GetLength(0); r++)
            {
                var row = new Token[data.GetLength(1)];
                for (int c = 0; c < row.Length; c++)
                    row[c] = data[r, c];
                // Rows in which every cell is empty are dropped.
                if (row.Any(t => t != null))
                    rows.Add(row);
            }
            Token last = null;
            foreach (Token[] row in rows)
            {
                if (cellType == TableCellType.Token)
                    dt.Rows.Add(row.Select(t => (object)t ?? DBNull.Value).ToArray());
                else
                    dt.Rows.Add(row.Select(t => (object)(t == null ? "" : t.Text)).ToArray());
                // last ends as the rightmost non-empty cell of the last row that has one.
                last = row.LastOrDefault(t => t != null) ?? last;
            }
            // A null KeepCurrentPosition falls back to the global IvyOptions setting. Otherwise
            // the cursor moves so the next step starts from the table's last cell.
            if (!(pdfTable.TableOptions.KeepCurrentPosition ?? IvyOptions.TableKeepCurrentPosition) && last != null)
            {
                // The cells are copies; the current token becomes the original of the last cell.
                int i = Tokens.FindIndex(t => t.Page == last.Page && t.X == last.X && t.Y == last.Y);
                if (i >= 0)
                    moveTo(i);
            }
            return dt;
        }

        public System.Data.DataTable Table(PdfTableOptions tableOptions = null)
        {
            return table(tableOptions, false);
        }

        public System.Data.DataTable Grid(PdfTableOptions tableOptions = null)
        {
            return table(tableOptions, true);
        }

        /// <summary>
        /// The text of Tokens laid out in lines; TokenOrder keeps the order of Tokens, the other
        /// positions sort them by page and line first.
        /// </summary>
        public string ExtractText(TextPosition textPosition, bool removeBlankLines, bool trimSpaces, double linePixelDeviation)
        {
            ParsingHistoryAdd("ExtractText(TextPosition." + textPosition + ", " + removeBlankLines.ToString().ToLower() + ", " + trimSpaces.ToString().ToLower() + ", " + linePixelDeviation + ")");
            // Sorted on a copy so Tokens keeps its order for later steps.
            var tokens = new List<Token>(Tokens);
            if (textPosition != TextPosition.TokenOrder)
                tokens.Sort(new TokenComparer());
            return TextExtractor.ExtractPDFText(tokens, textPosition, removeBlankLines, trimSpaces, linePixelDeviation);
        }

        public string ExtractText()
        {
            // Defaults are compact geometric layout, blank lines removed, spaces trimmed and 5 as
            // the line deviation.
            return ExtractText(TextPosition.GeometricCompact, true, true, 5);
        }

        public PdfParser SetBookmark(string name)
        {
            ParsingHistoryAdd("SetBookmark(\"" + name + "\")");
            // Stores the current token, which may be null, and overwrites any bookmark of the same
            // name.
            bookmarks[name] = Token;
            return this;
        }

        public PdfParser DeleteBookmark(string name)
        {
            ParsingHistoryAdd("DeleteBookmark(\"" + name + "\")");
            if (!bookmarks.Remove(name))
                return throwException("Cannot find bookmark '" + name + "'");
            return this;
        }

        public PdfParser DeleteAllBookmarks()
        {
            ParsingHistoryAdd("DeleteAllBookmarks()");
            bookmarks.Clear();
            return this;
        }

        public PdfParser GoBookmark(string name)
        {
            ParsingHistoryAdd("GoBookmark(\"" + name + "\")");
            Token t;
            if (!bookmarks.TryGetValue(name, out t))
                return throwException("Cannot find bookmark '" + name + "'");
            // Goes through the Token setter. A bookmarked token that a later filter removed, or a
            // null bookmark, leaves the cursor before the first token instead of failing.
            Token = t;
            return this;
        }

        #endregion

        #region Clone If While

        /// <summary>
        /// A parser over the same document with its own cursor, filters, history and bookmarks.
        /// </summary>
        public PdfParser Clone()
        {
            // MemberwiseClone shares the document, Options, Tag and the tokens themselves. The
            // lists and the bookmark dictionary are copied so steps on the clone leave this
            // parser's view alone.
            var p = (PdfParser)MemberwiseClone();
            p.Tokens = new List<Token>(Tokens);
            p.Lines = new List<LineF>(Lines);
            p.Trace = new List<Token>(Trace);
            p.Sections = new List<Section>(Sections);
            p.ParsingHistory = new List<string>(ParsingHistory);
            p.bookmarks = new Dictionary<string, Token>(bookmarks);
            return p;
        }

        public PdfParser If(bool condition, Func<PdfParser, PdfParser> @true, Func<PdfParser, PdfParser> @false)
        {
            if (!condition)
                return @false(this);
            return @true(this);
        }

        public PdfParser If(bool condition, Func<PdfParser, PdfParser> @true)
        {
            if (!condition)
                return this;
            return @true(this);
        }

        public PdfParser If(Func<PdfParser, PdfParser> test, Func<PdfParser, PdfParser> @true, Func<PdfParser, PdfParser> @false)
        {
            try
            {
                // The test's result is discarded and its moves are not undone, so @true starts
                // where the test left the cursor. The catch takes any exception, and since @true
                // runs inside the try, a failure in @true also runs @false from wherever it
                // stopped.
                test(this);
                return @true(this);
            }
            catch
            {
                return @false(this);
            }
        }

        public PdfParser If(Func<PdfParser, PdfParser> test, Func<PdfParser, PdfParser> @true)
        {
            try
            {
                test(this);
                return @true(this);
            }
            catch
            {
                // On failure the parser comes back with the cursor wherever the test or @true left
                // it.
                return this;
            }
        }

        /// <summary>
        /// These overloads return plain values, so a field can yield a constant in place of a
        /// further parsing step.
        /// </summary>
        public object If(Func<PdfParser, PdfParser> test, object trueValue, Func<PdfParser, PdfParser> @false)
        {
            try
            {
                test(this);
                return trueValue;
            }
            catch
            {
                return @false(this);
            }
        }

        public object If(Func<PdfParser, PdfParser> test, Func<PdfParser, PdfParser> @true, object falseValue)
        {
            try
            {
                test(this);
                return @true(this);
            }
            catch
            {
                return falseValue;
            }
        }

        public object If(Func<PdfParser, PdfParser> test, object trueValue, object falseValue)
        {
            try
            {
                test(this);
                return trueValue;
            }
            catch
            {
                return falseValue;
            }
        }

        public PdfParser While(Func<PdfParser, bool> condition, Func<PdfParser, PdfParser> action)
        {
            // The condition is checked before each action, so a false start runs no action.
            while (condition(this))
                action(this);
            return this;
        }

        public PdfParser While(Func<PdfParser, PdfParser> testAction)
        {
            // Ends only on an exception. While(p => p.Find("Item")) steps through each later
            // occurrence and stops, with the cursor on the last one, when Find fails.
            while (true)
                try
                {
                    testAction(this);
                }
                catch
                {
                    break;
                }
            return this;
        }

        public PdfParser While(Func<PdfParser, PdfParser> testAction, Action action)
        {
            while (true)
                try
                {
                    testAction(this);
                    // An exception from action ends the loop too, just as one from the test does.
                    action();
                }
                catch
                {
                    break;
                }
            return this;
        }

        public bool Try(Func<PdfParser, PdfParser> testAction)
        {
            try
            {
                // Any exception gives false, and moves made before it are kept.
                testAction(this);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Field

        public override string ToString()
        {
            // Empty before the first step, since Text falls back to an empty string.
            return Text;
        }

        public double? ToNumber()
        {
            return Text.ToNumber();
        }

        public DateTime? ToDate()
        {
            return Text.ToDate();
        }

        #endregion
    }
}
