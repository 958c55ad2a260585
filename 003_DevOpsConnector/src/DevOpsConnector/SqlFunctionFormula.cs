using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SqlFunctionFormula {
		public virtual object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
			return default(object);
		}

		public virtual ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
			return default(ResultDataType);
		}

		public virtual bool ResultIsConstant() {
			return default(bool);
		}
	}
}
