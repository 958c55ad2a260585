using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The type name a column is reported with.</summary>
  internal static class TypeMapper {
    public static string GetTypeName(ColumnInfo column, TypeMapping mapping) {
      return column.GetDataTypeName();
    }
  }
}
