using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Helpers over a statement's columns and WHERE clause and a table's metadata.
	/// </summary>
	internal static class ColumnLister {
		/// <summary>
		/// The category of a column's values in a query.
		/// </summary>
		internal enum QueryCategory {
			BYTE_ARRAY
		}

		/// <summary>
		/// The value a WHERE clause gives the column with "column = value", looking through the
		/// conditions joined by AND; null when it gives none.
		/// </summary>
		public static string GetCriteriaValue(SqlConditionNode criteria, string columnName) {
			SqlCriteria single = criteria as SqlCriteria;
			if (single != null) {
				SqlColumn column = single.GetLeft() as SqlColumn;
				if (column != null && single.GetOperator() == ComparisonType.EQUAL
					&& string.Equals(column.GetColumnName(), columnName, StringComparison.OrdinalIgnoreCase)
					&& single.GetRight() != null) {
					return single.GetRight().Evaluate().GetValueAsString(null);
				}
				return null;
			}
			SqlCondition both = criteria as SqlCondition;
			if (both != null && both.GetLogicOp() == SqlLogicalOperator.And) {
				return GetCriteriaValue(both.GetLeft(), columnName) ?? GetCriteriaValue(both.GetRight(), columnName);
			}
			return null;
		}

		public static string Qh(SqlConditionNode criteria, string columnName) {
			return GetCriteriaValue(criteria, columnName);
		}

		/// <summary>
		/// How a column of the type (a DbType number) is written in a JSON body: booleans and
		/// numbers as themselves, anything else as the fallback.
		/// </summary>
		public static ColumnValueType ToValueType(int dataType, ColumnValueType fallback) {
			switch (dataType) {
				case 3:
					return ColumnValueType.Boolean;
				case 2: case 4: case 7: case 8: case 10: case 11: case 12: case 14: case 15: case 18: case 19: case 20: case 21:
					return ColumnValueType.Number;
				default:
					return fallback == ColumnValueType.Default ? ColumnValueType.String : fallback;
			}
		}

		/// <summary>
		/// "name=value;name=value" as a dictionary (names ignore case).
		/// </summary>
		public static ObjectDictionary ParseProperties(string text) {
			ObjectDictionary result = new ObjectDictionary();
			ConnectionStringReader reader = new ConnectionStringReader(text);
			ConnectionStringPair pair;
			while ((pair = reader.ReadNext()) != null) {
				result.Put(pair.Key, pair.Value);
			}
			return result;
		}

		public static string GetStatementName(StatementType type) {
			return type.ToString();
		}

		public static bool IsQueryStatement(SqlStatement statement) {
			return statement is SqlQueryStatement;
		}

		/// <summary>
		/// The columns of the table as the connection lists them.
		/// </summary>
		public static ColumnGroup GetColumns(DevOpsConnection connection, string tableName) {
			return new ColumnGroup(connection.GetColumns(null, null, tableName));
		}
	}
}
