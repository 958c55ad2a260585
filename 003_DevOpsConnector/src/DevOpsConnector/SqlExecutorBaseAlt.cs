using EvdeFen;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The evaluator the join-aware executors build on: QueryEvaluator's evaluation (what the
	/// service runs itself), narrowed by the hooks below: sK evaluates a SELECT (blg is the
	/// connection, blh the query evaluated), so whether the service takes a filter, sY an order,
	/// sW a column. By default the hooks narrow nothing.
	/// </summary>
	internal class SqlExecutorBaseAlt : QueryEvaluator {
		protected internal virtual bool sY(SqlOrderSpec sqlSpec) {
			return true;
		}

		protected internal virtual bool sW(SqlColumn column) {
			return true;
		}

		protected internal virtual IQueryEvaluationResult sK(SqlQueryStatement q) {
			return base.EvaluateStatement(q);
		}

		protected internal virtual bool so(SqlExpression Exp) {
			return true;
		}

		protected internal virtual object GetPageResult(String tableName, String columnName) {
			return default(object);
		}

		protected internal override IQueryEvaluationResult EvaluateStatement(SqlQueryStatement statement) {
			blg = Connection;
			blh = CurrentQuery;
			// The service returns every row it reads: DISTINCT is applied here.
			if (statement.IsDistinct()) {
				GetResult(ResultInfo.Partial);
			}
			return sK(statement);
		}

		protected internal override bool IsCriteriaSupported(SqlExpression expression) {
			return base.IsCriteriaSupported(expression) && so(expression);
		}

		protected internal override bool IsOrderSupported(SqlOrderSpec order) {
			return base.IsOrderSupported(order) && sY(order);
		}

		protected internal override bool IsColumnSupported(SqlColumn column) {
			return base.IsColumnSupported(column) && sW(column);
		}

		internal dynamic blg { get; set; }
		internal dynamic blh { get; set; }
		internal dynamic pp(params object[] args) { throw new NotImplementedException("SqlExecutorBaseAlt.pp"); }
		internal static dynamic bkp { get; set; }
		internal static dynamic s { get; set; }
	}
}
