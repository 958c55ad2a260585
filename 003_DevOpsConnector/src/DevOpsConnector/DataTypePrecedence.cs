using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class DataTypePrecedence {
		internal static dynamic IsHigher(params object[] args) { throw new NotImplementedException("DataTypePrecedence.IsHigher"); }
	}
}
