using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// Builds a new table: its name, then its columns (b), then makes it in a database (p).
	/// </summary>
	internal sealed class TableBuilder {
		private readonly StoredTable table = new StoredTable();

		public TableBuilder(string name) {
			table.Name = name;
		}

		public TableBuilder b(RtR<ColumnBuilder> columns) {
			foreach (ColumnBuilder column in columns) {
				table.Columns.Add(column.column);
			}
			return this;
		}

		public DatabaseTable p(AccessFile database) {
			return database.Create(table);
		}
	}
}
