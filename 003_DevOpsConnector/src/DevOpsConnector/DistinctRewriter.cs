using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DistinctRewriter : StatementVisitor {
		internal DistinctRewriter(params object[] args) { }
	}
}
