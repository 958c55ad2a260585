using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class NullSentinels {
		internal static dynamic ExplicitNull { get; set; }
	}
}
