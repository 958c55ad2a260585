using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class NestedJoinRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("NestedJoinRewriter.R"); }
		internal NestedJoinRewriter(params object[] args) { }
	}
}
