using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Pairs the columns a reader gives (the source columns) with the columns of the table they
	/// are written to (the target columns, by position): ColumnNames are the source names,
	/// y their positions in the reader, V the target names and Columns the target metadata.
	/// </summary>
	internal class RecordSetBinding {
		public string[] ColumnNames;
		public int[] y;
		public string[] V;
		public ColumnInfo[] Columns;

		public RecordSetBinding(RecordReader reader, SqlCollection<SqlColumn> sourceColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection) {
			int count = targetColumns.Size();
			ColumnNames = new string[count];
			y = new int[count];
			V = new string[count];
			Columns = new ColumnInfo[count];
			DevOpsConnection devOps = connection as DevOpsConnection;
			ColumnInfo[] tableColumns = devOps == null || table == null ? new ColumnInfo[0] : devOps.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			for (int i = 0; i < count; i++) {
				SqlColumn source = i < sourceColumns.Size() ? sourceColumns.Get(i) : targetColumns.Get(i);
				ColumnNames[i] = source.HasAlias() ? source.GetAlias() : source.GetColumnName();
				y[i] = reader == null ? i : reader.GetOrdinal(ColumnNames[i]);
				V[i] = targetColumns.Get(i).GetColumnName();
				Columns[i] = Find(tableColumns, V[i]) ?? new ColumnInfo(table == null ? null : table.GetName(), table == null ? null : table.GetName(), V[i], V[i], 16, 2000);
			}
		}

		private static ColumnInfo Find(ColumnInfo[] columns, string name) {
			foreach (ColumnInfo column in columns) {
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return column;
				}
			}
			return null;
		}
	}
}
