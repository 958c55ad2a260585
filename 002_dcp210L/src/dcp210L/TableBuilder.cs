using System;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// Builds a new table: its name, then its columns (AddColumns), then makes it in a database (Create).
	/// </summary>
	internal sealed class TableBuilder {
		private readonly StoredTable table = new StoredTable();

		public TableBuilder(string name) {
			table.Name = name;
		}

		public TableBuilder AddColumns(RtR<ColumnBuilder> columns) {
			foreach (ColumnBuilder column in columns) {
				table.Columns.Add(column.column);
			}
			return this;
		}

		public DatabaseTable Create(AccessFile database) {
			return database.Create(table);
		}
	}
}
