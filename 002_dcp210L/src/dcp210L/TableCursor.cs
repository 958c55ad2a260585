using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// A cursor over the rows of a table: reads forward from a saved position, finds a row by
	/// column values, and holds the row last read.
	/// </summary>
	internal sealed class TableCursor {
		private readonly DatabaseTable table;
		private int position = -1;
		private TableRow current;

		internal TableCursor(DatabaseTable table) {
			this.table = table;
		}

		/// <summary>A new cursor before the first row of the same table.</summary>
		public TableCursor NewCursor() {
			return new TableCursor(table);
		}

		/// <summary>Goes back to a saved position.</summary>
		public void RestorePosition(CursorPosition bookmark) {
			position = bookmark == null ? -1 : bookmark.position;
		}

		/// <summary>Reads the next row; null after the last.</summary>
		public TableRow NextRow() {
			position++;
			current = table.Row(position);
			if (current == null) {
				position = table.GetRowCount();
			}
			return current;
		}

		/// <summary>Saves the position.</summary>
		public CursorPosition SavePosition() {
			return new CursorPosition(position);
		}

		/// <summary>Goes back before the first row.</summary>
		public void BeforeFirst() {
			position = -1;
			current = null;
		}

		/// <summary>Finds the first row whose columns hold the values given; false when none does.</summary>
		public bool FindRow(Dictionary<string, object> values) {
			BeforeFirst();
			for (TableRow row = NextRow(); row != null; row = NextRow()) {
				bool matches = true;
				foreach (KeyValuePair<string, object> pair in values) {
					object value = row.GetValue(pair.Key);
					matches &= value is string && pair.Value is string
						? string.Equals((string)value, (string)pair.Value, StringComparison.OrdinalIgnoreCase)
						: Equals(value, pair.Value);
				}
				if (matches) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The row last read or found.</summary>
		public TableRow GetCurrentRow() {
			return current;
		}
	}
}
