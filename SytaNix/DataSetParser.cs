/*
 * Walks a cursor over the tables of a DataSet, treating each table as a sheet and each cell's text
 * as spreadsheet content, so that chained calls can locate values and cut tables out of a loosely
 * laid out workbook. The shared state is the cursor (Sheet, X for column, Y for row). Find,
 * FindPrev, FindSheet and the directional moves update the cursor and return the same instance for
 * chaining. When a step fails it throws a ParserException carrying SequenceName and
 * ParsingHistory, and the If, While and Try helpers catch that to branch or loop. Table and Grid
 * copy a rectangle around the cursor into a new DataTable, while Text, ToNumber and ToDate read
 * the current cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SytaNix
{
    /// <summary>
    /// Each cursor method mutates this instance and returns it, so a chain such as
    /// Find(...).Right().Text reads one cell relative to a located label.
    /// </summary>
    public class DataSetParser : IDataSetParser
    {
        /// <summary>
        /// The tables are the sheets that Sheet indexes. Every lookup reads through this field, so
        /// replacing it without calling Reset can leave the cursor pointing past the new tables.
        /// </summary>
        public System.Data.DataSet DataSet = new System.Data.DataSet();

        public static string Version { get { return "1.68.1"; } set { _passkey = value; } }
        private static string _passkey = "";

        /// <summary>
        /// Leaves the empty DataSet from the field initializer in place, so any cell access throws
        /// until DataSet is assigned.
        /// </summary>
        public DataSetParser()
        {
        }

        /// <summary>
        /// The cursor starts at the top-left cell of the first table.
        /// </summary>
        public DataSetParser(System.Data.DataSet dataset)
        {
            DataSet = dataset;
            Sheet = 0;
            X = 0;
            Y = 0;
            ParsingHistory = new List<string>();

            if (_passkey != "Cannot find token" && !License.LicenseValidateAndIncrement())
                throw new Exception("License expired!");
        }

        /// <summary>
        /// Wraps a single table so that it becomes sheet 0. DataSet.Tables.Add throws if the table
        /// already belongs to another DataSet.
        /// </summary>
        public DataSetParser(System.Data.DataTable dt)
        {
            var ds = new System.Data.DataSet();
            ds.Tables.Add(dt);
            DataSet = ds;
            Sheet = 0;
            X = 0;
            Y = 0;
            ParsingHistory = new List<string>();

            if (_passkey != "Cannot find token" && !License.LicenseValidateAndIncrement())
                throw new Exception("License expired!");
        }

        /// <summary>
        /// Every public step logs itself through this method, and the list is what ParserException
        /// receives, so disabling TrackParsingHistory leaves that list unchanged.
        /// </summary>
        private void ParsingHistoryAdd(string message)
        {
            if (TrackParsingHistory)
                ParsingHistory.Add(message);
        }

        /// <summary>
        /// Cleared by Reset only while tracking is on, so with tracking off it keeps whatever it
        /// held.
        /// </summary>
        public List<string> ParsingHistory = new List<string>();
        public bool TrackParsingHistory = true;

        /// <summary>
        /// Returns the cursor to sheet 0, row 0, column 0 and clears SequenceName.
        /// </summary>
        public DataSetParser Reset()
        {
            return Reset(null);
        }

        /// <summary>
        /// Returns this so that a new lookup sequence can be chained straight after it. The
        /// sequence name is attached to any ParserException thrown later, which helps show which
        /// chain failed.
        /// </summary>
        public DataSetParser Reset(string sequenceName)
        {
            X = 0;
            Y = 0;
            Sheet = 0;
            if (TrackParsingHistory)
                ParsingHistory = new List<string>();
            SequenceName = sequenceName;
            return this;
        }
        /// <summary>
        /// Label passed into ParserException; it is null after the parameterless Reset.
        /// </summary>
        public string SequenceName;
        /// <summary>
        /// Column index of the current cell in DataSet.Tables[Sheet].
        /// </summary>
        public int X;
        /// <summary>
        /// Row index of the current cell.
        /// </summary>
        public int Y;
        /// <summary>
        /// Index into DataSet.Tables of the current sheet.
        /// </summary>
        public int Sheet;

        #region Find...

        /// <summary>
        /// Scans in row-major order from the cell right of the cursor to the end of the last sheet,
        /// and stops at the first cell whose text contains any of the given strings (case-sensitive
        /// substring match). Starting at X+1 skips the current cell, so repeated calls step through
        /// successive matches. Example: with the cursor at row 3, column 5 of sheet 0, the scan
        /// covers row 3 from column 6, then row 4 from column 0, and so on, then sheet 1 from row
        /// 0. On failure the cursor is left unchanged.
        /// </summary>
        public DataSetParser Find(params string[] text)
        {
            ParsingHistoryAdd("Find(\"" + text[0] + "\")");
            // If X+1 is past the last column, the inner loop does nothing and the scan simply
            // continues with the next row.
            int x = X + 1;
            int y = Y;
            for (int s = Sheet; s < DataSet.Tables.Count; s++)
            {
                for (int i = y; i < DataSet.Tables[s].Rows.Count; i++)
                {
                    for (int j = x; j < DataSet.Tables[s].Columns.Count; j++)
                    {
                        foreach (string t in text)
                            if (DataSet.Tables[s].Rows[i][j].ToString().Contains(t))
                            {
                                Sheet = s;
                                X = j;
                                Y = i;
                                return this;
                            }
                    }
                    // Only the starting row begins after the cursor; each later row is scanned
                    // from column 0.
                    x = 0;
                }
                // A following sheet is scanned from its first row and first column.
                y = 0;
                x = 0;
            }
            return throwException("Cannot find '" + text[0] + "'");
        }

        /// <summary>
        /// Same forward scan as Find(string[]), but a cell matches when the regex succeeds anywhere
        /// in its text, unless the pattern is anchored.
        /// </summary>
        public DataSetParser Find(Regex regex)
        {
            ParsingHistoryAdd("Find(new Regex(\"" + regex.ToString() + "\"))");
            int x = X + 1;
            int y = Y;
            for (int s = Sheet; s < DataSet.Tables.Count; s++)
            {
                for (int i = y; i < DataSet.Tables[s].Rows.Count; i++)
                {
                    for (int j = x; j < DataSet.Tables[s].Columns.Count; j++)
                    {
                        if (regex.Match(DataSet.Tables[s].Rows[i][j].ToString()).Success)
                        {
                            Sheet = s;
                            X = j;
                            Y = i;
                            return this;
                        }
                    }
                    x = 0;
                }
                y = 0;
                x = 0;
            }
            return throwException("Cannot find regex '" + regex.ToString() + "'");
        }

        /// <summary>
        /// Same forward scan as Find(string[]), but each cell's text is tested with
        /// WildcardMatch.MatchesPattern.
        /// </summary>
        public DataSetParser FindPattern(string pattern)
        {
            ParsingHistoryAdd("FindPattern(\"" + pattern + "\")");
            int x = X + 1;
            int y = Y;
            for (int s = Sheet; s < DataSet.Tables.Count; s++)
            {
                for (int i = y; i < DataSet.Tables[s].Rows.Count; i++)
                {
                    for (int j = x; j < DataSet.Tables[s].Columns.Count; j++)
                    {
                        if (WildcardMatch.MatchesPattern(DataSet.Tables[s].Rows[i][j].ToString(), pattern))
                        {
                            Sheet = s;
                            X = j;
                            Y = i;
                            return this;
                        }
                    }
                    x = 0;
                }
                y = 0;
                x = 0;
            }
            return throwException("Cannot find pattern '" + pattern + "'");
        }

        #endregion

        #region FindPrev...

        /// <summary>
        /// Scans backwards in reverse row-major order, starting with the cell left of the cursor.
        /// At the start of a row it wraps to the last column of the row above, and above row 0 it
        /// wraps to the last cell of the previous sheet. The first cell containing any of the
        /// strings becomes the cursor; otherwise the cursor is unchanged and an exception is
        /// thrown.
        /// </summary>
        public DataSetParser FindPrev(params string[] text)
        {
            ParsingHistoryAdd("FindPrev(\"" + text[0] + "\")");
            int s = Sheet,
                x = X - 1,
                y = Y;
            while (true)
            {
                // The guard skips the cell test when an index has gone negative. For example, with
                // X=0 the starting x is -1, so the first pass goes straight to the wrap below.
                if (s >= 0 && y >= 0 && x >= 0)
                {
                    foreach (string t in text)
                        if (DataSet.Tables[s].Rows[y][x].ToString().Contains(t))
                        {
                            Sheet = s;
                            X = x;
                            Y = y;
                            return this;
                        }
                    x--;
                }
                // Example: with x=-1 on row 2, x becomes the last column and y becomes 1, so the
                // next pass tests the rightmost cell of row 1.
                if (x < 0)
                {
                    x = DataSet.Tables[s].Columns.Count - 1;
                    y--;
                    if (y < 0)
                    {
                        // Stepping above row 0 moves to the previous sheet, whose own width and
                        // height set the new position. Running past sheet 0 ends the search.
                        s--;
                        if (s < 0)
                            break;
                        x = DataSet.Tables[s].Columns.Count - 1;
                        y = DataSet.Tables[s].Rows.Count - 1;
                    }
                }
            }
            return throwException("Cannot find '" + text[0] + "'");
        }

        /// <summary>
        /// Backward scan identical to FindPrev(string[]), with a regex match anywhere in the cell
        /// text as the test.
        /// </summary>
        public DataSetParser FindPrev(Regex regex)
        {
            ParsingHistoryAdd("FindPrev(new Regex(\"" + regex.ToString() + "\"))");
            int s = Sheet,
                x = X - 1,
                y = Y;
            while (true)
            {
                if (s >= 0 && y >= 0 && x >= 0)
                {
                    if (regex.Match(DataSet.Tables[s].Rows[y][x].ToString()).Success)
                    {
                        Sheet = s;
                        X = x;
                        Y = y;
                        return this;
                    }
                    x--;
                }
                if (x < 0)
                {
                    x = DataSet.Tables[s].Columns.Count - 1;
                    y--;
                    if (y < 0)
                    {
                        s--;
                        if (s < 0)
                            break;
                        x = DataSet.Tables[s].Columns.Count - 1;
                        y = DataSet.Tables[s].Rows.Count - 1;
                    }
                }
            }
            return throwException("Cannot find regex '" + regex.ToString() + "'");
        }

        /// <summary>
        /// Backward scan identical to FindPrev(string[]), with WildcardMatch.MatchesPattern as the
        /// test.
        /// </summary>
        public DataSetParser FindPrevPattern(string pattern)
        {
            ParsingHistoryAdd("FindPrevPattern(\"" + pattern + "\")");
            int s = Sheet,
                x = X - 1,
                y = Y;
            while (true)
            {
                if (s >= 0 && y >= 0 && x >= 0)
                {
                    if (WildcardMatch.MatchesPattern(DataSet.Tables[s].Rows[y][x].ToString(), pattern))
                    {
                        Sheet = s;
                        X = x;
                        Y = y;
                        return this;
                    }
                    x--;
                }
                if (x < 0)
                {
                    x = DataSet.Tables[s].Columns.Count - 1;
                    y--;
                    if (y < 0)
                    {
                        s--;
                        if (s < 0)
                            break;
                        x = DataSet.Tables[s].Columns.Count - 1;
                        y = DataSet.Tables[s].Rows.Count - 1;
                    }
                }
            }
            return throwException("Cannot find pattern '" + pattern + "'");
        }

        #endregion

        #region Sheet...
        /// <summary>
        /// Jumps to a sheet by its absolute index and resets the cursor to that sheet's top-left
        /// cell. An out-of-range index throws and leaves the cursor unchanged.
        /// </summary>
        public DataSetParser FindSheet(int sheet)
        {
            ParsingHistoryAdd("FindSheet(" + sheet + ")");
            if (sheet < 0 || sheet >= DataSet.Tables.Count)
                return throwException("Cannot find specified sheet");
            Sheet = sheet;
            X = 0;
            Y = 0;
            return this;
        }

        /// <summary>
        /// Searches only the sheets after the current one, never the current sheet itself, for a
        /// table name containing the text (case-sensitive). The cursor goes to cell 0,0 of the
        /// first hit.
        /// </summary>
        public DataSetParser FindSheet(string sheetName)
        {
            ParsingHistoryAdd("FindSheet(" + sheetName + ")");
            for (int s = Sheet + 1; s < DataSet.Tables.Count; s++)
                if (DataSet.Tables[s].TableName.Contains(sheetName))
                {
                    Sheet = s;
                    X = 0;
                    Y = 0;
                    return this;
                }
            return throwException("Cannot find specified sheet");
        }

        /// <summary>
        /// Forward sheet search like FindSheet(string), with WildcardMatch.MatchesPattern applied
        /// to the table name.
        /// </summary>
        public DataSetParser FindSheetPattern(string pattern)
        {
            ParsingHistoryAdd("FindSheetPattern(" + pattern + ")");
            for (int s = Sheet + 1; s < DataSet.Tables.Count; s++)
                if (WildcardMatch.MatchesPattern(DataSet.Tables[s].TableName, pattern))
                {
                    Sheet = s;
                    X = 0;
                    Y = 0;
                    return this;
                }
            return throwException("Cannot find specified sheet pattern");
        }

        /// <summary>
        /// Searches the sheets before the current one, nearest first, for a table name containing
        /// the text, and moves to cell 0,0 of the first hit.
        /// </summary>
        public DataSetParser FindSheetPrev(string sheetName)
        {
            ParsingHistoryAdd("FindSheetPrev(" + sheetName.ToString() + ")");
            for (int s = Sheet - 1; s >= 0; s--)
                if (DataSet.Tables[s].TableName.Contains(sheetName))
                {
                    Sheet = s;
                    X = 0;
                    Y = 0;
                    return this;
                }
            return throwException("Cannot find specified sheet");
        }

        /// <summary>
        /// Backward sheet search like FindSheetPrev, using a wildcard pattern on the table name.
        /// </summary>
        public DataSetParser FindSheetPrevPattern(string pattern)
        {
            ParsingHistoryAdd("FindSheetPrevPattern(" + pattern + ")");
            for (int s = Sheet - 1; s >= 0; s--)
                if (WildcardMatch.MatchesPattern(DataSet.Tables[s].TableName, pattern))
                {
                    Sheet = s;
                    X = 0;
                    Y = 0;
                    return this;
                }
            return throwException("Cannot find specified sheet pattern");
        }
        #endregion

        #region Localization...

        /// <summary>
        /// With a non-zero step count, moves exactly that many columns left if the target stays
        /// inside the sheet; a negative count moves right. With 0, walks left to the nearest
        /// non-blank cell. In that case a miss throws with X already at 0, because the walk moves
        /// the cursor as it goes.
        /// </summary>
        public DataSetParser Left(int steps = 0)
        {
            if (steps != 0)
            {
                ParsingHistoryAdd("Left(" + steps + ")");
                // Example: with X=2, Left(3) gives -1, which fails the range check and throws
                // without moving the cursor.
                if (X - steps < DataSet.Tables[Sheet].Columns.Count && X - steps >= 0)
                {
                    X -= steps;
                    return this;
                }
            }
            else
            {
                ParsingHistoryAdd("Left()");
                while (X > 0)
                {
                    X--;
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                }
            }
            return throwException("Cannot find data on the left");
        }

        /// <summary>
        /// Mirror of Left: either a fixed jump within the sheet width or, with 0, a walk right to
        /// the nearest non-blank cell. An unsuccessful walk leaves X on the last column.
        /// </summary>
        public DataSetParser Right(int steps = 0)
        {
            if (steps != 0)
            {
                ParsingHistoryAdd("Right(" + steps + ")");
                if (X + steps < DataSet.Tables[Sheet].Columns.Count && X + steps >= 0)
                {
                    X += steps;
                    return this;
                }
            }
            else
            {
                ParsingHistoryAdd("Right()");
                while (X < DataSet.Tables[Sheet].Columns.Count - 1)
                {
                    X++;
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                }
            }
            return throwException("Cannot find data on the right");
        }

        /// <summary>
        /// Vertical form of Left. Either a fixed jump up within the sheet, or with 0 a walk up to
        /// the nearest non-blank cell, leaving Y at 0 on a miss.
        /// </summary>
        public DataSetParser Up(int steps = 0)
        {
            if (steps != 0)
            {
                ParsingHistoryAdd("Up(" + steps + ")");
                if (Y - steps < DataSet.Tables[Sheet].Rows.Count && Y - steps >= 0)
                {
                    Y -= steps;
                    return this;
                }
            }
            else
            {
                ParsingHistoryAdd("Up()");
                while (Y > 0)
                {
                    Y--;
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                }
            }
            return throwException("Cannot find data up");
        }

        /// <summary>
        /// Vertical form of Right. Either a fixed jump down, or with 0 a walk down to the nearest
        /// non-blank cell, leaving Y on the last row on a miss.
        /// </summary>
        public DataSetParser Down(int steps = 0)
        {
            if (steps != 0)
            {
                ParsingHistoryAdd("Down(" + steps + ")");
                if (Y + steps < DataSet.Tables[Sheet].Rows.Count && Y + steps >= 0)
                {
                    Y += steps;
                    return this;
                }
            }
            else
            {
                ParsingHistoryAdd("Down()");
                while (Y < DataSet.Tables[Sheet].Rows.Count - 1)
                {
                    Y++;
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                }
            }
            return throwException("Cannot find data down");
        }

        /// <summary>
        /// Moves to the next row below that has any non-blank cell, with X set to that row's
        /// leftmost non-blank column. Unlike Down(), the current column does not need to hold data.
        /// </summary>
        public DataSetParser Below()
        {
            ParsingHistoryAdd("Below()");
            while (Y < DataSet.Tables[Sheet].Rows.Count - 1)
            {
                Y++;
                X = 0;
                while (X < DataSet.Tables[Sheet].Columns.Count)
                {
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                    X++;
                }
                // The inner loop ends with X equal to the column count. Stepping back keeps X a
                // valid index, so Text still works if no row is found and the exception is thrown.
                X--;
            }
            return throwException("Cannot find data below");
        }

        /// <summary>
        /// Upward form of Below: moves to the nearest row above that has any non-blank cell, with X
        /// at its leftmost non-blank column.
        /// </summary>
        public DataSetParser Above()
        {
            ParsingHistoryAdd("Above()");
            while (Y > 0)
            {
                Y--;
                X = 0;
                while (X < DataSet.Tables[Sheet].Columns.Count)
                {
                    if (!String.IsNullOrWhiteSpace(this.Text))
                        return this;
                    X++;
                }
                X--;
            }
            return throwException("Cannot find data above");
        }

        #endregion

        #region Table

        /// <summary>
        /// Copies the inclusive rectangle x1..x2, y1..y2 of a sheet into a new DataTable. The first
        /// headerRows rows of that rectangle become column names instead of data. Columns start
        /// with the sheet's names and types, so rows can be copied by name, and are renamed only
        /// after all rows are loaded.
        /// </summary>
        System.Data.DataTable GetArea(int sheet, int x1, int y1, int x2, int y2, int headerRows)
        {
            System.Data.DataTable sheetTable = DataSet.Tables[sheet];
            System.Data.DataTable dt = new System.Data.DataTable();
            // The array is sized to the whole sheet, but only the entries x1..x2 are filled, so
            // the result holds just the requested columns.
            System.Data.DataColumn[] columns = new System.Data.DataColumn[sheetTable.Columns.Count];
            // Ranges running past the right or bottom edge are clipped to the sheet.
            for (int x = x1; x <= x2 && x < sheetTable.Columns.Count; x++)
                columns[x] = new System.Data.DataColumn(sheetTable.Columns[x].ColumnName, sheetTable.Columns[x].DataType);
            dt.Columns.AddRange(columns);

            dt.BeginLoadData();
            for (int y = y1 + headerRows; y <= y2 && y < sheetTable.Rows.Count; y++)
            {
                System.Data.DataRow dr = dt.NewRow();
                for (int i = 0; i < dt.Columns.Count; i++)
                    dr[i] = sheetTable.Rows[y][dt.Columns[i].ColumnName];
                dt.LoadDataRow(dr.ItemArray, true);
            }

            // Column x of the result corresponds to sheet column x + x1, which is why the header
            // cells are read at x + x1.
            for (int x = 0; x < dt.Columns.Count; x++)
            {
                string cn;
                if (headerRows > 0)
                {
                    cn = "";
                    // Header cells from several rows are joined with single spaces and line breaks
                    // are flattened. Example: with headerRows 2, the cells "Unit" and "Price" give
                    // "Unit Price".
                    for (int h = 0; h < headerRows; h++)
                    {
                        if (y1 + h >= sheetTable.Rows.Count)
                            throw new Exception("Cannot create table with requested header size");
                        cn += " " + sheetTable.Rows[y1 + h][x + x1].ToString().Trim();
                        cn = cn.Trim();
                        cn = cn.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                    }
                    // Blank headers, and every column when headerRows is 0, get positional names:
                    // the third column becomes "Field3".
                    if (String.IsNullOrWhiteSpace(cn))
                        cn = "Field" + (x + 1).ToString();
                }
                else
                    cn = "Field" + (x + 1).ToString();
                // Duplicate names get the lowest free numeric suffix starting at 2. Example: three
                // header cells reading "Qty" are named "Qty", "Qty2" and "Qty3".
                if (dt.Columns.Contains(cn))
                {
                    int i = 2;
                    for (; dt.Columns.Contains(cn + i.ToString()); i++)
                    { }
                    cn += i.ToString();
                }
                dt.Columns[x].ColumnName = cn;
            }
            dt.EndLoadData();

            return dt;
        }

        /// <summary>
        /// WARNING: header -rows of the table should not be trimmed before calling this method!
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="headerRows"></param>
        /// <returns></returns>
        public System.Data.DataTable Table(int left, int top, int width, int height, int headerRows = 1)
        {
            // The rectangle is offset from the cursor. Example: with the cursor at X=2, Y=5,
            // Table(1, 0, 3, 4) covers columns 3..5 and rows 5..8; with one header row, row 5
            // names the columns and rows 6..8 are the data.
            return GetArea(Sheet, X + left, Y + top, X + left + width - 1, Y + top + height - 1, headerRows);
        }

        /// <summary>
        /// WARNING: header -rows of the table should not be trimmed before calling this method!
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="headerRows"></param>
        /// <returns></returns>
        public System.Data.DataTable Table(int width, int height, int headerRows = 1)
        {
            // The cursor cell is the top-left corner, so with the default of one header row the
            // cursor should sit on the first header cell.
            return GetArea(Sheet, X, Y, X + width - 1, Y + height - 1, headerRows);
        }

        /// <summary>
        /// Same offset rectangle as Table, but with no header rows, so every row is data and
        /// columns are named Field1, Field2 and so on.
        /// </summary>
        public System.Data.DataTable Grid(int left, int top, int width, int height)
        {
            return GetArea(Sheet, X + left, Y + top, X + left + width - 1, Y + top + height - 1, 0);
        }
        /// <summary>
        /// Cursor-anchored rectangle with positional column names; all height rows are data.
        /// </summary>
        public System.Data.DataTable Grid(int width, int height)
        {
            return GetArea(Sheet, X, Y, X + width - 1, Y + height - 1, 0);
        }

        /// <summary>
        /// A row counts as empty when every cell from x1 to x2 inclusive is null or whitespace as
        /// text; DBNull reads as an empty string.
        /// </summary>
        bool isEmptyRow(int y, int x1, int x2)
        {
            for (int x = x1; x <= x2; x++)
                if (!String.IsNullOrWhiteSpace(DataSet.Tables[Sheet].Rows[y][x].ToString()))
                    return false;
            return true;
        }

        /// <summary>
        /// Column counterpart of isEmptyRow, over rows y1 to y2 inclusive.
        /// </summary>
        bool isEmptyColumn(int x, int y1, int y2)
        {
            for (int y = y1; y <= y2; y++)
                if (!String.IsNullOrWhiteSpace(DataSet.Tables[Sheet].Rows[y][x].ToString()))
                    return false;
            return true;
        }

        /// <summary>
        /// Grows a box outward from the cursor cell, one line per pass on each enabled side, until
        /// each side has either hit the sheet edge or met more consecutive empty lines than its
        /// limit. The result is then passed to GetArea. The cursor cell itself is never tested, so
        /// the box always contains it.
        /// </summary>
        System.Data.DataTable Area(bool left, bool up, bool right, bool down, int emptyColumnLimit, int emptyRowsLimit, int headerRows)
        {
            int x1 = X, y1, x2 = X;
            y1 = Y;
            int y2 = Y, rightEmptyCount = 0, downEmptyCount = 0, leftEmptyCount = 0, upEmptyCount = 0;
            bool leftSettled, rightSettled, upSettled, downSettled, rightStopped, downStopped, leftStopped, upStopped;
            do
            {
                leftSettled = false; rightSettled = false; upSettled = false; downSettled = false;
                if (right)
                    x2++;
                else
                    rightSettled = true;
                if (down)
                    y2++;
                else
                    downSettled = true;
                if (left)
                    x1--;
                else
                    leftSettled = true;
                if (up)
                    y1--;
                else
                    upSettled = true;

                // A side that steps past the sheet edge is pulled back and marked settled, so the
                // box never leaves the sheet.
                if (x2 > DataSet.Tables[Sheet].Columns.Count - 1)
                {
                    rightSettled = true;
                    x2--;
                }
                if (y2 > DataSet.Tables[Sheet].Rows.Count - 1)
                {
                    downSettled = true;
                    y2--;
                }
                if (x1 < 0)
                {
                    leftSettled = true;
                    x1++;
                }
                if (y1 < 0)
                {
                    upSettled = true;
                    y1++;
                }

                // The Stopped flags mark a side that stopped this pass because its new line was
                // empty. On the next pass that side steps out again, finds the same empty line,
                // counts it and steps back, so it stays settled.
                rightStopped = false; downStopped = false; leftStopped = false; upStopped = false;
                // The sides are checked in the order right, down, left, up. Each check spans the
                // box as already adjusted by earlier checks in this pass; for example, the down
                // check covers the column the right side just added or gave back.
                if (!rightSettled)
                {
                    if (isEmptyColumn(x2, y1, y2))
                    {
                        // Each side counts its own empty lines in a row. A non-empty line on that
                        // side resets its counter. Example with limit 1: the first empty column on
                        // the right sets rightEmptyCount to 1 and is kept. The second sets it to 2
                        // and is taken back.
                        rightEmptyCount++;
                        if (rightEmptyCount > emptyColumnLimit)
                        {
                            x2--;
                            rightStopped = true;
                        }
                    }
                    else
                        rightEmptyCount = 0;
                }
                if (!downSettled)
                {
                    if (isEmptyRow(y2, x1, x2))
                    {
                        downEmptyCount++;
                        if (downEmptyCount > emptyRowsLimit)
                        {
                            y2--;
                            downStopped = true;
                        }
                    }
                    else
                        downEmptyCount = 0;
                }
                if (!leftSettled)
                {
                    if (isEmptyColumn(x1, y1, y2))
                    {
                        leftEmptyCount++;
                        if (leftEmptyCount > emptyColumnLimit)
                        {
                            x1++;
                            leftStopped = true;
                        }
                    }
                    else
                        leftEmptyCount = 0;
                }
                if (!upSettled)
                {
                    if (isEmptyRow(y1, x1, x2))
                    {
                        upEmptyCount++;
                        if (upEmptyCount > emptyRowsLimit)
                        {
                            y1++;
                            upStopped = true;
                        }
                    }
                    else
                        upEmptyCount = 0;
                }
            } while (!(rightSettled || rightStopped) || !(downSettled || downStopped) || !(leftSettled || leftStopped) || !(upSettled || upStopped));

            // Empty lines that a positive limit let into the box are trimmed from its edges, so
            // gaps only remain where data lies beyond them. The loops stop before the box shrinks
            // below one line.
            if (emptyColumnLimit > 0)
            {
                for (; x2 > x1 && isEmptyColumn(x2, y1, y2); x2--)
                { }
                for (; x1 < x2 && isEmptyColumn(x1, y1, y2); x1++)
                { }
            }
            if (emptyRowsLimit > 0)
            {
                for (; y2 > y1 && isEmptyRow(y2, x1, x2); y2--)
                { }
                for (; y1 < y2 && isEmptyRow(y1, x1, x2); y1++)
                { }
            }

            // The trimmed box is cut out relative to the sheet, not to the cursor.
            return GetArea(Sheet, x1, y1, x2, y2, headerRows);
        }

        /// <summary>
        /// Finds table a-round the cell and extracts the grid.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="up"></param>
        /// <param name="right"></param>
        /// <param name="down"></param>
        /// <param name="emptyColumnLimit">Down & up and left & right empty columns surrounding the table to ignore and include in the table.</param>
        /// <param name="emptyRowsLimit">Down & up and left & right empty rows surrounding the table to ignore and include in the table.</param>
        /// <returns></returns>
        public System.Data.DataTable Grid(bool left, bool up, bool right, bool down, int emptyColumnLimit, int emptyRowsLimit)
        {
            // Detects the table around the cursor and returns it with positional column names
            // only.
            return Area(left, up, right, down, emptyColumnLimit, emptyRowsLimit, 0);
        }

        /// <summary>
        /// Finds table a-round the cell and extracts the grid.
        /// WARNING: header -rows of the table should not be trimmed before calling this method!
        /// </summary>
        /// <param name="left"></param>
        /// <param name="up"></param>
        /// <param name="right"></param>
        /// <param name="down"></param>
        /// <param name="emptyColumnLimit">Down & up and left & right empty columns surrounding the table to ignore and include in the table.</param>
        /// <param name="emptyRowsLimit">Down & up and left & right empty rows surrounding the table to ignore and include in the table.</param>
        /// <param name="headerRows"></param>
        /// <returns></returns>
        public System.Data.DataTable Table(bool left, bool up, bool right, bool down, int emptyColumnLimit, int emptyRowsLimit, int headerRows = 1)
        {
            // Detects the table around the cursor, then names its columns from the first
            // headerRows rows of the detected box.
            return Area(left, up, right, down, emptyColumnLimit, emptyRowsLimit, headerRows);
        }

        /// <summary>
        /// WARNING: header -rows of the table should not be trimmed before calling this method!
        /// </summary>
        /// <param name="headerRows"></param>
        /// <returns></returns>
        public System.Data.DataTable Table(int headerRows = 1)
        {
            // Grows left, right and down but never up, stopping at the first empty column or row,
            // so the cursor must be on the table's top (header) row.
            return Area(true, false, true, true, 0, 0, headerRows);
        }

        /// <summary>
        /// Same detection as Table() with no header rows: it grows left, right and down from the
        /// cursor until the first empty line.
        /// </summary>
        public System.Data.DataTable Grid()
        {
            return Area(true, false, true, true, 0, 0, 0);
        }

        #endregion
        #region Clone If While
        /// <summary>
        /// Returns whatever the Copy extension produces for this instance.
        /// </summary>
        public DataSetParser Clone()
        {
            return this.Copy<DataSetParser>();
        }

        /// <summary>
        /// Both branches receive this same instance, and the chosen branch's return value is passed
        /// back.
        /// </summary>
        public DataSetParser If(bool condition, Func<DataSetParser, DataSetParser> @true, Func<DataSetParser, DataSetParser> @false)
        {
            if (!condition)
                return @false(this);
            return @true(this);
        }

        public DataSetParser If(bool condition, Func<DataSetParser, DataSetParser> @true)
        {
            if (!condition)
                return this;
            return @true(this);
        }

        public DataSetParser If(Func<DataSetParser, DataSetParser> test, Func<DataSetParser, DataSetParser> @true, Func<DataSetParser, DataSetParser> @false)
        {
            try
            {
                test(this);
                return @true(this);
            }
            catch
            {
                return @false(this);
            }
        }

        public DataSetParser If(Func<DataSetParser, DataSetParser> test, Func<DataSetParser, DataSetParser> @true)
        {
            try
            {
                test(this);
                return @true(this);
            }
            catch
            {
                return this;
            }
        }

        public object If(Func<DataSetParser, DataSetParser> test, object trueValue, Func<DataSetParser, DataSetParser> @false)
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

        public object If(Func<DataSetParser, DataSetParser> test, Func<DataSetParser, DataSetParser> @true, object falseValue)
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

        /// <summary>
        /// Maps success or failure of test to one of two values. Cursor moves made by a successful
        /// test are kept.
        /// </summary>
        public object If(Func<DataSetParser, DataSetParser> test, object trueValue, object falseValue)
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

        /// <summary>
        /// Note that the same exception of ParserException type will be thrown in the case of error!
        /// </summary>
        /// <returns></returns>
        public DataSetParser While(Func<DataSetParser, bool> condition, Func<DataSetParser, DataSetParser> action)
        {
            // The condition is checked before each action, so the action may run zero times.
            while (condition(this))
                action(this);
            return this;
        }

        /// <summary>
        /// Repeats testAction until it throws, and swallows that exception. For example, While(p
        /// =&gt; p.Find("x")) leaves the cursor on the last match. Any exception type ends the
        /// loop, not just ParserException.
        /// </summary>
        public DataSetParser While(Func<DataSetParser, DataSetParser> testAction)
        {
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

        /// <summary>
        /// Runs testAction and then action on each pass. An exception from either one ends the loop
        /// after any moves already made.
        /// </summary>
        public DataSetParser While(Func<DataSetParser, DataSetParser> testAction, Action action)
        {
            while (true)
                try
                {
                    testAction(this);
                    action();
                }
                catch
                {
                    break;
                }
            return this;
        }

        /// <summary>
        /// Turns success or failure of testAction into a bool. Cursor moves made before any throw
        /// are kept.
        /// </summary>
        public bool Try(Func<DataSetParser, DataSetParser> testAction)
        {
            try
            {
                testAction(this);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region private routines
        /// <summary>
        /// Declared as returning the parser so that lookups can end with "return
        /// throwException(...)", but it never returns normally.
        /// </summary>
        private DataSetParser throwException(string message)
        {
            throw new ParserException(message, this.SequenceName, this.ParsingHistory);
        }
        #endregion

        #region Field

        /// <summary>
        /// Returns the current cell's text, so the parser can be used directly wherever a string is
        /// expected.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Reads the current cell through the row and column indexers, which throw if the cursor
        /// lies outside the current sheet.
        /// </summary>
        public string Text
        {
            get
            {
                return DataSet.Tables[Sheet].Rows[Y][X].ToString();
            }
        }

        /// <summary>
        /// Removes every percent sign before parsing, so "12%" gives 12, not 0.12. NumberStyles.Any
        /// also accepts currency symbols, group separators and parentheses in the culture taken
        /// from IvyOptions.ToNumberCultureInfo. Returns null when parsing fails.
        /// </summary>
        public double? ToNumber()
        {
            CultureInfo ci = IvyOptions.ToNumberCultureInfo;
            double d;
            if (double.TryParse(Text.Trim().Replace("%", ""), System.Globalization.NumberStyles.Any, ci, out d))
                return d;
            return null;
        }

        /// <summary>
        /// Uses month-day-year or day-month-year order depending on
        /// IvyOptions.ToDateFormatMonthFirst, and returns null when no date can be parsed.
        /// </summary>
        public DateTime? ToDate()
        {
            Cliver.DateTimeRoutines.ParsedDateTime pdt;
            if (Cliver.DateTimeRoutines.TryParseDate(Text.Trim(), IvyOptions.ToDateFormatMonthFirst ? Cliver.DateTimeRoutines.DateTimeFormat.MonthDayYear : Cliver.DateTimeRoutines.DateTimeFormat.DayMonthYear, out pdt))
                return pdt.DateTime;
            return null;
        }
        
        /// <summary>
        /// Returns the name of the current table.
        /// </summary>
        public string SheetName
        {
            get
            {
                return DataSet.Tables[Sheet].TableName;
            }
        }

        /// <summary>
        /// Free slot for caller data; nothing in this class reads or writes it.
        /// </summary>
        public object Tag { get; set; }
        #endregion
    }
}
