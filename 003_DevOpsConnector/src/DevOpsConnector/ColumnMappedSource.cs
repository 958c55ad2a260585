using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Columns whose metadata was built for the select list itself: the n-th column of the list
	/// is the n-th record when their names agree; other columns are found by name.
	/// </summary>
	internal class ColumnMappedSource : ColumnResolver2 {
		private readonly SqlCollection<SqlColumn> selectColumns;

		public ColumnMappedSource(SqlCollection<SqlColumn> selectColumns, ColumnInfo[] columns) : base(columns) {
			this.selectColumns = selectColumns;
		}

		public override ColumnInfo ResolveColumn(SqlTable table, SqlColumn column) {
			if (selectColumns != null) {
				for (int i = 0; i < selectColumns.Size() && i < columns.Length; i++) {
					if (ReferenceEquals(selectColumns.Get(i), column) && string.Equals(columns[i].GetColumnName(), column.GetColumnName(), StringComparison.OrdinalIgnoreCase)) {
						return columns[i];
					}
				}
			}
			return base.ResolveColumn(table, column);
		}
	}
}
