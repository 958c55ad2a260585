using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ErrorBuilder {
		internal static dynamic Create(params object[] args) { throw new NotImplementedException("ErrorBuilder.Create"); }
		internal static dynamic R(params object[] args) { throw new NotImplementedException("ErrorBuilder.R"); }
		internal static dynamic n(System.Exception a0) { throw new NotImplementedException("ErrorBuilder.n"); }
	}
}
