using System.Runtime.CompilerServices;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The other names callers use on page readers: GetColumnGroup, HasMore and ReadPage for the
	/// page calls; Ut, UV and Up walk the rows one at a time across the pages (Ut: is a row left,
	/// UV: the next row, Up: drop what is left); Vl reports the next page's marker.
	/// </summary>
	internal static class PageReaderExtensions {
		private sealed class RowCursor {
			public ItemList<DataRow2> Page;
			public int Position;
		}

		private static readonly ConditionalWeakTable<IPageReader, RowCursor> cursors = new ConditionalWeakTable<IPageReader, RowCursor>();

		public static ColumnGroup GetColumnGroup(this IPageReader reader) { return reader.GetMetadata(); }
		public static bool HasMore(this IPageReader reader) { return reader.HasNext(); }
		public static ItemList<DataRow2> ReadPage(this IPageReader reader) { return reader.FetchPage(); }

		public static bool Ut(this IPageReader reader) {
			RowCursor cursor = cursors.GetOrCreateValue(reader);
			while (cursor.Page == null || cursor.Position >= cursor.Page.GetCount()) {
				if (!reader.HasNext()) {
					return false;
				}
				cursor.Page = reader.FetchPage() ?? new ItemList<DataRow2>();
				cursor.Position = 0;
			}
			return true;
		}

		public static DataRow2 UV(this IPageReader reader) {
			if (!reader.Ut()) {
				return null;
			}
			RowCursor cursor = cursors.GetOrCreateValue(reader);
			return cursor.Page.Get(cursor.Position++);
		}

		public static void Up(this IPageReader reader) {
			cursors.Remove(reader);
		}

		public static void Vl(this IRecordSource source, string marker) { source.WriteRow(marker); }
	}
}
