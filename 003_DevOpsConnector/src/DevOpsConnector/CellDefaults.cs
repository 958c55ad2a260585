using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// These properties are static, so a value set here is shared by every caller.
	/// </summary>
	internal static class CellDefaults {
		internal static dynamic P { get; set; }
		internal static dynamic b { get; set; }
	}
}
