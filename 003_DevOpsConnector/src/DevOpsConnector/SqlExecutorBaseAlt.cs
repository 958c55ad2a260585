using EvdeFen;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SqlExecutorBaseAlt {
		protected internal virtual bool sY(SqlOrderSpec sqlSpec) {
			return default(bool);
		}

		public virtual IQueryEvaluationResult CanExecute(SQLQuery q) {
			return default(IQueryEvaluationResult);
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
	}
}
