using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class NoneMarker {
		internal static dynamic h { get; set; }
	}
}
