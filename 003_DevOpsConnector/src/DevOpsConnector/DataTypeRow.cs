using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DataTypeRow {
		/// <summary>
		/// S is static, so one value is shared by every DataTypeRow.
		/// </summary>
		internal static dynamic S { get; set; }
		internal DataTypeRow(params object[] args) { }
	}
}
