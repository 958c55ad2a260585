using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Rows of text values under named columns, read forward one row at a time: Read (Next, Hs)
	/// moves to the next row, GetOrdinal (pN, GetColumnIndex) finds a column (-1 when absent) and
	/// GetString (pj) reads a value of the current row; HK is the number of rows.
	/// </summary>
	internal class RecordReader {
		private readonly string[] columns;
		private readonly List<string[]> rows;
		private int position = -1;

		public RecordReader(string[] columns, IEnumerable<string[]> rows) {
			this.columns = columns ?? new string[0];
			this.rows = rows == null ? new List<string[]>() : new List<string[]>(rows);
		}

		public string[] GetColumnNames() { return columns; }

		public int HK() { return rows.Count; }

		public bool Read() {
			if (position < rows.Count) {
				position++;
			}
			return position < rows.Count;
		}

		public bool Next() { return Read(); }
		public bool Hs() { return Read(); }

		public int GetOrdinal(string name) {
			for (int i = 0; i < columns.Length; i++) {
				if (string.Equals(columns[i], name, StringComparison.OrdinalIgnoreCase)) {
					return i;
				}
			}
			return -1;
		}

		public int pN(string name) { return GetOrdinal(name); }
		public int GetColumnIndex(string name) { return GetOrdinal(name); }

		public string GetString(int index) {
			if (position < 0 || position >= rows.Count || index < 0) {
				return null;
			}
			string[] row = rows[position];
			return index < row.Length ? row[index] : null;
		}

		public string pj(int index) { return GetString(index); }
	}
}
