using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// One WHERE condition on a column that a request can send to the service: the column name,
	/// the value (as text), the comparison, the column's metadata and the table it is on. The
	/// one-letter members set (O name, a value, c comparison, n table) and read (b name, v value,
	/// w column, S table) the same fields.
	/// </summary>
	internal class ColumnCondition {
		private string name;
		private object value;
		private ComparisonType comparison;
		private ColumnInfo column;
		private SqlTable table;

		public ColumnCondition() {
		}

		public ColumnCondition(string name, object value, ComparisonType comparison, ColumnInfo column) {
			this.name = name;
			this.value = value;
			this.comparison = comparison;
			this.column = column;
		}

		public string GetName() { return name; }
		public object GetValue() { return value; }
		public ComparisonType GetComparison() { return comparison; }
		public ColumnInfo GetColumnInfo() { return column; }

		public void O(string columnName) { name = columnName; }
		public void a(string text) { value = text; }
		public void c(ComparisonType op) { comparison = op; }
		public void n(SqlTable on) { table = on; }
		public string b() { return name; }
		public string v() { return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
		public ColumnInfo w() { return column; }
		public SqlTable S() { return table; }
		public ComparisonType d() { return comparison; }
	}
}
