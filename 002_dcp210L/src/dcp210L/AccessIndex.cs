using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// An index of a table: its name, its columns, whether it is the primary key and whether it is
	/// unique.
	/// </summary>
	internal sealed class AccessIndex {
		private readonly StoredIndex index;

		internal AccessIndex(StoredIndex index) {
			this.index = index;
		}

		public string GetName() {
			return index.Name;
		}

		public RtR<IndexColumn> GetColumns() {
			RtR<IndexColumn> columns = new RtR<IndexColumn>();
			foreach (string name in index.Columns) {
				columns.Add(new IndexColumn(name));
			}
			return columns;
		}

		/// <summary>Whether this is the primary key.</summary>
		public bool IsPrimaryKey() {
			return index.Primary;
		}

		/// <summary>Whether the index is unique.</summary>
		public bool IsUnique() {
			return index.Unique || index.Primary;
		}
	}
}
