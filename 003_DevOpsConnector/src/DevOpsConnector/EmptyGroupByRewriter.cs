using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class EmptyGroupByRewriter {
		internal EmptyGroupByRewriter(params object[] args) { }
		internal dynamic R(params object[] args) { throw new NotImplementedException("EmptyGroupByRewriter.R"); }
	}
}
