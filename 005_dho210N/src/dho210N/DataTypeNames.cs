using System;
using System.Data;

namespace dho210N {
  /// <summary>The type names of the column data types (the DbType values that ColumnInfo carries).</summary>
  internal class DataTypeNames {
    public static string A(int dataType) {
      switch ((DbType)dataType) {
        case DbType.Int16: case DbType.Int32: return "int";
        case DbType.Int64: return "long";
        case DbType.Double: case DbType.Single: return "double";
        case DbType.Decimal: case DbType.Currency: return "decimal";
        case DbType.Boolean: return "boolean";
        case DbType.DateTime: case DbType.DateTimeOffset: return "datetime";
        case DbType.Date: return "date";
        default: return "string";
      }
    }
  }
}
