using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Data type names and numbers (System.Data.DbType numbers): n reads a type name (script
	/// xs:type or SQL type) as its number, T and GetTypeName give a number's name, GetColumnSizes
	/// the default size, precision and scale of a type. Also the DUAL table (y, v, J) and the
	/// records built from script rows: a procedure parameter (Y) and the extension columns (J).
	/// </summary>
	internal static class TypeNameMapper {
		private static readonly Dictionary<string, int> numbers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) {
			{ "string", 16 }, { "varchar", 16 }, { "nvarchar", 16 }, { "char", 16 }, { "nchar", 16 }, { "text", 16 }, { "longvarchar", 16 }, { "xml", 16 },
			{ "int", 11 }, { "integer", 11 }, { "int32", 11 },
			{ "long", 12 }, { "bigint", 12 }, { "int64", 12 },
			{ "short", 10 }, { "smallint", 10 }, { "int16", 10 },
			{ "byte", 2 }, { "tinyint", 2 },
			{ "bool", 3 }, { "boolean", 3 }, { "bit", 3 },
			{ "datetime", 6 }, { "timestamp", 6 }, { "datetime2", 6 }, { "datetimeoffset", 6 },
			{ "date", 5 }, { "time", 17 },
			{ "decimal", 7 }, { "numeric", 7 }, { "money", 7 },
			{ "double", 8 }, { "float", 8 },
			{ "real", 15 }, { "single", 15 },
			{ "binary", 1 }, { "varbinary", 1 }, { "bytearray", 1 }, { "blob", 1 },
			{ "guid", 9 }, { "uuid", 9 }, { "uniqueidentifier", 9 }
		};

		/// <summary>The number of the type name; text (16) for a name it does not know.</summary>
		public static int n(string typeName) {
			int number;
			return typeName != null && numbers.TryGetValue(typeName.Trim(), out number) ? number : 16;
		}

		/// <summary>The name of the type number, as the scripts write it.</summary>
		public static string T(int dataType) {
			switch (dataType) {
				case 1: return "binary";
				case 2: return "tinyint";
				case 3: return "bool";
				case 5: return "date";
				case 6: return "datetime";
				case 7: return "decimal";
				case 8: return "double";
				case 9: return "uuid";
				case 10: return "smallint";
				case 11: return "int";
				case 12: return "long";
				case 15: return "float";
				case 17: return "time";
				default: return "string";
			}
		}

		public static string GetTypeName(int dataType) {
			return T(dataType);
		}

		/// <summary>The binary type of a type name: 1 for binary types, -1 for the others.</summary>
		public static int O(string typeName) {
			return n(typeName) == 1 ? 1 : -1;
		}

		/// <summary>
		/// Size, precision and scale of the type: the ones given, else the type's defaults.
		/// </summary>
		public static int[] GetColumnSizes(IDataConnection connection, int dataType, string size, string precision, string scale, bool isKey) {
			int[] sizes;
			switch (dataType) {
				case 2: sizes = new[] { 3, 3, 0 }; break;
				case 3: sizes = new[] { 1, 1, 0 }; break;
				case 5: sizes = new[] { 10, 10, 0 }; break;
				case 6: sizes = new[] { 23, 23, 3 }; break;
				case 7: sizes = new[] { 38, 38, 10 }; break;
				case 8: sizes = new[] { 15, 15, 0 }; break;
				case 9: sizes = new[] { 36, 0, 0 }; break;
				case 10: sizes = new[] { 5, 5, 0 }; break;
				case 11: sizes = new[] { 10, 10, 0 }; break;
				case 12: sizes = new[] { 19, 19, 0 }; break;
				case 15: sizes = new[] { 7, 7, 0 }; break;
				case 17: sizes = new[] { 12, 12, 3 }; break;
				default: sizes = new[] { isKey ? 255 : 2000, 0, 0 }; break;
			}
			int value;
			if (size != null && int.TryParse(size, out value)) sizes[0] = value;
			if (precision != null && int.TryParse(precision, out value)) sizes[1] = value;
			if (scale != null && int.TryParse(scale, out value)) sizes[2] = value;
			return sizes;
		}

		/// <summary>Whether the table is DUAL, the one-row table of queries without a table.</summary>
		public static bool y(string catalog, string schema, string table) {
			return string.IsNullOrEmpty(catalog) && string.IsNullOrEmpty(schema) && string.Equals(table, "DUAL", StringComparison.OrdinalIgnoreCase);
		}

		public static bool v(string catalog, string schema, string table) {
			return y(catalog, schema, table);
		}

		/// <summary>The column of DUAL: DUMMY, one character of text.</summary>
		public static ColumnInfo[] J(string catalog, string schema, string table) {
			return new[] { new ColumnInfo(0, catalog, schema, table, "DUMMY", 16, -1, 1, 0, 0, false, false, false, true, true, false, false, null, null, new List<string>()) };
		}

		/// <summary>
		/// The columns a script lists in its info (info:name, info:type, info:desc), in order.
		/// </summary>
		public static ColumnGroup J(ItemList<DataRow2> rows, DataConnection connection) {
			ColumnGroup columns = new ColumnGroup();
			for (int i = 0; i < rows.GetCount(); i++) {
				DataRow2 row = rows.ItemAt(i);
				string name = row.Dz("info:name");
				if (string.IsNullOrEmpty(name)) {
					continue;
				}
				int dataType = n(row.Dz("info:type"));
				int[] sizes = GetColumnSizes(null, dataType, row.Dz("info:columnsize"), null, null, false);
				columns.Add(new ColumnInfo(columns.Size(), null, null, null, name, dataType, -1, sizes[0], sizes[1], sizes[2], false, false, false, true, true, false, false, row.Dz("info:desc"), null, new List<string>()));
			}
			return columns;
		}

		/// <summary>
		/// A procedure parameter from its script row: the direction (IN, OUT, INOUT, RETURN or
		/// their Input/Output/InputOutput/ReturnValue names) and the type by name.
		/// </summary>
		public static SpParameterInfo Y(string catalog, string schema, string procedure, string parameterName, string direction, bool isNullable, bool isRequired, string dataTypeName, string columnSize, string numericScale, string description, int ordinal, ItemList<string> properties) {
			int paramType;
			switch ((direction ?? "IN").Trim().ToUpperInvariant()) {
				case "OUT": case "OUTPUT": paramType = 1; break;
				case "INOUT": case "INPUTOUTPUT": paramType = 2; break;
				case "RETURN": case "RETURNVALUE": paramType = 5; break;
				default: paramType = 0; break;
			}
			int dataType = n(dataTypeName);
			int[] sizes = GetColumnSizes(null, dataType, columnSize, null, numericScale, false);
			return new SpParameterInfo(ordinal, null, catalog, schema, procedure, parameterName, paramType, dataType, sizes[0], sizes[1], sizes[2], isNullable, isRequired, dataTypeName, description, properties == null ? new List<string>() : new List<string>(properties));
		}
		internal static dynamic b(params object[] args) { throw new NotImplementedException("TypeNameMapper.b"); }
		internal static dynamic m { get; set; }
		internal static dynamic G(string a0) { throw new NotImplementedException("TypeNameMapper.G"); }
	}
}
