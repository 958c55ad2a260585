using System;
using System.Data;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Type and behaviour conversions between ADO.NET and the engine: data types are
	/// System.Data.DbType numbers.
	/// </summary>
	internal static class TypeConversions {
		/// <summary>The engine's behaviour flags of a CommandBehavior.</summary>
		public static int d(CommandBehavior behavior) {
			return (int)behavior;
		}

		/// <summary>The DbType of a CLR type.</summary>
		public static DbType U(Type type) {
			if (type == null) {
				return DbType.Object;
			}
			if (type == typeof(StatementDateTime)) {
				return DbType.DateTime;
			}
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.SByte: return DbType.SByte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.UInt16: return DbType.UInt16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.UInt32: return DbType.UInt32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.UInt64: return DbType.UInt64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				case TypeCode.String: return DbType.String;
			}
			if (type == typeof(Guid)) {
				return DbType.Guid;
			}
			if (type == typeof(byte[])) {
				return DbType.Binary;
			}
			if (type == typeof(TimeSpan)) {
				return DbType.Time;
			}
			return DbType.Object;
		}

		/// <summary>The DbType of an engine data type number.</summary>
		public static DbType G(int dataType) {
			return Enum.IsDefined(typeof(DbType), dataType) ? (DbType)dataType : DbType.Object;
		}

		/// <summary>The CLR type of an engine data type number.</summary>
		public static Type p(int dataType) {
			switch (G(dataType)) {
				case DbType.Boolean: return typeof(bool);
				case DbType.Byte: return typeof(byte);
				case DbType.SByte: return typeof(sbyte);
				case DbType.Int16: return typeof(short);
				case DbType.UInt16: return typeof(ushort);
				case DbType.Int32: return typeof(int);
				case DbType.UInt32: return typeof(uint);
				case DbType.Int64: return typeof(long);
				case DbType.UInt64: return typeof(ulong);
				case DbType.Single: return typeof(float);
				case DbType.Double: return typeof(double);
				case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return typeof(decimal);
				case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return typeof(DateTime);
				case DbType.Time: return typeof(TimeSpan);
				case DbType.Guid: return typeof(Guid);
				case DbType.Binary: return typeof(byte[]);
				case DbType.String: case DbType.StringFixedLength: case DbType.AnsiString: case DbType.AnsiStringFixedLength: return typeof(string);
			}
			return typeof(object);
		}

		/// <summary>The column name of a formula: its text.</summary>
		public static string c(SqlFormulaColumn formula) {
			return formula == null ? null : formula.ToString();
		}
	}
}
