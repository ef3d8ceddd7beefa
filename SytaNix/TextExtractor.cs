/*
 * Lays out text tokens as plain-text lines. Each token goes into a slot chosen by its Y, and the
 * slots are written top to bottom with CRLF endings. The buffer is flushed whenever the page
 * changes and once more at the end. Tokens are expected to arrive grouped by page, and within a
 * slot they are appended in input order.
 */
using System;

namespace SytaNix
{
	using System.Collections.Generic;
	using System.Text;

	internal class TextExtractor
	{
		public static string ExtractPDFText(List<Token> tokens, TextPosition TextPosition, bool RemoveBlankLines, bool TrimSpaces, double LinePixelDeviation)
		{
			int currentPage = 1;
		
			int i;
			int pageHeight = 1000;
			// One slot for every LinePixelDeviation of the clamped Y, so a deviation below 1
			// needs more slots than pixels.
			int slots = (int)(pageHeight / LinePixelDeviation) + 1;
			StringBuilder result = new StringBuilder();
			// lines holds each slot's text and lineEnds holds the right edge of the last token
			// placed there; both are reused across pages and cleared on flush.
			StringBuilder[] lines = new StringBuilder[slots];
			float[] lineEnds = new float[slots];
			StringBuilder sb;

			for (var p = 0; p < tokens.Count; p++)
			{
				Token t = tokens[p];

				if (t.Page != currentPage)
				{
					sb = new StringBuilder();

					// Blank lines stand for the gap down from the page top or the line above.
					i = 0;
					for (var y = 0; y < slots; y++)
					{
						if (lines[y] != null)
						{
							if (!RemoveBlankLines)
							{
								// Example: if the last printed slot was 90 and this slot is 125,
								// (125-90)/16 = 2 blank lines are added; i counts slots, not
								// pixels.
								for (var n = 0; n < (y - i) / 16; n++)
								{
									sb.Append("\r\n");
								}
								i = y;
							}
							if (TrimSpaces)
								sb.Append(lines[y].ToString().Trim());
							else
								sb.Append(lines[y]);
							sb.Append("\r\n");
							lines[y] = null;
							// The next page's lines start with no token before them.
							lineEnds[y] = 0;
						}
					}

					sb.Replace('\x0097', '-');
					result.Append(sb);
					sb = null;
					currentPage = t.Page;
				}

				// Y is clamped to 0..999 before dividing, so tokens outside the page land in the
				// first or last slot; with a deviation of 2, Y 250 goes to slot 125.
				int pos = (int)t.Y;
				float posX = t.X;
				if (pos < 0) pos = 0;
				if (pos >= pageHeight) pos = pageHeight - 1;
				pos = (int)(pos / LinePixelDeviation);
				if (lines[pos] == null)
					lines[pos] = new StringBuilder();

				double whiteSpaceWidth = t.Height / 4.0;

				if ((lineEnds[pos] > 0) && (posX - lineEnds[pos] >= whiteSpaceWidth - 0.0001)) lines[pos].Append(" ");

				if (TextPosition == TextPosition.GeometricSpaced)
				{
					var w = new StringBuilder();
					// When no earlier token is in the slot, lineEnds is 0, so X 70 gives 70/7-1 =
					// 9 padding spaces.
					for (var k = 0; k < (int)((posX - lineEnds[pos]) / 7) - 1; k++)
						w.Append(" ");
					lines[pos].Append(w);
				}

				lines[pos].Append(t.Text);
				lineEnds[pos] = posX + t.Width;
				currentPage = t.Page;
			}
			sb = new StringBuilder();

			i = 0;
			for (var u = 0; u < slots; u++)
			{
				if (lines[u] != null)
				{
					if (!RemoveBlankLines)
					{
						for (var q = 0; q < (u - i) / 16; q++)
						{
							sb.Append("\r\n");
						}
						i = u;
					}
					if (TrimSpaces)
						sb.Append(lines[u].ToString().Trim());
					else
						sb.Append(lines[u]);
					sb.Append("\r\n");
					lines[u] = null;
				}
			}

			sb.Replace('\x0097', '-');
			result.Append(sb);


			return result.ToString();
		}
	}
}
