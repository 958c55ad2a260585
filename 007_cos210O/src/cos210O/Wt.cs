using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// The columns of a table, in order, found by name without regard to case.
	/// </summary>
	internal class Wt {
		private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

		public Wt() {
		}

		public Wt(ColumnInfo[] columns) {
			if (columns != null) {
				this.columns.AddRange(columns);
			}
		}

		public void Add(ColumnInfo column) {
			columns.Add(column);
		}

		/// <summary>The number of columns.</summary>
		public int H() {
			return columns.Count;
		}

		/// <summary>The column at the index.</summary>
		public ColumnInfo G(int index) {
			return columns[index];
		}

		/// <summary>The column of that name, or null.</summary>
		public ColumnInfo c(string name) {
			foreach (ColumnInfo column in columns) {
				if (Bc.DY(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}

		/// <summary>Whether a column of that name is there.</summary>
		public bool f(string name) {
			return c(name) != null;
		}

		/// <summary>Every column.</summary>
		public ColumnInfo[] y() {
			return columns.ToArray();
		}

		/// <summary>An extra value of the named column, or null.</summary>
		public string Bd(string name, string extraName) {
			ColumnInfo column = c(name);
			return column == null ? null : column.GetExtraInfo(extraName);
		}
	}
}
