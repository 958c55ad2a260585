using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class FunctionErrors {
		internal static dynamic Create(params object[] args) { throw new NotImplementedException("FunctionErrors.Create"); }
	}
}
