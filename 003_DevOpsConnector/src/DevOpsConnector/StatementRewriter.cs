using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class StatementRewriter {
		internal dynamic Rewrite(params object[] args) { throw new NotImplementedException("StatementRewriter.Rewrite"); }
	}
}
