using System;
using EvdeFen.Sql;

namespace EvdeFen.Tabular {
	/// <summary>
	/// The tables of a data connection as the list operations read them.
	/// </summary>
	internal class DataConnectionTables {
		private readonly TableInfo[] tables;

		public DataConnectionTables(TableInfo[] tables) {
			this.tables = tables ?? new TableInfo[0];
		}

		public TableInfo[] H() {
			return tables;
		}
	}
}
