using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The forms of EvdeFen.Sql values and contexts that only this part calls.
	/// </summary>
	internal static class SqlValueExtensions {
		/// <summary>The value as an int, or nullValue when it is null.</summary>
		public static int GetValueAsInt(this SqlValue value, int nullValue) {
			return value == null || value.IsNull() ? nullValue : value.GetValueAsInt();
		}

		/// <summary>The same value bound to another parameter name.</summary>
		public static SqlValueExpression Clone(this SqlValueExpression expression, string parameterName) {
			return new SqlValueExpression(parameterName, expression.GetValue());
		}

		/// <summary>The client value converter of the connection the function runs on.</summary>
		public static IValueConverter GetClientConverter(this FunctionEvaluationContext context) {
			return ((DataConnection)context.GetConnection()).GetFormulaContext().GetClientConverter();
		}
	}
}
