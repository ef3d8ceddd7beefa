/*
 * Geometry and merging helpers for tokens that carry a page, a box (X, Y, Width, Height) and
 * style. Box tests decide which tokens belong together, and the combine methods build the merged
 * token that the per-page list passes use as they fold overlapping tokens together. SplitToken
 * works the other way, breaking a token at long runs of given characters. Further helpers test
 * whether a ruling line crosses the path between two token centres, mark texts that occur once in
 * every file, and classify text as a number, a date or a string.
 */
using System;

namespace SytaNix
{
	using System.Collections;
	using System.Collections.Generic;

	internal class TokenUtils
	{
		private static float dist(float x1, float y1, float x2, float y2)
		{
			return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}

		private static float dist(TPoint p1, TPoint p2)
		{
			return (float)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}

		private static float dist(TPoint p1, float x, float y)
		{
			return (float)Math.Sqrt((p1.X - x) * (p1.X - x) + (p1.Y - y) * (p1.Y - y));
		}

		/// <summary>
		/// The token's box grows by tolerance on every side: a token at X 10 with width 20 and
		/// tolerance 1 accepts x from 9 to 31.
		/// </summary>
		public static bool inside(Token t, float x, float y, float tolerance = 1.0f)
		{
			if (x + tolerance >= t.X && (y + tolerance >= t.Y && (x - tolerance <= t.X + t.Width && y - tolerance <= t.Y + t.Height)))
				return true;
			return false;
		}

		/// <summary>
		/// Same tolerant test, against a box given by its top-left and bottom-right corners.
		/// </summary>
		public static bool inside(double x1, double y1, double x2, double y2, double x, double y, double tolerance = 1.0f)
		{
			if (x + tolerance >= x1 && (y + tolerance >= y1 && (x - tolerance <= x2 && y - tolerance <= y2)))
				return true;
			return false;
		}

		public static bool inside(Token t, TPoint p, float tolerance = 1.0f)
		{
			return inside(t, p.X, p.Y, tolerance);
		}

