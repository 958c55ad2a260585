using System.Collections.Generic;
using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// All four protected hooks return null in the base, and the constructor ignores its arguments.
	/// </summary>
	internal class SqlRewriterBase {
		protected virtual SqlQueryStatement RewriteQuery(IDataStatement statement) {
			return default(SqlQueryStatement);
		}

		protected virtual ResultPlan CreateQueryPlan(ConnectionContext context, DataStatement statement, bool flag) {
			return default(ResultPlan);
		}

		protected virtual ResultPlan CreateStatement(ConnectionContext connection, DataStatement statement, bool prepared) {
			return default(ResultPlan);
		}

		protected virtual SqlQueryStatement RewriteSlicedQuery(IDataStatement dataStatement) {
			return default(SqlQueryStatement);
		}
		internal dynamic Slice(params object[] args) { throw new NotImplementedException("SqlRewriterBase.Slice"); }
		internal SqlRewriterBase(params object[] args) { }
		protected internal dynamic SetSourceTable(params object[] args) { throw new NotImplementedException("SqlRewriterBase.SetSourceTable"); }
	}
}
