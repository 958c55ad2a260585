using System.Collections.Generic;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The protected hooks return null or false here, and the constructor keeps none of its
	/// arguments.
	/// </summary>
	internal class SubQueryNode : CloneableExpression {
		protected virtual CloneableExpression Clone(EvdeFen.Sql.SqlSubQueryExpression expression, string alias, RowContext rowContext, bool negated, ConnectionContext connection, ExecutionContext context) {
			return default(CloneableExpression);
		}

		protected virtual bool MatchesColumnCount(EvdeFen.Sql.IResultSet resultSet) {
			return default(bool);
		}

		protected virtual ResultValue ReadRows(EvdeFen.Sql.IResultSet resultSet) {
			return default(ResultValue);
		}
		internal dynamic GetContext(params object[] args) { throw new NotImplementedException("SubQueryNode.GetContext"); }
		internal dynamic GetRowValues(params object[] args) { throw new NotImplementedException("SubQueryNode.GetRowValues"); }
		internal SubQueryNode(params object[] args) { }
	}
}