		/// <summary>
		/// Two tokens overlap only when they are on the same page and their Y values differ by less
		/// than a third of t1's height (a height of 12 allows a difference below 4). They must then
		/// also meet one more test: a corner of t2, or the top-left corner of t1, falls inside the
		/// other's tolerant box.
		/// </summary>
		public static bool overlap(Token t1, Token t2, float tolerance = 1.0f)   // t2 in t1
		{
			if (t1.Page == t2.Page && Math.Abs(t1.Y - t2.Y) < t1.Height / 3)
			{
				if (TokenUtils.inside(t1, t2.X, t2.Y, tolerance) ||
					TokenUtils.inside(t1, t2.X + t2.Width, t2.Y, tolerance) ||
					TokenUtils.inside(t1, t2.X, t2.Y + t2.Height, tolerance) ||
					TokenUtils.inside(t1, t2.X + t2.Width, t2.Y + t2.Height, tolerance) ||
					//t1 in t2
					TokenUtils.inside(t2, t1.X, t1.Y, tolerance))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the shared area divided by the smaller token's area, or 0 across pages or when
		/// nothing is shared. Example: 10x10 at (0,0) and 4x10 at (8,0) share 2x10 = 20 of the
		/// smaller 40, giving 0.5.
		/// </summary>
		public static double overlapRatio(Token t1, Token t2)
		{
			if (t1.Page != t2.Page)
				return 0;

			double t1y1 = Math.Max(t1.Y, t2.Y);
			double t1y2 = Math.Min(t1.Y + t1.Height, t2.Y + t2.Height);
			if (t1y1 > t1y2)
				return 0;

			double t1x1 = Math.Max(t1.X, t2.X);
			double t1x2 = Math.Min(t1.X + t1.Width, t2.X + t2.Width);
			if (t1x1 > t1x2)
				return 0;

			double overlapInSquarePixels = (t1x2 - t1x1) * (t1y2 - t1y1);
			if (overlapInSquarePixels == 0)
				return 0;

			double areaT1 = t1.Width * t1.Height;
			double areaT2 = t2.Width * t2.Height;

			double smallerArea = Math.Min(areaT1, areaT2);
			return overlapInSquarePixels / smallerArea;
		}

		public static double overlapArea(Token t1, Token t2)
		{
			if (t1.Page != t2.Page)
				return 0;

			double x1 = t1.X;
			double x2 = t2.X;
			double x3 = t1.X + t1.Width;
			double x4 = t2.X + t2.Width;
			double y1 = t1.Y;
			double y2 = t2.Y;
			double y3 = t1.Y + t1.Height;
			double y4 = t2.Y + t2.Height;

			return Math.Max(0, Math.Min(x3, x4) - Math.Max(x1, x2)) * Math.Max(0, Math.Min(y3, y4) - Math.Max(y1, y2));
		}

		public static Token combineInline(Token t1, Token t2)
		{
			return combineInline(t1, t2, "");
		}

		/// <summary>
		/// The text is ordered by right edge, t1 first when it ends further left, with character
		/// between the parts. The box is the union of both, style, font, page and colour come from
		/// t1, and Index is the smaller of the two.
		/// </summary>
		public static Token combineInline(Token t1, Token t2, string character)
		{
			Token t3 = new Token();
			if (t1.X + t1.Width < t2.X + t2.Width)
			{
				t3.Text = t1.Text + character + t2.Text;
			}
			else
			{
				t3.Text = t2.Text + character + t1.Text;
			}
			t3.X = Math.Min(t1.X, t2.X);
			t3.Width = Math.Max(t1.X + t1.Width, t2.X + t2.Width) - t3.X;
			if (t1.Y < t2.Y)
				t3.Y = t1.Y;
			else
				t3.Y = t2.Y;
			t3.Height = Math.Max(t1.Y + t1.Height, t2.Y + t2.Height) - t3.Y;
			t3.Bold = t1.Bold;
			t3.Font = t1.Font;
			t3.Italic = t1.Italic;
			t3.Page = t1.Page;
			t3.DataType = analyzeDataType(t3.Text);
			t3.Index = Math.Min(t1.Index, t2.Index);
			t3.Color = t1.Color;
			return t3;
		}

		public static Token combine(Token t1, Token t2, string character)
		{
			Token t3 = new Token();
			// Text follows reading order, top first and then left; X and Width span both.
			if (t1.Y < t2.Y || (t1.Y == t2.Y && t1.X < t2.X))
			{
				t3.Text = t1.Text + character + t2.Text;
			}
			else
			{
				t3.Text = t2.Text + character + t1.Text;
			}
			t3.X = Math.Min(t1.X, t2.X);
			t3.Width = Math.Max(t1.X + t1.Width, t2.X + t2.Width) - t3.X;
			if (t1.Y < t2.Y)
				t3.Y = t1.Y;
			else
				t3.Y = t2.Y;
			// Unlike combineInline, the height here is the taller token's height, not the span
			// from the upper top to the lower bottom.
			t3.Height = Math.Max(t1.Height, t2.Height);
			t3.Bold = t1.Bold;
			t3.Font = t1.Font;
			t3.Italic = t1.Italic;
			t3.Page = t1.Page;
			t3.DataType = analyzeDataType(t3.Text);
			t3.Index = Math.Min(t1.Index, t2.Index);
			t3.Color = t1.Color;
			return t3;
		}

		internal static bool TextIn(char character, char[] chars)
		{
			foreach (char c in chars)
			{
				if (c == character)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the first run of characters from chars that is at least minLen long. beg is the
		/// run's first index and end is one past its last, both -1 when there is none. Example: "ab
		/// cd" with a space and minLen 2 gives beg 2, end 5.
		/// </summary>
		internal static void findSequence(string text, char[] chars, int minLen, out int beg, out int end)
		{
			beg = end = -1;
			var len = text.Length;
			int k = 0;
			// A run that reaches the end of the text is found when it is at least minLen long.
			for (var i = 0; i < len && i + minLen <= len; i++)
			{
				if (TextIn(text[i], chars))
				{
					for (k = i; k < len; k++)
					{
						if (!TextIn(text[k], chars))
						{
							if ((k - i) >= minLen)
							{
								beg = i;
								end = k;
								return;
							}
							// After a run that is too short, the search resumes past it; the
							// loop's i++ skips text[k], which is not in chars.
							i = k; // restart find
							break;
						}
					}
					if (k == len)
					{
						beg = i;
						end = len;
						return;
					}
				}
			}
		}

		internal static List<Token> SplitToken(Token t, char[] whitespaceChars, int minLength)
		{
			List<Token> list = new List<Token>();
			// A text of minLength characters or fewer is returned as the only item.
			if (t.Text.Length < minLength + 1)
			{
				list.Add(t);
				return list;
			}
			else
			{
				int beg, end;
				findSequence(t.Text, whitespaceChars, minLength, out beg, out end);
				if (beg == -1)
				{
					list.Add(t);
					return list;
				}

				// When the run starts the text, the first piece is the run itself; otherwise the
				// first piece is the text before the run, and the run leads the second piece.
				// Widths are shared by character count. Example: "AB  CD" with width 60 and
				// minLength 2 splits into "AB" (width 20) and "  CD", and the recursion splits
				// that into "  " and "CD".
				int n = beg == 0 ? end : beg;
				if (beg != 0 || end != t.Text.Length)
				{
					Token token1 = new Token()
					{
						X = t.X,
						Y = t.Y,
						Height = t.Height,
						Width = t.Width * n / t.Text.Length,
						Text = t.Text.Substring(0, n),
						Bold = t.Bold,
						Font = t.Font,
						Italic = t.Italic,
						Page = t.Page
					};
					token1.DataType = analyzeDataType(token1.Text);
					token1.Color = t.Color;

					var text2 = t.Text.Substring(n);

					Token token2 = new Token()
					{
						X = t.X + token1.Width,
						Y = t.Y,
						Height = t.Height,
						Width = t.Width - token1.Width,
						Text = text2,
						Bold = t.Bold,
						Font = t.Font,
						Italic = t.Italic,
						Page = t.Page
					};
					token2.DataType = analyzeDataType(token2.Text);
					token2.Color = t.Color;

					list.Add(token1);

					var splitTokens2 = SplitToken(token2, whitespaceChars, minLength);
					list.AddRange(splitTokens2);
					return list;
				}

				list.Add(t);
				return list;
			}
		}

		/// <summary>
		/// Expects tokens grouped by ascending page starting at 1, and scans each page's window
		/// [p1,p2); a token whose page breaks that order falls in no window and is left out. Each
		/// unmerged token absorbs every token that overlaps its growing box and has the same font,
		/// style and height. A token passed over is not checked again after the box grows.
		/// </summary>
		public static Token[] CombineTokens(Token[] tokens)
		{
			if (tokens == null)
				return null;

			BitArray merged = new BitArray(tokens.Length);
			List<Token> a = new List<Token>();
			int p1 = 0, p2 = 0;

			for (int page = 1; tokens.Length > 0 && page <= tokens[tokens.Length-1].Page; page++)
			{
				p1 = p2;
				for (p2=p1; p2 < tokens.Length && tokens[p2].Page == page ; p2++);

				for (int i = p1;i < p2; i++)
				{
					if (!merged[i])
					{
						Token t = tokens[i];
						merged[i] = true;
						for (int k = p1;k < p2; k++)
						{
							if (!merged[k] && overlap(t, tokens[k]) && t.Font == tokens[k].Font && t.Bold == tokens[k].Bold && t.Italic == tokens[k].Italic && t.Height == tokens[k].Height)
							{
								t = combineInline(t, tokens[k]);
								merged[k] = true;
							}
						}
						a.Add(t);
					}
				}
			}
			return a.ToArray();
		}

		/// <summary>
		/// Same pass over a list; with compareFont false, any overlapping token is merged whatever
		/// its font, style or height.
		/// </summary>
		public static List<Token> CombineTokensList(List<Token> tokens, bool compareFont = true)
		{
			if (tokens == null)
				return null;

			BitArray merged = new BitArray(tokens.Count);
			List<Token> a = new List<Token>();
			int p1 = 0, p2 = 0;

			for (int page = 1; tokens.Count > 0 && page <= tokens[tokens.Count-1].Page; page++)
			{
				p1 = p2;
				for (p2 = p1; p2 < tokens.Count && tokens[p2].Page == page; p2++) ;

				for (int i = p1; i < p2; i++)
				{
					if (!merged[i])
					{
						Token t = tokens[i];
						merged[i] = true;
						for (int k = p1; k < p2; k++)
						{
							if (!merged[k] && overlap(t, tokens[k]))
							{
								if (!compareFont || (t.Font == tokens[k].Font && t.Bold == tokens[k].Bold && t.Italic == tokens[k].Italic && t.Height == tokens[k].Height))
								{
									t = combineInline(t, tokens[k]);
									merged[k] = true;
								}
							}
						}
						a.Add(t);
					}
				}
			}
			return a;
		}

		/// <summary>
		/// Drops whitespace-only tokens. Into each remaining token it folds any same-page token
		/// that covers over 90% of the smaller box and is either blank or has the same text; the
		/// box becomes the union and the text stays the kept token's.
		/// </summary>
		public static List<Token> ClearTokensList(List<Token> tokens)
		{
			if (tokens == null)
				return null;

			BitArray merged = new BitArray(tokens.Count);
			List<Token> a = new List<Token>();
			int p1 = 0, p2 = 0;

			for (int page = 1; tokens.Count > 0 && page <= tokens[tokens.Count-1].Page; page++)
			{
				p1 = p2;
				for (p2 = p1; p2 < tokens.Count && tokens[p2].Page == page; p2++) ;

				for (int i = p1; i < p2; i++)
				{
					if (!merged[i])
					{
						Token t = tokens[i];
						merged[i] = true;

						// The blank token is already marked merged, so skipping it here leaves it
						// out of the result.
						if (t.Text.Trim() == "")
							continue;

						for (int k = p1; k < p2; k++)
						{
							if (!merged[k])
							{
								if (overlapRatio( t, tokens[k]) > 0.9)
								{
									if (t.Text.Trim() == "" || tokens[k].Text.Trim() == "" || t.Text == tokens[k].Text)
									{
										string text;
										if (t.Text.Trim() == "")
											text = tokens[k].Text;
										else
											text = t.Text;

										t = combineInline(t, tokens[k]);
										t.Text = text;
										merged[k] = true;
									}
								}

							}
						}
						a.Add(t);
					}
				}
			}
			return a;
		}

		/// <summary>
		/// Splits each token in turn, so pieces stay in the place of the token they came from.
		/// </summary>
		public static List<Token> SplitTokensList(List<Token> tokens, char[] whitespaceChars, int minLength)
		{
			List<Token> a = new List<Token>();
			for (int i = 0; i < tokens.Count; i++)
			{
				var t = tokens[i];
				a.AddRange(SplitToken(t, whitespaceChars, minLength));
			}

			return a;
		}

		/// <summary>
		/// Tests segment p0-p1 against segment p2-p3: t1 is the position along the first and t0 the
		/// position along the second, and both must lie in 0..1. Parallel or collinear segments
		/// make the divisor 0, which gives infinity or NaN; that fails the range check, so they
		/// report no crossing.
		/// </summary>
		public static bool LinesIntersect(
			double p0_x, double p0_y, double p1_x, double p1_y,
			double p2_x, double p2_y, double p3_x, double p3_y,
			out double i_x, out double i_y)
		{
			double dx0 = p1_x - p0_x;
			double dy0 = p1_y - p0_y;
			double dx1 = p3_x - p2_x;
			double dy1 = p3_y - p2_y;

			double t0 = (-dy0 * (p0_x - p2_x) + dx0 * (p0_y - p2_y)) / (-dx1 * dy0 + dx0 * dy1);
			double t1 = (dx1 * (p0_y - p2_y) - dy1 * (p0_x - p2_x)) / (-dx1 * dy0 + dx0 * dy1);

			if ((t0 >= 0) && (t0 <= 1) &&
				(t1 >= 0) && (t1 <= 1)
				)
			{
				i_x = p0_x + t1 * dx0;
				i_y = p0_y + t1 * dy0;
				return true;
			}
			else
			{
				i_x = 0;
				i_y = 0;
				return false; // No collision
			}
		}

		public static bool LinesIntersect(double p0_x, double p0_y, double p1_x, double p1_y,
			double p2_x, double p2_y, double p3_x, double p3_y)
		{
			double i_x, i_y;

			return LinesIntersect(p0_x, p0_y, p1_x, p1_y, p2_x, p2_y, p3_x, p3_y, out i_x, out i_y);
		}

		/// <summary>
		/// Draws a segment between the two token centres and returns true on the first line on
		/// their page that crosses it, with the crossing point in x and y. lines must be ordered by
		/// page, since the loop stops at the first later page.
		/// </summary>
		public static bool SeparatedByLine(Token t1, Token t2, List<LineF> lines, out double x, out double y, bool horizontalLinesOnly, bool verticalLinesOnly)
		{
			x = 0;
			y = 0;
			if (t1.Page != t2.Page)
				return false;

			double x1 = t1.X + t1.Width / 2;
			double x2 = t2.X + t2.Width / 2;
			double y1 = t1.Y + t1.Height / 2;
			double y2 = t2.Y + t2.Height / 2;

			double mx = (x1 + x2) / 2;
			double my = (y1 + y2) / 2;

			foreach (var line in lines)
			{
				if (line.Page < t1.Page)
					continue;

				if (line.Page > t1.Page)
					break;

				// A horizontal candidate may differ in Y by at most 5 and must reach across the
				// midpoint's X; the vertical filter mirrors this. Example: centres (10,50) and
				// (10,90) with a line from (0,70) to (100,70) cross at (10,70).
				if (horizontalLinesOnly && (Math.Abs(line.Y1 - line.Y2) > 5 || (line.X1 > mx && line.X2 > mx) || (line.X1 < mx && line.X2 < mx)))
					continue;

				if (verticalLinesOnly && (Math.Abs(line.X1 - line.X2) > 5 || (line.Y1 > my && line.Y2 > my) || (line.Y1 < my && line.Y2 < my)))
					continue;

				if (LinesIntersect(line.X1, line.Y1, line.X2, line.Y2, x1, y1, x2, y2, out x, out y))
				{
					return true;
				}
			}
			return false;
		}

		public static bool SeparatedByLine(Token t1, Token t2, List<LineF> lines)
		{
			double x,y;
			return SeparatedByLine(t1, t2, lines, out x, out y, false, false);
		}

		public static bool SeparatedByVerticalLine(Token t1, Token t2, List<LineF> lines)
		{
			double x, y;
			return SeparatedByLine(t1, t2, lines, out x, out y, false, true);
		}

		public static bool SeparatedByHorizontalLine(Token t1, Token t2, List<LineF> lines)
		{
			double x, y;
			return SeparatedByLine(t1, t2, lines, out x, out y, true, false);
		}

		/// <summary>
		/// Each element must be a Token[]. A token of 5 or more characters whose DataType is at
		/// most TokenDataType.String gets IsUnique true only when its text occurs exactly once
		/// among such tokens in every array, its own included. Other tokens keep their IsUnique
		/// value.
		/// </summary>
		public static void FindAnchors(object[] fileTokens)
		{
			for (int step = 0; step < fileTokens.Length; step++ )
			{
				Token[] t1 = (Token[])fileTokens[step];

				for (int i = 0; i < t1.Length; i++ )
				{
					if (t1[i].Text.Length >= 5 && t1[i].DataType <= TokenDataType.String)
					{
						t1[i].IsUnique = true;
						for (int k = 0; k < fileTokens.Length; k++ )
						{
							Token[] t2 = (Token[])fileTokens[k];
							bool taken = false;
							for (int m = 0; m < t2.Length; m++ )
							{
								if (t2[m].Text.Length >= 5  && t2[m].DataType <= TokenDataType.String && t1[i].Text == t2[m].Text)
								{
									if (taken)
									{
										t1[i].IsUnique = false;
										break;
									}
									else
										taken = true;
								}
							}
							if (!t1[i].IsUnique)
								break;
							else if (!taken)
							{
								t1[i].IsUnique = false;
								break;
							}

						}
					}
				}

				fileTokens[step] = t1;
			}
		}

		public static bool isUnique(Token token)
		{
			return token.IsUnique;
		}

		public static List<Token> GetPageTokens(List<Token> tokens, int page)
		{
		    List<Token> pageTokens = new List<Token>();

			for (int k = 0; k < tokens.Count; k++)
			{
				if (tokens[k].Page == page)
					pageTokens.Add(tokens[k]);
			}

			return pageTokens;
		}

		/// <summary>
		/// Strips % and $ and tries a float parse, then a date parse, both in the current culture;
		/// "45%" counts as a Number, and text that parses as neither is a String.
		/// </summary>
		private static short analyzeDataType(string text)
		{
			float n;
			if (Single.TryParse(text.Replace("%", "").Replace("$", ""), out n))
			{
				return TokenDataType.Number;
			}
			DateTime dt;
			if (DateTime.TryParse(text, out dt))
			{
				return TokenDataType.DateTime;
			}
			return TokenDataType.String;
		}
	}
}
