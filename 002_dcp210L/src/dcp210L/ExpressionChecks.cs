using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Tests on expressions of the statement tree.
	/// </summary>
	internal static class ExpressionChecks {
		/// <summary>Whether the expression is a parameter (@name, :name or ?).</summary>
		public static bool o(SqlExpression expression) {
			SqlValueExpression value = expression as SqlValueExpression;
			return value != null && value.IsParameter();
		}
	}
}
