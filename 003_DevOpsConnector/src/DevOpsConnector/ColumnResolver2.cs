using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Finds the metadata of a column a statement names: by default among the columns it was given,
	/// by alias or name without regard to case; null when none matches.
	/// </summary>
	internal class ColumnResolver2 {
		protected internal ColumnInfo[] columns;

		public ColumnResolver2(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public virtual ColumnInfo ResolveColumn(SqlTable table, SqlColumn column) {
			return FindByName(columns, column == null ? null : column.GetColumnName());
		}

		protected internal static ColumnInfo FindByName(ColumnInfo[] columns, string name) {
			if (name == null) {
				return null;
			}
			foreach (ColumnInfo info in columns) {
				if (string.Equals(info.GetColumnAlias(), name, StringComparison.OrdinalIgnoreCase) || string.Equals(info.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return info;
				}
			}
			return null;
		}
	}
}
