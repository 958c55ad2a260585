using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The query evaluation of the Analytics schema: the service runs a SELECT of one entity set
	/// itself (Complete) when its feed options carry all of it (plain columns, a WHERE of ANDed
	/// comparisons, plain ORDER BY columns, LIMIT/OFFSET); otherwise it reads the set's rows with
	/// what it can take and the engine does the rest (Partial). Unions are for the engine (None).
	/// </summary>
	internal class AnalyticsQueryEvaluation : IQueryEvaluation {
		private IDataConnection connection;

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlQueryStatement select = query == null || query.GetQuery() == null ? null : query.GetQuery().GetSelect();
			if (select == null || select.GetTable() == null || select is SqlSelectUnionStatement) {
				return new QueryEvaluationResult(ResultInfo.None);
			}
			ODataFeedOptions options = new ODataFeedOptions();
			options.n(ColumnLister.GetColumns(connection as DevOpsConnection, select.GetTableName()));
			options.T(select);
			return new QueryEvaluationResult(options.h() ? ResultInfo.Complete : ResultInfo.Partial);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new QueryEvaluationResult(ResultInfo.None);
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}
	}
}
