using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CriteriaInJoinRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("CriteriaInJoinRewriter.R"); }
		internal CriteriaInJoinRewriter(params object[] args) { }
	}
}
