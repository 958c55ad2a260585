using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What the evaluator found the server can run of a query: Complete, Partial or None. It only
	/// narrows (Complete, then Partial, then None). A Partial result carries the subqueries the local
	/// side must handle; the properties are the evaluator's execution tips.
	/// </summary>
	internal class QueryEvaluationResult : IQueryEvaluationResult {
		private ResultInfo resultInfo;
		private ItemList<object> subQueries;
		private CacheDictionary<object, object> properties;

		public QueryEvaluationResult( ResultInfo resultInfo ) {
			this.resultInfo = resultInfo;
		}

		public void Restrict( ResultInfo info ) {
			if ( Rank( info ) > Rank( resultInfo ) ) {
				resultInfo = info;
			}
		}

		private static int Rank( ResultInfo info ) {
			return info == ResultInfo.Complete ? 0 : info == ResultInfo.Partial ? 1 : 2;
		}

		public ResultInfo GetResultInfo() {
			return resultInfo;
		}

		public void SetSubQueries( ItemList<object> subQueries ) {
			this.subQueries = subQueries;
		}

		public void SetProperties( CacheDictionary<object, object> properties ) {
			this.properties = properties;
		}

		public SQLQuery GetExecutableQuery() {
			return null;
		}

		public ItemList<object> GetUnsupportedElements() {
			return subQueries ?? new ItemList<object>();
		}

		public CacheDictionary<OperationRank, ItemList<object>> GetUnsupportedOperations() {
			return new CacheDictionary<OperationRank, ItemList<object>>();
		}

		public CacheDictionary<object, object> GetExecutionTips() {
			return properties ?? new CacheDictionary<object, object>();
		}
	}
}
