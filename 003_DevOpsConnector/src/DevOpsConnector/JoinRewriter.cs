using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class JoinRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("JoinRewriter.R"); }
		internal JoinRewriter(params object[] args) { }
	}
}
