using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DistinctCandidateVisitor : EvdeFen.Sql.ISqlQueryVisitor {
		/// <summary>
		/// All four Visit overloads do nothing, so visiting a statement gathers nothing.
		/// </summary>
		public void Visit(SqlTable table) { }
		public void Visit(SqlStatement stmt) { }
		public void Visit(SqlColumn column) { }
		public void Visit(SqlConditionNode criteria) { }
		internal dynamic b(params object[] args) { throw new NotImplementedException("DistinctCandidateVisitor.b"); }
	}
}
