using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class NestedQueryTableNameRewriter : StatementVisitor {
		internal NestedQueryTableNameRewriter(params object[] args) { }
	}
}
