using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ValueFunctionNames {
		/// <summary>
		/// These properties are static and settable, so one assignment is seen by every caller in
		/// the process.
		/// </summary>
		internal static dynamic TableFunction { get; set; }
		internal static dynamic k { get; set; }
	}
}
