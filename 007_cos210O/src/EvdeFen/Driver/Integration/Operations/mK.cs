using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration.Operations {
	/// <summary>The rows of a batch source (a temporary table), read one after another: el moves to the next, lw reads a column of it.</summary>
	internal class mK {
		private readonly List<string> columns;
		private readonly List<string[]> rows = new List<string[]>();
		private int current = -1;

		internal mK(string[] columns) {
			this.columns = new List<string>(columns);
		}

		public bool el() {
			return ++current < rows.Count;
		}

		public string lw(int p0) {
			string[] row = rows[current];
			return p0 >= 0 && p0 < row.Length ? row[p0] : null;
		}

		/// <summary>The index of the column, or -1.</summary>
		internal int IndexOf(string column) {
			return columns.FindIndex(c => Bc.DY(c, column));
		}

		internal void Add(string[] names, string[] values) {
			string[] row = new string[columns.Count];
			for (int i = 0; i < names.Length; i++) {
				int index = IndexOf(names[i]);
				if (index < 0) {
					columns.Add(names[i]);
					Array.Resize(ref row, columns.Count);
					index = columns.Count - 1;
				}
				row[index] = values[i];
			}
			rows.Add(row);
		}

		internal mK Reset() {
			current = -1;
			return this;
		}
	}
}
