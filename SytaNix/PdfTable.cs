/*
 * Extracts a table from a parser's tokens, starting at an anchor token that marks the top line of
 * the header. BuildTable stores the parser and runs FindHeader, which scans down from TopY to
 * group header text into columns, then FindTable, which calls BuildTableCells to read the lines
 * below as rows and packs them into a grid of rows by columns. When no column borders are given,
 * BuildTableCells derives them from a histogram of token x-extents, reruns FindHeader and reads
 * the rows again, and it merges away columns that got no cells. Header, TopY, HeaderHeight and
 * TableOptions.ColumnBorders are shared across these calls and rewritten by them. With MultiPage,
 * a new table is built from the same anchor on the next page and its rows are appended when its
 * header matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SytaNix
{
    /// <summary>
    /// One slot of a row: the token placed there, the header column it was assigned to, and whether
    /// that assignment was made; in position mode an unassigned cell keeps HeaderCol 0.
    /// </summary>
    internal class TableCell
    {
        public Token token;
        public int HeaderCol;
        public bool Matched;
    }

    /// <summary>
    /// Settings read by PdfTable while finding the header and rows; BuildTableCells also writes
    /// ColumnBorders when it derives or merges borders.
    /// </summary>
    public class PdfTableOptions
    {
        /// <summary>
        /// A line whose Y lies more than this multiple of the running average row height below the
        /// previous line ends the table; with an average of 12 and 2.5, a step above 30 stops it.
        /// </summary>
        public float WhiteSpaceLimit = 2.5f;
        public bool MultiPage = true;
        /// <summary>
        /// Ascending x positions, n+1 values for n columns; when set, each token goes to the
        /// interval it overlaps most, and tokens wholly outside the first and last value are
        /// ignored.
        /// </summary>
        public double[] ColumnBorders;
        /// <summary>
        /// When above 0, caps the running average row height used by the WhiteSpaceLimit test.
        /// </summary>
        public double MaxRowHeight;
        public bool IncludeUnmatchedCells = true;
        /// <summary>
        /// When set, FindHeader ends the header at a line separated from the header tokens by a
        /// horizontal line, instead of using vertical distance.
        /// </summary>
        public bool HeaderSeparatedByLine;
        /// <summary>
        /// When set, FindHeader turns vertical lines between adjacent header tokens into column
        /// borders.
        /// </summary>
        public bool ColumnsSeparatedByLines;
        /// <summary>
        /// When set, BuildTableCells records horizontal lines between consecutive rows as row
        /// borders, and FindTable merges the lines between two borders into one row.
        /// </summary>
        public bool RowsSeparatedByLines;
        /// <summary>
        /// Skips border derivation and empty-column merging in BuildTableCells, and keeps
        /// ColumnBorders set after a page is recorded.
        /// </summary>
        public bool Version1Compatible;
        public TableCellType TableCellType = TableCellType.ParserDefault;
        public bool? KeepCurrentPosition = null;
    }

    public class PdfParserOptions
    {
        public TableCellType TableCellType = IvyOptions.TableCellType;
    }

    /// <summary>
    /// Geometry of the table on one page, stored in PdfTable.PageInfo under the page number;
    /// FindTable reads RowBorders from here when rows span pages.
    /// </summary>
    internal class PdfTablePageInfo
    {
        public double[] ColumnBorders;
        public double[] RowBorders;
        public float TopY;
        public float HeaderHeight;
        public float BottomY;
    }

    internal class PdfTable
    {
        /// <summary>
        /// AllTokens and Lines are read through Parser, so Parser must be set, by BuildTable or the
        /// copy constructor, before FindHeader or BuildTableCells runs.
        /// </summary>
        private List<Token> AllTokens { get { return Parser.Tokens; } }
        private List<LineF> Lines { get { return Parser.Lines; } }
        private PdfParser Parser;

        /// <summary>
        /// Holds the value of ColumnBorders.Copy() taken in BuildTable, before FindHeader and
        /// BuildTableCells replace TableOptions.ColumnBorders; the next-page table starts from
        /// these borders.
        /// </summary>
        private double[] UserProvidedColumnBorders;
        public PdfTableOptions TableOptions = new PdfTableOptions();
        /// <summary>
        /// Page number to that page's geometry; Dictionary.Add throws on a page already present.
        /// </summary>
        public Dictionary<int, PdfTablePageInfo> PageInfo = new Dictionary<int, PdfTablePageInfo>();
        public PdfAnchor HeaderAnchor;
        public TableColumn[] Header;
        public Token[,] Data;

        /// <summary>
        /// Page is 1-based, hence the Page - 1 index into the parser's per-page sizes.
        /// </summary>
        private double PageSizeX
        {
            get { return Parser.PageSizesX[Page - 1]; }
        }
        private double PageSizeY
        {
            get { return Parser.PageSizesY[Page - 1]; }
        }

        public int Page;
        /// <summary>
        /// Y of the anchor token; FindHeader scans from here and data rows start at TopY +
        /// HeaderHeight.
        /// </summary>
        private float TopY;
        /// <summary>
        /// Y of the leftmost token of the last data line; adjustBorders stops counting at tokens
        /// below it.
        /// </summary>
        private float LastRowY;
        /// <summary>
        /// Bottom edge of the last data line, stored as BottomY in the page record.
        /// </summary>
        private float LastRowBottomY;
        private float HeaderHeight;
        /// <summary>
        /// One 100-slot array per data row. In position mode slot i is the i-th token from the
        /// left; in border mode the slot is the column index.
        /// </summary>
        private List<TableCell[]> TableRows;
        /// <summary>
        /// Token count of each row's line, bounding the slots read by the unmatched-cell pass.
        /// </summary>
        private List<int> RowsCellCount;

        private int _ColumnCount;
        public int ColumnCount { get { return _ColumnCount; } }
        private int _RowCount;
        public int RowCount { get { return _RowCount; } }

        /// <summary>
        /// Row border positions of the current page; FindTable swaps in each page's array from
        /// PageInfo.
        /// </summary>
        private double[] RowBorders;

        public PdfTable()
        {
        }

        /// <summary>
        /// Copies only parser, page and top Y; options, header and rows start empty and the caller
        /// sets them afterwards.
        /// </summary>
        public PdfTable(PdfTable table)
        {
            Parser = table.Parser;
            Page = table.Page;
            TopY = table.TopY;
        }

        /// <summary>
        /// Starts a table at t: sets TopY and Page and builds the header anchor from t's text, bold
        /// and italic (as 1 or 0), font and page, which the multi-page step later searches for on
        /// the next page. DataToken keeps t so adjustBorders can limit counting to its page. This
        /// must run before BuildTable, which relies on Page and TopY.
        /// </summary>
        public bool SetAnchor(Token t)
        {            
            TopY = t.Y;
            Page = t.Page;
            HeaderAnchor = new PdfAnchor();
            HeaderAnchor.AnchorText = t.Text;
            if (t.Bold)
                HeaderAnchor.Bold = 1;
            else HeaderAnchor.Bold = 0;
            if (t.Italic)
                HeaderAnchor.Italic = 1;
            else HeaderAnchor.Italic = 0;
            HeaderAnchor.Font = t.Font;
            HeaderAnchor.StartingPage = t.Page;
            HeaderAnchor.DataToken = t;
            return true;
        }

        /// <summary>
        /// Finds the anchor among tokens and moves TopY and Page to it; on failure these stay
        /// unchanged and false is returned.
        /// </summary>
        private bool SetAnchor(List<Token> tokens, PdfAnchor anchor)
        {
            Token anchorToken;
            if (anchor.FindAnchor(tokens, out anchorToken))
            {
                TopY = anchorToken.Y;
                Page = anchorToken.Page;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Builds Header from the lines starting at TopY. The first line with tokens gives one
        /// column per token, sorted by X. Each later line either ends the header, setting
        /// HeaderHeight, or is folded into it: its tokens extend the columns they overlap or become
        /// new columns. When column borders exist, by option or from an earlier run, the header is
        /// then rebuilt as one column per border interval.
        /// </summary>
        public void FindHeader()
        {
            Header = null;
            // Only tokens on the table's page are scanned.
            List<Token> pageTokens = TokenUtils.GetPageTokens(AllTokens, Page);
            int row = 0;
            // Scanning resumes after the index of the last collected token, so each token is
            // collected at most once and tokens listed before it are not looked at again.
            int tokenIndex = -1;
            

            // y moves down the page one unit at a time up to the page height; a break at a
            // header-ending line is the only early exit.
            for (float y = TopY; y < PageSizeY; y++)
            {
                List<Token> lineTokens = new List<Token>();
                float skipY = 0;
                for (int i = tokenIndex + 1; i < pageTokens.Count; i++)    // tokens are not sorted
                {
                    Token currentToken = pageTokens[i];
                    // A token joins the line when y falls strictly inside its vertical span, or
                    // when y plus half the height of the last collected token does. If a token at
                    // Y=100 with height 10 is collected at y=101, a token at Y=104 also joins,
                    // because 106 lies between 104 and 114.
                    if ((y > currentToken.Y && y < currentToken.Y + currentToken.Height)
                        || (y + skipY > currentToken.Y && y + skipY < currentToken.Y + currentToken.Height))
                    {
                        lineTokens.Add(currentToken);
                        tokenIndex = i;
                        // skipY lets a following token on the same visual line join when its top
                        // is up to half a token height lower than y.
                        skipY = currentToken.Height / 2;
                    }
                }

                // Reset per token in the merge loop; marks whether the token found an overlapping
                // column.
                bool exists = false;
                if (lineTokens.Count > 0)
                {
                    if (Header == null)
                    {
                        // First line: the column count is its token count, and Left and Width come
                        // from each token.
                        _ColumnCount = lineTokens.Count;
                        Header = new TableColumn[ColumnCount];
                        lineTokens.Sort(new TokenComparerX());
                        int columnIndex = 0;
                        foreach (Token t in lineTokens)
                        {
                            Header[columnIndex].Index = columnIndex;
                            Header[columnIndex].Name = t.Text;
                            Header[columnIndex].Left = t.X;
                            Header[columnIndex].Width = t.Width;
                            Header[columnIndex].Token = t;
                            columnIndex++;
                        }
                    }
                    else
                    {
                        bool addNewColumns = true; // check if all cells in row were matching header columns

                        foreach (Token t in lineTokens)
                        {
                            // Each token resets the flag, so the outcome is that of the last token
                            // in lineTokens: the header ends when a horizontal line separates it
                            // from any header token.
                            if (TableOptions.HeaderSeparatedByLine)
                            {
                                addNewColumns = false;
                                foreach (TableColumn c in Header)
                                {
                                    if (TokenUtils.SeparatedByHorizontalLine(t, c.Token, Lines))
                                    {
                                        addNewColumns = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Only the first token is tested, as both branches break: the line
                                // continues the header when that token lies less than 0.9 of the
                                // first header token's height below the lowest header token. With
                                // header tokens at Y=100 and height 10, a line at Y=108 joins (8 <
                                // 9) and one at Y=112 ends the header.
                                float yval = 0;
                                foreach (TableColumn c in Header)
                                {
                                    if (c.Token.Y > yval)
                                    {
                                        yval = c.Token.Y;
                                    }
                                }
                                if (t.Y - yval < Header[0].Token.Height * 0.9)
                                {
                                    addNewColumns = false;
                                    break;
                                }
                                else
                                {
                                    addNewColumns = true;
                                    break;
                                }
                            }
                        }
                        if (addNewColumns)
                        {
                            // Header height runs from TopY to this line's first token, but is
                            // never less than the first header token's height.
                            HeaderHeight = lineTokens[0].Y - TopY;
                            if (HeaderHeight < Header[0].Token.Height)
                            {
                                HeaderHeight = Header[0].Token.Height;
                            }
                            break;
                        }
                        else
                        {
                            // A token joins the first column whose span contains its left edge or
                            // starts within the token; the name gets a space and the text, the
                            // token is combined, and the column is widened to cover it.
                            foreach (Token t in lineTokens)
                            {
                                exists = false;
                                for (int i = 0; i < Header.Length; i++)
                                {
                                    TableColumn col = Header[i];
                                    if ((t.X >= col.Left && t.X <= col.Left + col.Width)
                                        || (col.Left >= t.X && col.Left <= t.X + t.Width))
                                    {
                                        Header[col.Index].Name += " " + t.Text;
                                        if (Header[col.Index].Token == null)
                                        {
                                            Header[col.Index].Token = t;
                                        }
                                        else
                                        {
                                            Header[col.Index].Token = TokenUtils.combine(Header[col.Index].Token, t, " ");
                                        }
                                        if (t.X < Header[col.Index].Left)
                                        {
                                            Header[col.Index].Left = t.X;
                                        }
                                        if (t.X + t.Width > Header[col.Index].Left + Header[col.Index].Width)
                                        {
                                            Header[col.Index].Width = t.X + t.Width - Header[col.Index].Left;
                                        }
                                        exists = true;
                                        break;
                                    }
                                }
                                if (!exists)
                                {
                                    // No overlap: a new column is appended, then the array is
                                    // re-sorted by X and every Index is renumbered to match the
                                    // new order.
                                    Array.Resize(ref Header, ColumnCount + 1);
                                    Header[ColumnCount].Name = t.Text;
                                    Header[ColumnCount].Left = t.X;
                                    Header[ColumnCount].Width = t.Width;
                                    Header[ColumnCount].Token = t;
                                    _ColumnCount++;
                                    Array.Sort(Header, new TableColumnComparerX());
                                    for (int i = 0; i < ColumnCount; i++)
                                    {
                                        Header[i].Index = i;
                                    }
                                }
                            }
                        }
                    }
                    row++;
                }
            }

            // HeaderHeight is not reset at the start, so a rerun that reaches the page bottom
            // keeps the value of an earlier run; only a 0 falls back to the first header token's
            // height.
            if (HeaderHeight == 0) HeaderHeight = Header[0].Token.Height;

            // Each pair of adjacent header tokens separated by a vertical line adds that line's
            // start value as a border; 0 and the page width close the range, and the result
            // replaces any given borders only if at least one line was found.
            if (TableOptions.ColumnsSeparatedByLines)
            {
                List<double> borders = new List<double>();
                borders.Add(0);
                for (int i = 0; i < Header.Length - 1; ++i)
                {
                    double start, end;
                    if (TokenUtils.SeparatedByLine(Header[i].Token, Header[i + 1].Token, Lines, out start, out end, false, true))
                    {
                        borders.Add(start);
                    }
                }
                if (borders.Count > 1)
                {
                    borders.Add(PageSizeX);
                    TableOptions.ColumnBorders = borders.ToArray();
                }
            }

            double[] columnBorders = TableOptions.ColumnBorders;

            // Rebuilds the header as one column per border interval, named Field plus its index.
            // Each old column goes to the interval its token overlaps most, and a second one in
            // the same interval is appended with no separator. With borders 0, 100, 200 a token at
            // X=90 with width 40 overlaps 10 and 30, so it lands in column 1. Intervals still
            // named Field got no header text, which BuildTableCells uses to find empty columns.
            if (columnBorders != null)
            {
                var newHeader = new TableColumn[columnBorders.Length - 1];
                for (int i = 0; i < newHeader.Length; ++i)
                {
                    newHeader[i].Left = (float)TableOptions.ColumnBorders[i];
                    newHeader[i].Width = (float)(TableOptions.ColumnBorders[i + 1] - TableOptions.ColumnBorders[i]);
                    newHeader[i].Name = "Field" + i;
                }
                for (int i = 0; i < Header.Length; ++i)
                {
                    double maxOverlap = 0;
                    int maxOverlapIndex = 0;
                    for (int j = 0; j < columnBorders.Length - 1; ++j)
                    {
                        // Overlap of the token's span with interval j, floored at 0; a column
                        // overlapping no interval falls to interval 0.
                        double overlap = Math.Max(0, Math.Min(columnBorders[j + 1], Header[i].Token.X + Header[i].Token.Width) - Math.Max(columnBorders[j], Header[i].Token.X));
                        if (overlap > maxOverlap)
                        {
                            maxOverlap = overlap;
                            maxOverlapIndex = j;
                        }
                    }
                    if (newHeader[maxOverlapIndex].Token == null)
                    {
                        newHeader[maxOverlapIndex].Name = Header[i].Name;
                        newHeader[maxOverlapIndex].Token = Header[i].Token;
                    }
                    else
                    {
                        newHeader[maxOverlapIndex].Name = newHeader[maxOverlapIndex].Name + Header[i].Name;
                        newHeader[maxOverlapIndex].Token = TokenUtils.combine(newHeader[maxOverlapIndex].Token, Header[i].Token, "");
                    }
                }
                Header = newHeader;
                _ColumnCount = Header.Length;
                // Renumbering keeps Index equal to array position after the sort by X.
                Array.Sort(Header, new TableColumnComparerX());
                for (int i = 0; i < ColumnCount; i++)
                {
                    Header[i].Index = i;
                }
            }
        }

        /// <summary>
        /// Reads the lines below the header as rows and assigns each token to a column, looping
        /// until the columns settle: on a border-less first pass it derives borders with
        /// adjustBorders, rebuilds the header and reads the rows again by border intervals; any
        /// Field column with no cells is then merged away and the pass repeats. It then resolves
        /// unmatched cells, records the page in PageInfo and, with MultiPage, continues on the next
        /// page. Returns without rows when Header is null or the page has no tokens.
        /// </summary>
        public void BuildTableCells()
        {
            List<double> rowBorders;
            int row;
            int tokenIndex;
            int lastHeaderIndex;
            while (true)
            {
                if (Header == null)
                    return;
                TableRows = new List<TableCell[]>();
                RowsCellCount = new List<int>();
                rowBorders = new List<double>();
                List<Token> pageTokens = TokenUtils.GetPageTokens(AllTokens, Page);
                if (pageTokens.Count == 0)
                    return;
                row = 0;
                float prevY = 0;
                // The running average starts at the header height; the gap test is skipped for the
                // first row because prevY is still 0.
                float averageRowHeight = HeaderHeight;
                tokenIndex = -1;
                lastHeaderIndex = -1;
                // lastHeaderIndex is the highest header token index. Tokens up to it are skipped below, so
                // header text never reads as data.
                foreach (TableColumn c in Header)
                {
                    if (c.Token != null && c.Token.Index > lastHeaderIndex)
                        lastHeaderIndex = c.Token.Index;
                }

                // Data starts just below the header.
                for (float y = TopY + HeaderHeight; y < PageSizeY; y++)
                {
                    List<Token> lineTokens = new List<Token>();
                    float skipY = 0;
                    for (int i = tokenIndex + 1; i < pageTokens.Count; i++)    // tokens are not sorted
                    {
                        Token currentToken = pageTokens[i];

                        if (lastHeaderIndex >= 0 && currentToken.Index <= lastHeaderIndex)
                            continue;


                        // With borders, tokens lying wholly left of the first or right of the last
                        // border are not part of the table.
                        if (TableOptions.ColumnBorders != null)
                        {
                            if (currentToken.X + currentToken.Width < TableOptions.ColumnBorders[0]
                                || currentToken.X > TableOptions.ColumnBorders[TableOptions.ColumnBorders.Length - 1])
                            {
                                continue;
                            }
                        }

                        if ((y > currentToken.Y && y < currentToken.Y + currentToken.Height)
                            || (y + skipY > currentToken.Y && y + skipY < currentToken.Y + currentToken.Height))
                        {
                            lineTokens.Add(currentToken);
                            tokenIndex = i;
                            skipY = currentToken.Height / 2;
                        }
                    }

                    if (lineTokens.Count > 0)
                    {
                        lineTokens.Sort(new TokenComparerX());
                        // The step is measured between the leftmost tokens' Y of this line and of
                        // the previous one, so it includes the previous row's own height. With
                        // previous Y=200, average 12 and limit 2.5, a line at Y=231 (step 31 > 30)
                        // ends the table.
                        float rowHeight = lineTokens[0].Y - prevY;
                        if (averageRowHeight > 0 && row > 0 && rowHeight > averageRowHeight * TableOptions.WhiteSpaceLimit)
                            break;

                        if (TableRows.Count <= row)
                        {
                            // Rows are added as needed, with a fixed 100 slots each.
                            TableRows.Add(new TableCell[100]);
                            RowsCellCount.Add(0);
                        }

                        RowsCellCount[row] = lineTokens.Count;
                        bool atLeastOneCell = false;

                        if (TableOptions.ColumnBorders == null)
                        {
                            // Position mode: the header is searched from the right, so a token
                            // overlapping two columns takes the rightmost; tokens overlapping none
                            // stay unmatched for the later pass.
                            for (int i = 0; i < lineTokens.Count; i++)
                            {
                                Token t = lineTokens[i];
                                TableRows[row][i] = new TableCell() { token = t, Matched = false };
                                for (int j = Header.Length - 1; j >= 0; j--)
                                {
                                    TableColumn col = Header[j];
                                    if ((t.X >= col.Left && t.X <= col.Left + col.Width)
                                        || (col.Left >= t.X && col.Left <= t.X + t.Width))
                                    {
                                        TableRows[row][i].HeaderCol = col.Index;
                                        TableRows[row][i].Matched = true;
                                        break;
                                    }
                                }
                            }
                            atLeastOneCell = true;
                        }
                        else
                        {
                            // Border mode: the slot is the interval with most overlap, and tokens
                            // of one line in the same interval are joined with combineInline.
                            double[] columnBorders = TableOptions.ColumnBorders;
                            for(int i=0; i < lineTokens.Count; i++)
                            {
                                Token t = lineTokens[i];
                                double maxOverlap = 0;
                                int maxOverlapIndex = 0;
                                for (int j = 0; j < columnBorders.Length - 1; ++j)
                                {
                                    double overlap = Math.Max(0, Math.Min(columnBorders[j + 1], t.X + t.Width) - Math.Max(columnBorders[j], t.X));
                                    if (overlap > maxOverlap)
                                    {
                                        maxOverlap = overlap;
                                        maxOverlapIndex = j;
                                    }
                                }
                                if(TableRows[row][maxOverlapIndex] == null)
                                    TableRows[row][maxOverlapIndex] = new TableCell() { Matched = true, HeaderCol = maxOverlapIndex  };
                                if (TableRows[row][maxOverlapIndex].token == null)
                                {
                                    TableRows[row][maxOverlapIndex].token = t;
                                }
                                else
                                {
                                    TableRows[row][maxOverlapIndex].token = TokenUtils.combineInline(TableRows[row][maxOverlapIndex].token, t);
                                }
                                atLeastOneCell = true;
                            }
                        }
                        if (atLeastOneCell)
                            row++;
                        // The running average row height is the distance from TopY to this line
                        // divided by the rows so far: with TopY=100 and the third row at Y=136 it
                        // is 12.
                        prevY = lineTokens[0].Y;
                        LastRowBottomY = prevY + lineTokens[0].Height;
                        averageRowHeight = (prevY - TopY) / row;
                        if (TableOptions.MaxRowHeight > 0 && averageRowHeight > TableOptions.MaxRowHeight)
                        {
                            averageRowHeight = (float)TableOptions.MaxRowHeight;
                        }
                        // From the second row on, the current row (row - 1) is compared with the
                        // previous one (row - 2); the first horizontal line found between a token
                        // and a previous-row token adds its end value as a row border, and the
                        // goto limits this to one border per line.
                        if (TableOptions.RowsSeparatedByLines && row > 1)
                        {
                            foreach (Token t in lineTokens)
                            {
                                for (int i = 0; i < TableRows[row - 2].Length; i++)
                                {
                                    if (TableRows[row - 2][i] != null)
                                    {
                                        double start, end;
                                        Token topToken = TableRows[row - 2][i].token;
                                        if (TokenUtils.SeparatedByLine(t, topToken, Lines, out start, out end, true, false))
                                        {
                                            rowBorders.Add(end);
                                            goto nextToken;
                                        }
                                    }
                                }
                            }
                        }
                        nextToken:;
                    }
                }
                // LastRowY bounds the tokens adjustBorders counts.
                LastRowY = prevY;
                if (TableOptions.Version1Compatible)
                {
                    break;
                }
                // The first border-less pass derives borders; more than two values means at least
                // one inner border, so the header is rebuilt over those intervals and the rows are
                // read again in border mode.
                if (TableOptions.ColumnBorders == null)
                {
                    TableOptions.ColumnBorders = adjustBorders();
                    if (TableOptions.ColumnBorders.Length > 2)
                    {
                        this.FindHeader();
                        continue;
                    }
                }
                // A Field column with no cell in any row is merged away: its right border moves to
                // its middle and its left border is removed, so each half joins a neighbour. With
                // borders 0, 100, 150, 300 and column 1 empty the result is 0, 125, 300.
                // removedCols shifts the indexes into the shrinking array.
                int removedCols = 0;
                for (int i = 0; i < Header.Length; i++)
                {
                    if (Header[i].Name.StartsWith("Field"))
                    {
                        //check if column has any matching cell
                        for (int j = 0; j < TableRows.Count; j++)
                        {
                            // In border mode the slot is the column, so every slot is looked at.
                            for (int k = 0; k < TableRows[j].Length; k++)
                            {
                                if (TableRows[j][k] != null)
                                {
                                    if (TableRows[j][k].HeaderCol == i)
                                        goto nextHeaderColumn;
                                }
                            }
                        }
                        //no matching cells in column, combine with neighbour column
                        TableOptions.ColumnBorders[i + 1 - removedCols] = (TableOptions.ColumnBorders[i + 1 - removedCols] + TableOptions.ColumnBorders[i - removedCols]) / 2;
                        var t = new List<double>(TableOptions.ColumnBorders);
                        t.RemoveAt(i - removedCols);
                        TableOptions.ColumnBorders = t.ToArray();
                        removedCols++;
                    }
                    nextHeaderColumn:;
                }
                // After a merge the header and rows are rebuilt; the loop ends on a pass that
                // removes nothing.
                if (removedCols > 0)
                {
                    this.FindHeader();
                    continue;
                }
                break;
            }

            // Position mode only. A token left of the first header token or right of the last
            // becomes a new column; existing indexes from its slot on shift up, and the cells are
            // rebuilt recursively, which also records the page and follows later pages, so this
            // call ends there. Other unmatched tokens take the column of their slot index,
            // clamped to the last column.
            if (TableOptions.IncludeUnmatchedCells && TableOptions.ColumnBorders == null)
            {
                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < RowsCellCount[i]; j++)
                    {
                        if (TableRows[i][j].Matched == false)
                        {
                            if (TableRows[i][j].token.X < Header[0].Token.X || TableRows[i][j].token.X > Header[Header.Length - 1].Token.X + Header[Header.Length - 1].Token.Width)
                            {
                                var newHeaderIndex = Header.Length;
                                Array.Resize(ref Header, newHeaderIndex + 1);
                                Header[newHeaderIndex] = new TableColumn { Index = j, Left = TableRows[i][j].token.X, Width = TableRows[i][j].token.Width, Token = new Token(), Name = "Field" + j };
                                for (int k = 0; k < newHeaderIndex; k++)
                                {
                                    if (Header[k].Index >= j)
                                        Header[k].Index++;
                                }
                                Array.Sort(Header, new TableColumnComparer());
                                BuildTableCells();
                                return;
                            }
                            else
                            {
                                if (j < Header.Length)
                                    TableRows[i][j].HeaderCol = j;
                                else
                                    TableRows[i][j].HeaderCol = Header.Length - 1;
                                TableRows[i][j].Matched = true;
                            }

                            
                        }
                    }
                }
            }
            RowBorders = rowBorders.ToArray();

            // Replacing TableOptions.ColumnBorders below does not alter the array already stored
            // in this record.
            var pageInfo = new PdfTablePageInfo
            {
                ColumnBorders = TableOptions.ColumnBorders,
                RowBorders = RowBorders,
                BottomY = this.LastRowBottomY,
                HeaderHeight = this.HeaderHeight,
                TopY = this.TopY
            };
            PageInfo.Add(Page, pageInfo);
            

            if (TableOptions.MultiPage)
            {
                if (!TableOptions.Version1Compatible)
                {
                    TableOptions.ColumnBorders = null;
                }
                int maxIndex = lastHeaderIndex + 1;

                for (int i = 0; row > 0 && i < TableRows[row - 1].Length; i++)
                {
                    if (TableRows[row - 1][i] != null)
                    {
                        if (TableRows[row - 1][i].token != null && TableRows[row - 1][i].token.Index > maxIndex)
                            maxIndex = TableRows[row - 1][i].token.Index;
                    }
                }

                // New anchor built from HeaderAnchor, with StartingPage set to the next page and
                // RefAnchor cleared; only that page's tokens are searched.
                PdfAnchor anchor = new PdfAnchor(HeaderAnchor);
                anchor.StartingPage = Page + 1;
                anchor.RefAnchor = null;


                Token anchorToken;
                if (anchor.FindAnchor(TokenUtils.GetPageTokens(AllTokens, Page+1), out anchorToken))
                {
                    // The next-page table gets parser, page and TopY from this one, options copied
                    // field by field, and ColumnBorders from the caller's original borders rather
                    // than ones derived here, so it derives its own. SetAnchor then moves it to
                    // the anchor found on the next page.
                    PdfTable t = new PdfTable(this);
                    t.UserProvidedColumnBorders = UserProvidedColumnBorders;
                    t.TableOptions.ColumnsSeparatedByLines = TableOptions.ColumnsSeparatedByLines;
                    t.TableOptions.HeaderSeparatedByLine = this.TableOptions.HeaderSeparatedByLine;
                    t.TableOptions.IncludeUnmatchedCells = TableOptions.IncludeUnmatchedCells;
                    t.TableOptions.MultiPage = TableOptions.MultiPage;
                    t.TableOptions.TableCellType = TableOptions.TableCellType;
                    t.TableOptions.WhiteSpaceLimit = TableOptions.WhiteSpaceLimit;
                    t.TableOptions.Version1Compatible = TableOptions.Version1Compatible;
                    t.TableOptions.MaxRowHeight = TableOptions.MaxRowHeight;
                    t.TableOptions.ColumnBorders = UserProvidedColumnBorders;
                    t.TableOptions.RowsSeparatedByLines = TableOptions.RowsSeparatedByLines;

                    t.HeaderAnchor = anchor;
                    t.SetAnchor(TokenUtils.GetPageTokens(AllTokens, Page + 1), anchor);
                    t.FindHeader();
                    // This call can continue to later pages in turn, so t's rows and PageInfo can
                    // cover several pages.
                    t.BuildTableCells();

                    // Next-page rows are kept only when both headers have the same column count
                    // and each column matches in Index and in name ignoring spaces and case, so
                    // Unit Price matches UNITPRICE; otherwise the following pages are dropped.
                    if (Header.Length == t.Header.Length)
                    {
                        bool equal = true;
                        for (int i = 0; i < Header.Length; i++)
                        {
                            if (Header[i].Name.Replace(" ", "").ToLower() != t.Header[i].Name.Replace(" ", "").ToLower()
                                || Header[i].Index != t.Header[i].Index)
                            {
                                equal = false;
                                break;
                            }
                        }
                        if (equal)
                        {
                            // Appended rows keep their tokens' own pages, which FindTable uses to
                            // switch row borders.
                            if (t.TableRows.Count > 0)
                                TableRows.AddRange(t.TableRows);
                            foreach (int key in t.PageInfo.Keys)
                            {
                                PageInfo.Add(key, t.PageInfo[key]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives column borders from how many tokens cover each x unit of the page. Counting
        /// starts at the lowest header token index and stops at the first token below LastRowY or
        /// on a page other than the anchor's, so it relies on the order of AllTokens. Plateaus
        /// lower than both neighbours become border candidates at their midpoints, shallow dips are
        /// merged away, and the result holds the left edge of the text, the kept borders and its
        /// right edge. Rows with text at x 10–50 and 80–120 give borders 9, 65, 120.
        /// </summary>
        private double[] adjustBorders()
        {
            int[] xCounts = new int[(int)PageSizeX];
            int headerRight = Header[0].Token.Index;
            foreach (TableColumn c in Header)
            {
                if (c.Token.Index < headerRight)
                    headerRight = c.Token.Index;
            }
            for (int i = 0; i < AllTokens.Count; i++)
            {
                Token t = AllTokens[i];
                if (t.Index < headerRight)
                    continue;
                if (t.Y > LastRowY || t.Page != HeaderAnchor.DataToken.Page)
                    break;

                // Each token adds 1 to every unit from its rounded left edge up to, not including,
                // its rounded right edge, clipped to the page width.
                int iStart = (int)Math.Round(t.X);
                int iEnd = (int)Math.Round(t.X + t.Width);
                for (int j = Math.Max(0, iStart); j < iEnd && j < xCounts.Length; j += 1)
                {
                    xCounts[j] = xCounts[j] + 1;
                }
            }
            // maxAreas and zeroLines hold each valley's midpoint and count, and maxVals holds each
            // peak's count; slot 0 of each is a placeholder, with 1000 standing for an outer peak.
            List<double> maxAreas = new List<double>();
            List<double> zeroLines = new List<double>();
            List<double> zeros = new List<double>();
            List<double> maxVals = new List<double>();
            zeros.Add(-1);
            maxVals.Add(1000);
            maxAreas.Add(0);
            zeroLines.Add(0);

            // prevVal is the current plateau's count and prev2Val the one before, so a change of
            // value closes the plateau that began at currStart.
            int prevVal = 0;
            int prev2Val = 0;
            int currStart = 0;
            int first = 0;
            int last = 0;
            int maxCount = 0;
            for (int i = 0; i < (int)PageSizeX; i += 1)
            {
                int val = xCounts[i];
                if (val != prevVal)
                {
                    // The closed plateau is lower than both neighbours: a valley, recorded at its
                    // midpoint with integer division.
                    if (prev2Val > prevVal && val > prevVal)
                    {
                        maxAreas.Add((currStart + i) / 2);
                        zeroLines.Add(prevVal);
                    }
                    // Higher than both neighbours: a peak. Peaks and valleys alternate, so valley
                    // i lies between peaks maxVals[i] and maxVals[i + 1].
                    if (prev2Val < prevVal && val < prevVal)
                    {
                        zeros.Add((currStart + i) / 2);
                        maxVals.Add(prevVal);
                    }
                    prev2Val = prevVal;
                    prevVal = val;
                    currStart = i;
                }
                if (val > 0)
                {
                    if (first == 0)
                    {
                        first = i;
                    }
                    last = i;
                }
                if (val > maxCount)
                {
                    maxCount = val;
                }
            }
            // The first slot becomes one unit left of the first covered unit and a final slot one
            // unit right of the last, both with count 0 so the merge never drops them.
            maxAreas[0] = first - 1;
            maxAreas.Add(last + 1);
            zeroLines.Add(0);

            // Closing outer peak of 1000 on the right.
            zeros.Add(1010);
            maxVals.Add(1000);

            bool somethingChanged = true;
            while (somethingChanged)
            {
                somethingChanged = false;
                for (int i = 1; i < zeroLines.Count; i++)
                {
                    if (zeroLines[i] > 0)
                    {
                        // A dip is dropped when it lies within 20 percent of either neighbouring
                        // peak. Peaks of 10 and 8 with a dip of 7 give 0.125 against 8, so that
                        // dip goes. Dips of level 0, which are gaps with no text, are always kept.
                        // The two peaks then merge into the higher one, and the dip that moves
                        // into slot i is tested next.
                        if ((maxVals[i] - zeroLines[i]) / maxVals[i] < 0.2
                            || (maxVals[i + 1] - zeroLines[i]) / maxVals[i + 1] < 0.2)
                        {
                            maxAreas.RemoveAt(i);
                            zeroLines.RemoveAt(i);
                            maxVals[i] = Math.Max(maxVals[i], maxVals[i + 1]);
                            maxVals.RemoveAt(i + 1);
                            // i-- retests the same slot after the lists shrink; the outer loop
                            // repeats until a full pass merges nothing.
                            i--;
                            somethingChanged = true;
                        }
                    }
                }
            }
            // Both outer edges are included, so n+1 values describe n columns.
            return maxAreas.ToArray();
        }

        /// <summary>
        /// Gives the IEEE 754 bit pattern of a float as a 32-character binary string, sign bit
        /// first; 1.0f gives 00111111100000000000000000000000.
        /// </summary>
        public static string ToBinaryString(float value)
        {
            return Convert.ToString(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), 2).PadLeft(32, '0');
        }

        /// <summary>
        /// Inverse of ToBinaryString: parses 32 binary digits into an int and reinterprets its
        /// bytes as a float.
        /// </summary>
        public static float FromBinaryString(string binaryString)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToInt32(binaryString, 2)), 0);
        }

        /// <summary>
        /// Builds the cells, then packs TableRows into a grid of rows by header columns. Without
        /// row borders every line is one grid row; with them, lines are merged into one grid row
        /// until a token's vertical centre passes the next border, and cells meeting in one column
        /// are joined with a space. A token on a new page starts a new grid row and switches to
        /// that page's borders from PageInfo.
        /// </summary>
        public Token[,] FindTable()
        {
            BuildTableCells();

            Token[,] dataTokens = new Token[TableRows.Count, Header.Length];
            int r = 0;
            int rowBorderIndex = 0;
            float y = 0;
            int page = -1;
            for (int i = 0; i < TableRows.Count; ++i)
            {
                // Slots are checked left to right; the first one whose centre passes the next
                // border starts a new grid row, and a page change also does.
                if (RowBorders != null && RowBorders.Length > 0)
                {
                    for (int j = 0; j < Header.Length; ++j)
                    {
                        if (TableRows[i][j] != null)
                        {
                            if (TableRows[i][j].token.Page != page)
                            {
                                RowBorders = PageInfo[TableRows[i][j].token.Page].RowBorders;
                                if (page >= 0)
                                    r++;
                                rowBorderIndex = 0;
                                page = TableRows[i][j].token.Page;
                            }
                            y = TableRows[i][j].token.Y + TableRows[i][j].token.Height / 2;
                            // With a border at 250, a token at Y=245 with height 10 has its centre
                            // at 250 and stays in the row; at Y=246 its centre 251 starts a new
                            // row.
                            if (rowBorderIndex < RowBorders.Length && y > RowBorders[rowBorderIndex])
                            {
                                rowBorderIndex++;
                                r++;
                                break;
                            }
                        }
                    }
                }
                // Position mode fills slots past the header's length too, so all slots are read.
                for (int j = 0; j < TableRows[i].Length; ++j)
                {
                    if (RowBorders == null || RowBorders.Length == 0)
                    {
                        if (TableRows[i][j] != null)
                            dataTokens[r, TableRows[i][j].HeaderCol] = TableRows[i][j].token.Copy();
                    }
                    else
                    {
                        if (TableRows[i][j] != null)
                        {
                            if (dataTokens[r, TableRows[i][j].HeaderCol] == null)
                            {
                                dataTokens[r, TableRows[i][j].HeaderCol] = TableRows[i][j].token.Copy();
                            }
                            else
                            {
                                dataTokens[r, TableRows[i][j].HeaderCol] = TokenUtils.combine(dataTokens[r, TableRows[i][j].HeaderCol], TableRows[i][j].token.Copy(), " ");
                            }
                        }
                    }
                }

                if (RowBorders == null || RowBorders.Length == 0)
                {
                    //start new row
                    r++;
                    rowBorderIndex++;
                }
            }
            // Without row borders r is already the row count.
            _RowCount = Math.Min(r + 1, TableRows.Count);
            // When lines were merged, the unused trailing rows are cut off.
            if (r < dataTokens.GetLength(0))
                return ResizeArray(dataTokens, r + 1, Header.Length);
            else
                return dataTokens;
        }

        /// <summary>
        /// Copies the overlapping top-left block of original into a new array of the given size;
        /// cells outside it keep their default value.
        /// </summary>
        private T[,] ResizeArray<T>(T[,] original, int rows, int cols)
        {
            var newArray = new T[rows, cols];
            int minRows = Math.Min(rows, original.GetLength(0));
            int minCols = Math.Min(cols, original.GetLength(1));
            for (int i = 0; i < minRows; i++)
                for (int j = 0; j < minCols; j++)
                    newArray[i, j] = original[i, j];
            return newArray;
        }

        /// <summary>
        /// SetAnchor(Token) must have set Page and TopY first. Parser is stored before anything
        /// else because all token and line reads go through it; FindHeader then runs before
        /// FindTable, whose BuildTableCells does nothing without a header. The grid is kept in Data
        /// and returned.
        /// </summary>
        public Token[,] BuildTable(PdfParser parser)
        {
            Parser = parser;
            if (TableOptions.ColumnBorders != null)
                UserProvidedColumnBorders = TableOptions.ColumnBorders.Copy();
            FindHeader();
            Data = FindTable();
            return Data;
        }
    }
}
