using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RightJoinRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("RightJoinRewriter.R"); }
		internal RightJoinRewriter(params object[] args) { }
	}
}
