using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class TraceSettings {
		/// <summary>
		/// B is static and settable, so one value is shared across the process and the last
		/// assignment is what every reader sees.
		/// </summary>
		internal static dynamic B { get; set; }
		internal static dynamic F(params object[] args) { throw new NotImplementedException("TraceSettings.F"); }
	}
}
