using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RowGroup : CellKey {
		/// <summary>
		/// The arguments are discarded, and only the parameterless CellKey constructor runs.
		/// </summary>
		internal RowGroup(params object[] args) { }
	}
}
