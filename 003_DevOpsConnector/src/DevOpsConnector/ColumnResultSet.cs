using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The result of a schema task (a script that describes columns rather than returning rows):
	/// the statement's columns and no rows.
	/// </summary>
	internal class ColumnResultSet : ConstantResultSet {
		private readonly SchemaTask task;

		public ColumnResultSet(DataConnection connection, SqlStatement statement, SchemaTask task) : base(connection, statement, null) {
			this.task = task;
		}
	}
}
