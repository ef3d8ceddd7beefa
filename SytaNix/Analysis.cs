/*
 * Detects repeating header or footer bands across the pages of a parsed PDF. GetRows groups a
 * page's tokens into text rows by sweeping down the page one unit at a time. FindHeaderFooter
 * compares the outermost five rows of each page with the same rows on pages up to 20 away, scoring
 * agreement in text and layout and boosting rows set apart by a gap or a horizontal line. Rows
 * whose summed score clears a threshold are merged into one full-width rectangle per page. All
 * work reads the shared Parser, which must be assigned before any call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace SytaNix
{
    class Analysis
    {
        /// <summary>
        /// One visual row of text; Tokens stays null until GetRows fills it with the row's tokens
        /// sorted by TokenComparerX.
        /// </summary>
        public class TextLine
        {
            public List<Token> Tokens;

            public TextLine()
            {
            }
        }

        /// <summary>
        /// Source of tokens, page sizes, page count and drawn lines; page numbers passed in are
        /// 1-based while the PageSizes arrays are indexed from 0.
        /// </summary>
        public PdfParser Parser;

        /// <summary>
        /// Builds a page's rows in increasing Y order by testing every integer y from 0 up to the
        /// page height against each token's vertical span; rows with no tokens are dropped.
        /// </summary>
        public List<TextLine> GetRows(int page)
        {
            List<TextLine> res = new List<TextLine>();

            List<Token> pageTokens = TokenUtils.GetPageTokens(Parser.AllTokens, page);
            // Index of the last token placed in a row; scanning resumes after it, so a placed
            // token never lands in a second row, and tokens before that index are not examined
            // again.
            int lastFoundAt = -1;
            for (float y = 0; y < Parser.PageSizesY[page - 1]; y++)
            {
                List<Token> rowTokens = new List<Token>();

                // After the first match, tokens whose span holds y plus half the matched token's
                // height also join, which gathers slightly offset tokens onto the same row.
                float factor = 0;
                for (int i = lastFoundAt + 1; i < pageTokens.Count; i++)
                {
                    Token t = pageTokens[i];
                    // The bounds are strict: a token with Y=10.5 and Height=8 contains y=11
                    // through 18, so it is first caught at y=11.
                    if (y > t.Y && y < t.Y + t.Height || y + factor > t.Y && y + factor < t.Y + t.Height)
                    {
                        rowTokens.Add(t);
                        lastFoundAt = i;
                        factor = t.Height / 2;
                    }
                }

                if (rowTokens.Count > 0)
                {
                    TextLine tl = new TextLine();
                    rowTokens.Sort(new TokenComparerX());
                    tl.Tokens = rowTokens;
                    res.Add(tl);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns, for each page where repeated rows are found, a full-width rectangle covering
        /// them; header selects the first rows of a page, otherwise the last rows.
        /// </summary>
        public Dictionary<int, Rectangle> FindHeaderFooter(bool header)
        {
            // Weights for the five outermost row positions, so the row at the very edge counts
            // most.
            double[] factors = new double[] { 1, 0.75, 0.5, 0.5, 0.5 };
            int similarityRange = 20;

            int max = Parser.GetPageCount();
            double[,] similarities = new double[max, 5];
            Dictionary<int, List<TextLine>> pagesToRows = new Dictionary<int, List<TextLine>>();
            for (int pageNo = 1; pageNo <= max; pageNo++)
            {
                List<TextLine> rows = GetRows(pageNo);
                pagesToRows.Add(pageNo, rows);
            }

            double maximumSimilarity = 0;

            for (int pageNo = 1; pageNo <= max; pageNo++)
            {
                for (int x = 0; x < 5; x++)
                {
                    double similaritySum = 0;
                    // The window includes pageNo itself, so a row always scores against its own
                    // copy.
                    for (int pageNo2 = Math.Max(1, pageNo - similarityRange); pageNo2 <= Math.Min(pageNo + similarityRange, max); pageNo2++)
                    {
                        List<TextLine> tls1 = pagesToRows[pageNo];
                        List<TextLine> tls2 = pagesToRows[pageNo2];
                        if (tls1.Count > x && tls2.Count > x)
                        {
                            // Row x counted from the top for headers, or from the bottom for
                            // footers.
                            int index1 = header ? x : tls1.Count - x - 1;
                            int index2 = header ? x : tls2.Count - x - 1;

                            double similarity = getTextSimilarity(tls1[index1], tls2[index2], false);
                            // Text below 0.75 agreement or a differing token count scores nothing;
                            // otherwise layout agreement adds up to 0.5, giving at most 1.5 before
                            // boosts.
                            if (similarity < 0.75)
                            {
                                similarity = 0;
                            }
                            else if (tls1[index1].Tokens.Count != tls2[index2].Tokens.Count)
                            {
                                similarity = 0;
                            }
                            else
                            {
                                similarity += 0.5 * getGeometricalSimilarity(tls1[index1], tls2[index2]);
                            }

                            // Only a row with a neighbour further into the page adds to the sum,
                            // since the boosts need that neighbour.
                            if (tls1.Count > x + 1)
                            {
                                // Because rows run in increasing Y, this is the adjacent row
                                // toward the page body for either case.
                                int oneRowUp = header ? x + 1 : tls1.Count - x - 2;

                                bool moreThan2RowsApart = false;
                                bool separatedByLine = false;

                                if (Math.Abs(tls1[index1].Tokens[0].Y - tls1[oneRowUp].Tokens[0].Y) > tls1[index1].Tokens[0].Height * 2)
                                {
                                    moreThan2RowsApart = true;
                                }

                                if (TokenUtils.SeparatedByHorizontalLine(tls1[index1].Tokens[0], tls1[oneRowUp].Tokens[0], Parser.Lines))
                                {
                                    separatedByLine = true;
                                }

                                // A gap of more than twice the row height plus a separating line
                                // doubles the score, a gap alone multiplies it by 1.25, a line
                                // alone by 1.5.
                                if (moreThan2RowsApart && separatedByLine)
                                {
                                    similarity *= 2;
                                }
                                else if (moreThan2RowsApart)
                                {
                                    similarity *= 1.25;
                                }
                                else if (separatedByLine)
                                {
                                    similarity *= 1.5;
                                }

                                similaritySum += factors[x] * similarity;
                            }
                        }
                    }
                    similarities[pageNo - 1, x] = similaritySum;
                    if (similaritySum > maximumSimilarity)
                    {
                        maximumSimilarity = similaritySum;
                    }
                }
            }

            // Threshold is half the window size, raised to a quarter of the best sum: with 10
            // pages it starts at 5, and a best sum of 30 lifts it to 7.5.
            double threshold = Math.Min(max, similarityRange) / 2d;
            if (threshold < 0.25 * maximumSimilarity)
            {
                threshold = 0.25 * maximumSimilarity;
            }
            Dictionary<int, Rectangle> res = new Dictionary<int, Rectangle>();

            for (int pageNo = 1; pageNo <= max; pageNo++)
            {
                double minY = Parser.PageSizesY[pageNo - 1];
                double maxY = 0;

                bool found = false;

                // Qualifying rows need not be adjacent; the band spans from the highest to the
                // lowest of them, including any rows in between.
                for (int x = 0; x < 5; x++)
                {
                    if (similarities[pageNo - 1, x] > threshold)
                    {
                        found = true;
                        List<TextLine> tls = pagesToRows[pageNo];
                        int index = header ? x : tls.Count - x - 1;

                        TextLine tl = tls[index];
                        float minYInTl = tl.Tokens[0].Y;
                        float maxYInTl = tl.Tokens[0].Y + tl.Tokens[0].Height;

                        for (int i = 1; i < tl.Tokens.Count; i++)
                        {
                            if (tl.Tokens[i].Y < minYInTl)
                            {
                                minYInTl = tl.Tokens[i].Y;
                            }
                            if (tl.Tokens[i].Y + tl.Tokens[i].Height > maxYInTl)
                            {
                                maxYInTl = tl.Tokens[i].Y + tl.Tokens[i].Height;
                            }
                        }
                        if (minY > minYInTl)
                        {
                            minY = minYInTl;
                        }
                        if (maxY < maxYInTl)
                        {
                            maxY = maxYInTl;
                        }
                    }
                }

                if (found)
                {
                    // Y is floored and the bottom ceiled, so minY 12.3 and maxY 30.7 give y=12 and
                    // height 19.
                    Rectangle rect = new Rectangle(0, (int)Math.Floor(minY), (int)Parser.PageSizesX[pageNo - 1], (int)Math.Ceiling(maxY) - (int)Math.Floor(minY));
                    res.Add(pageNo, rect);
                }
            }

            return res;
        }


        /// <summary>
        /// True only when the last two characters are ASCII digits; strings under two characters
        /// give false.
        /// </summary>
        private bool endsOnDoubleDigit(string s)
        {
            if (s.Length < 2)
            {
                return false;
            }
            char c1 = s[s.Length - 1];
            char c2 = s[s.Length - 2];
            if (c1 >= '0' && c1 <= '9' && c2 >= '0' && c2 <= '9')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fraction of token pairs, matched by index, whose X and width differ by under 5 and
        /// height by under 1; four pairs with three matches give 0.75.
        /// </summary>
        private double getGeometricalSimilarity(TextLine tl1, TextLine tl2)
        {
            if (tl1.Tokens.Count != tl2.Tokens.Count)
            {
                return 0;
            }

            int matches = 0;
            for (int i = 0; i < tl1.Tokens.Count; i++)
            {
                Token t1 = tl1.Tokens[i];
                Token t2 = tl2.Tokens[i];
                if (Math.Abs(t1.X - t2.X) < 5)
                {
                    // A token ending in two digits is excused from the width test, so a page
                    // number such as 9 against 12 can still match.
                    if (Math.Abs(t1.Width - t2.Width) < 5 || endsOnDoubleDigit(t1.Text) || endsOnDoubleDigit(t2.Text))
                    {
                        if (Math.Abs(t1.Height - t2.Height) < 1)
                        {
                            matches++;
                        }
                    }
                }
            }

            return 1.0 * matches / tl1.Tokens.Count;
        }

        /// <summary>
        /// Concatenates each row's token texts and scores agreement from 0 to 1, treating all
        /// digits as interchangeable.
        /// </summary>
        private double getTextSimilarity(TextLine tl1, TextLine tl2, bool useLevenshtein)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Token t1 in tl1.Tokens)
            {
                sb.Append(t1.Text);
            }

            StringBuilder sb2 = new StringBuilder();
            foreach (Token t2 in tl2.Tokens)
            {
                sb2.Append(t2.Text);
            }

            if (!useLevenshtein)
            {
                // Compares character by character up to the shorter length, so Page 12 and Page 34
                // score 7 of 7, or 1.
                int matches = 0;
                for (int i = 0; i < Math.Min(sb.Length, sb2.Length); i++)
                {
                    char c = sb[i];
                    char c2 = sb2[i];
                    if ((c >= '0' && c <= '9') && (c2 >= '0' && c2 <= '9'))
                    {
                        matches++;
                    }
                    else if (c.Equals(c2))
                    {
                        matches++;
                    }
                }
                return 1.0 * matches / Math.Min(sb.Length, sb2.Length);
            }
            else
            {
                // Every digit becomes the same character before the edit distance is taken, which
                // is then normalised by the longer length.
                sb.Replace('0', '@').Replace('1', '@').Replace('2', '@').Replace('3', '@').Replace('4', '@').Replace('5', '@').Replace('6', '@').Replace('7', '@').Replace('8', '@').Replace('9', '@');
                sb2.Replace('0', '@').Replace('1', '@').Replace('2', '@').Replace('3', '@').Replace('4', '@').Replace('5', '@').Replace('6', '@').Replace('7', '@').Replace('8', '@').Replace('9', '@');
                long diff = LevenshteinDistance(sb.ToString(), sb2.ToString());

                int longest = Math.Max(sb.Length, sb2.Length);

                return 1.0 * (longest - diff) / longest;
            }
        }

        /// <summary>
        /// Builds the full edit-distance table column by column and returns the bottom-right cell.
        /// </summary>
        private long LevenshteinDistance(string S1, string S2)
        {
            long N1 = S1.Length;
            long N2 = S2.Length;
            // M[i, j] is the distance between the first i characters of S1 and the first j of S2.
            long[,] M = new long[N1 + 1, N2 + 1];
            for (int i = 0; i <= N1; i++)
            {
                M[i, 0] = i;
            }
            for (int i = 0; i <= N2; i++)
            {
                M[0, i] = i;
            }

            long cost, S12, S21, S11;

            for (int j = 1; j <= N2; j++)
            {
                for (int i = 1; i <= N1; i++)
                {
                    cost = Math.Abs(S1.Substring(i - 1, 1).CompareTo(S2.Substring(j - 1, 1)));
                    // Three candidates: delete from S1, insert into S1, or substitute at the cost
                    // above; the smallest wins, and ties favour S12.
                    S12 = M[i - 1, j] + 1;
                    S21 = M[i, j - 1] + 1;
                    S11 = M[i - 1, j - 1] + cost;
                    if (S12 <= S21)
                    {
                        if (S12 <= S11)
                            M[i, j] = S12;
                        else
                            M[i, j] = S11;
                    }
                    else
                    {
                        if (S21 <= S11)
                            M[i, j] = S21;
                        else
                            M[i, j] = S11;
                    }
                }
            }

            return M[N1, N2];
        }
    }
}
