using System;
using System.Data;

namespace dho210N {
  /// <summary>The column data types the handlers compare against (ColumnInfo carries DbType values).</summary>
  internal class DataType {
    public const int DatetimeOffset = (int)DbType.DateTimeOffset;
    public const int Timestamp = (int)DbType.DateTime;
  }
}
