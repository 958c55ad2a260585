using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What the formulas of a statement are evaluated against on the client: the connection, the
	/// statement (whose functions the connection resolves), the converters of values (to a type,
	/// and to the client's culture), the comparer of values, and the result set whose current row
	/// is read (Attach; GetRowNumber is its row, from 1; ClearRowState lets it go).
	/// </summary>
	internal class ContextSettings : FormulaEvaluationContext {
		private readonly DataConnection connection;
		private readonly SqlStatement statement;
		private readonly ColumnInfo[] columns;
		private readonly ValueConverter2 converter = new ValueConverter2();
		private IResultSet rows;

		public ContextSettings(DataConnection connection, SqlStatement statement, ColumnInfo[] columns) {
			this.connection = connection;
			this.statement = statement;
			this.columns = columns ?? new ColumnInfo[0];
		}

		public override IDataConnection GetConnection() {
			return connection;
		}

		public override IValueConverter GetConverter() {
			return converter;
		}

		public override IValueConverter GetClientConverter() {
			return converter;
		}

		public override IValueComparer GetComparer() {
			return new ValueComparer();
		}

		public override IFunction GetFunction(SqlFormulaColumn column) {
			DevOpsConnection devOps = connection == null ? null : connection.AsConnection();
			IFunctionResolver resolver = devOps == null ? null : devOps.GetFunctionResolver(statement);
			return resolver == null ? null : resolver.ResolveFunction(column);
		}

		public void Attach(IResultSet resultSet) {
			rows = resultSet;
		}

		/// <summary>The number of the attached result set's current row, from 1.</summary>
		public object GetRowNumber() {
			StatementResultSet statementRows = rows as StatementResultSet;
			return statementRows == null ? 0 : statementRows.GetRowIndex() + 1;
		}

		public void ClearRowState() {
			rows = null;
		}

		/// <summary>
		/// Compares two values: numbers as numbers, dates as dates, anything else as text
		/// (ignoring case); a null is equal only to a null.
		/// </summary>
		private sealed class ValueComparer : IValueComparer {
			public bool Compare(object left, object right, ComparisonType comparison) {
				if (comparison == ComparisonType.IS_NULL) return left == null;
				if (comparison == ComparisonType.IS_NOT_NULL) return left != null;
				if (left == null || right == null) {
					return comparison == ComparisonType.EQUAL ? left == right : comparison == ComparisonType.NOT_EQUAL && left != right;
				}
				int order = Order(left, right);
				switch (comparison) {
					case ComparisonType.EQUAL: return order == 0;
					case ComparisonType.NOT_EQUAL: return order != 0;
					case ComparisonType.BIGGER: return order > 0;
					case ComparisonType.BIGGER_EQUAL: return order >= 0;
					case ComparisonType.SMALLER: return order < 0;
					case ComparisonType.SMALLER_EQUAL: return order <= 0;
					default: return false;
				}
			}

			private static int Order(object left, object right) {
				IntervalValue leftDate = left as IntervalValue;
				IntervalValue rightDate = right as IntervalValue;
				if (leftDate != null && rightDate != null) {
					return leftDate.CompareTo(rightDate);
				}
				decimal l, r;
				if (decimal.TryParse(Convert.ToString(left, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out l)
					&& decimal.TryParse(Convert.ToString(right, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out r)) {
					return l.CompareTo(r);
				}
				return string.Compare(Convert.ToString(left, System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(right, System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
			}
		}
		internal dynamic k(EvdeFen.Sql.DbOptions a0, string a1) { throw new NotImplementedException("ContextSettings.k"); }
	}
}
