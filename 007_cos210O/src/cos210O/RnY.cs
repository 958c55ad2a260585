using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Base of the query evaluation (RRl): which parts of a query the server evaluates (compile-only: evaluation is not run here).</summary>
	internal class RnY {
			public Rnx dcw;
		public cos210O.Wt x;
		protected internal virtual EvdeFen.Sql.IQueryEvaluationResult eS(EvdeFen.Sql.SqlQueryStatement statement) {
			return default(EvdeFen.Sql.IQueryEvaluationResult);
		}
		protected internal virtual bool eZ(EvdeFen.Sql.SqlExpression expression) {
			return false;
		}
		protected internal virtual bool ej(EvdeFen.Sql.SqlColumn column) {
			return false;
		}
}
}
