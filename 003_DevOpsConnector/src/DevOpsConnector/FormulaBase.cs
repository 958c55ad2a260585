using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A formula the engine evaluates on the client: its value for the current row, its result
	/// type, and whether it is the same for every row. Formulas that are not function calls run
	/// no function.
	/// </summary>
	internal class FormulaBase : IFormula {
		public virtual object Evaluate( FormulaEvaluationContext context, IResultSet rset ) {
			return default(object);
		}

		public virtual ResultDataType GetResultDataType( FormulaEvaluationContext context ) {
			return default(ResultDataType);
		}

		public virtual IFunction GetFunction( FormulaEvaluationContext context ) {
			return null;
		}

		public virtual bool ResultIsConstant() {
			return default(bool);
		}
	}
}
