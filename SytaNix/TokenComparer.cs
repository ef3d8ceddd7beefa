/*
 * Sort orders for tokens and table columns: TokenComparer ranks by page, then Y, then right edge
 * (X + Width), while TokenComparerX ranks by page, then right edge, then Y; the column comparers
 * rank by Index or by Left.
 */
using System;

namespace SytaNix
{
    using System.Collections;
    using System.Collections.Generic;

	public class TokenComparer : IComparer<Token>
	{
		public int Compare(Token t1, Token t2)
		{
			int result = t1.Page.CompareTo(t2.Page);

			if (result == 0)
				result = t1.Y.CompareTo(t2.Y);
			else
				return result;

			// Ties are broken on the right edge rather than on X, so two tokens starting at the
			// same X sort by where they end.
			if (result == 0)
				result = (t1.X + t1.Width).CompareTo(t2.X + t2.Width);
			else
				return result;

			return result;
		}
	}

	public class TokenComparerX : IComparer<Token>
	{
		public int Compare(Token t1, Token t2)
		{
			int result = t1.Page.CompareTo(t2.Page);

			if (result == 0)
				result = (t1.X + t1.Width).CompareTo(t2.X + t2.Width);
			else
				return result;
			
			if (result == 0)
				result = t1.Y.CompareTo(t2.Y);
			else
				return result;

			return result;
		}
	}

	internal class TableColumnComparer : IComparer<TableColumn>
	{
		public int Compare(TableColumn t1, TableColumn t2)
		{
			return t1.Index.CompareTo(t2.Index);
		}
	}

	internal class TableColumnComparerX : IComparer<TableColumn>
	{
		public int Compare(TableColumn t1, TableColumn t2)
		{
			return t1.Left.CompareTo(t2.Left);
		}
	}
}
