using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What a row transformer is handed: the query and its columns, the current row, and what the
	/// transformer gives back (its columns and rows).
	/// </summary>
	internal class TransformEventArgs : EventArgs {
		public SqlParser Query;
		public ColumnInfo[] Columns;
		public TransformRow Row;
		public ColumnInfo[] TransformedColumns;
		public TransformRow[] TransformedRows;

		public TransformEventArgs(SqlParser query, ColumnInfo[] columns) {
			this.Query = query;
			this.Columns = columns;
		}
	}
}
