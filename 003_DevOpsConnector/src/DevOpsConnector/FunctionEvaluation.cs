using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class FunctionEvaluation {
		/// <summary>The context functions evaluate in: the connection of the formula context.</summary>
		internal sealed class EvaluationContext : FunctionEvaluationContext {
			internal EvaluationContext(FormulaEvaluationContext formula) : base(formula == null ? null : formula.GetConnection()) { }
		}
	}
}
