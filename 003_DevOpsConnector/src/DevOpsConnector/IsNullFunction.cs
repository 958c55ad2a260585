using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// ISNULL(value, replacement): the value, or the replacement when the value is null. Evaluated
	/// on the client; IsNullFormula converts the result to the first argument's type.
	/// </summary>
	internal class IsNullFunction : FunctionBase {
		public IsNullFunction() : base("ISNULL", -99, 2, 2) {
		}

		public override object Evaluate(FunctionEvaluationContext context, object[] evaluatedArgs) {
			object value = evaluatedArgs[0];
			return value == null || value is DBNull ? evaluatedArgs[1] : value;
		}
	}
}
