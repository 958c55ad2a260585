using System;
using EvdeFen.Sql;

namespace EvdeFen.Tabular {
	/// <summary>
	/// The tables of a data connection as the list operations read them.
	/// </summary>
	internal class gBs {
		private readonly TableInfo[] tables;

		public gBs(TableInfo[] tables) {
			this.tables = tables ?? new TableInfo[0];
		}

		public TableInfo[] H() {
			return tables;
		}
	}
}
