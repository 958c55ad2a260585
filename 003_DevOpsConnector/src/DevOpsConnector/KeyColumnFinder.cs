using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class KeyColumnFinder {
		internal static dynamic CollectColumns(params object[] args) { throw new NotImplementedException("KeyColumnFinder.CollectColumns"); }
	}
}
