using System;
using EvdeFen.Cache;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Result sets of the rows a cache data access holds itself: N is the sys_datatypes table (a
	/// row per data type of the database: its name, type code, largest size, create format and
	/// parameters, engine name, fixed length, fixed precision, largest and smallest scale).
	/// </summary>
	internal static class ResultSetFactory {
		internal static readonly ColumnInfo[] N = new ColumnInfo[] {
			Column(0, "TypeName", 16),
			Column(1, "DataType", 11),
			Column(2, "ColumnSize", 11),
			Column(3, "CreateFormat", 16),
			Column(4, "CreateParameters", 16),
			Column(5, "DataTypeName", 16),
			Column(6, "IsFixedLength", 3),
			Column(7, "IsFixedPrecisionScale", 3),
			Column(8, "MaximumScale", 16),
			Column(9, "MinimumScale", 16),
		};

		/// <summary>The rows (each a ChangeList of values) under the columns.</summary>
		internal static IResultSet O(ColumnInfo[] columns, ChangeList rows) {
			EvdeFen.Cache.EmptyResultSet result = new EvdeFen.Cache.EmptyResultSet(columns);
			for (int i = 0; i < rows.n(); i++) {
				ChangeList row = (ChangeList)rows.q(i);
				object[] values = new object[row.n()];
				for (int j = 0; j < values.Length; j++) {
					values[j] = row.q(j);
				}
				result.AddRow(values);
			}
			return result;
		}

		private static ColumnInfo Column(int ordinal, string name, int dataType) {
			return new ColumnInfo(ordinal, null, null, "sys_datatypes", name, dataType, 0, 0, 0, 0, false, false, false, true, true, false, false, null, null, null);
		}
	}
}
