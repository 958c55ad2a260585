using System;
using System.Data;

namespace cos210O {
	/// <summary>
	/// EDM type names: of an engine data type (a), of a SQL type name (X), and the wider of two (y).
	/// </summary>
	internal static class EdmTypeNames {
		private static readonly string[] widening = { "Edm.Byte", "Edm.Int16", "Edm.Int32", "Edm.Int64", "Edm.Single", "Edm.Double", "Edm.Decimal" };

		/// <summary>The EDM type of an engine data type number (a DbType).</summary>
		public static string a(int dataType) {
			switch ((DbType)dataType) {
				case DbType.Boolean: return "Edm.Boolean";
				case DbType.Byte: return "Edm.Byte";
				case DbType.Int16: return "Edm.Int16";
				case DbType.Int32: return "Edm.Int32";
				case DbType.Int64: return "Edm.Int64";
				case DbType.Single: return "Edm.Single";
				case DbType.Double: return "Edm.Double";
				case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return "Edm.Decimal";
				case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return "Edm.DateTime";
				case DbType.DateTimeOffset: return "Edm.DateTimeOffset";
				case DbType.Time: return "Edm.Time";
				case DbType.Guid: return "Edm.Guid";
				case DbType.Binary: return "Edm.Binary";
			}
			return "Edm.String";
		}

		/// <summary>The EDM type of a SQL type name (int, bigint, varchar, datetime...).</summary>
		public static string X(string sqlType) {
			switch ((sqlType ?? "").Trim().ToLowerInvariant()) {
				case "bit": case "bool": case "boolean": return "Edm.Boolean";
				case "tinyint": return "Edm.Byte";
				case "smallint": return "Edm.Int16";
				case "int": case "integer": return "Edm.Int32";
				case "bigint": case "long": return "Edm.Int64";
				case "real": case "float": return "Edm.Single";
				case "double": return "Edm.Double";
				case "decimal": case "numeric": case "money": return "Edm.Decimal";
				case "date": case "datetime": case "timestamp": return "Edm.DateTime";
				case "datetimeoffset": return "Edm.DateTimeOffset";
				case "time": return "Edm.Time";
				case "uniqueidentifier": case "guid": return "Edm.Guid";
				case "binary": case "varbinary": return "Edm.Binary";
			}
			return "Edm.String";
		}

		/// <summary>The wider of two EDM types: the numeric type that holds both, else the first given.</summary>
		public static string y(string first, string second) {
			int a = Array.FindIndex(widening, t => string.Equals(t, first, StringComparison.OrdinalIgnoreCase));
			int b = Array.FindIndex(widening, t => string.Equals(t, second, StringComparison.OrdinalIgnoreCase));
			if (a >= 0 && b >= 0) {
				return widening[Math.Max(a, b)];
			}
			return string.IsNullOrEmpty(first) ? second : first;
		}
	}
}
