using EvdeFen;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The evaluator the join-aware executors build on: QueryEvaluator's evaluation (what the
	/// service runs itself), with the hooks below.
	/// </summary>
	internal class SqlExecutorBaseAlt : QueryEvaluator {
		protected internal virtual bool sY(SqlOrderSpec sqlSpec) {
			return default(bool);
		}

		protected internal virtual bool sW(SqlColumn column) {
			return default(bool);
		}

		protected internal virtual IQueryEvaluationResult sK(SqlQueryStatement q) {
			return default(IQueryEvaluationResult);
		}

		protected internal virtual bool so(SqlExpression Exp) {
			return default(bool);
		}

		protected internal virtual object GetPageResult(String tableName, String columnName) {
			return default(object);
		}
		internal dynamic blg { get; set; }
		internal dynamic blh { get; set; }
		internal dynamic pp(params object[] args) { throw new NotImplementedException("SqlExecutorBaseAlt.pp"); }
		internal static dynamic bkp { get; set; }
		internal static dynamic s { get; set; }
	}
}
