using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// B and R are static and start as null. A value set by one caller is seen by all callers.
	/// </summary>
	internal static class SubstitutionTable {
		internal static dynamic B { get; set; }
		internal static dynamic R { get; set; }
	}
}
