using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CriteriaSubQueryRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("CriteriaSubQueryRewriter.R"); }
		internal CriteriaSubQueryRewriter(params object[] args) { }
	}
}
