using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Copies of metadata records' extra information.</summary>
  internal static class InfoUtilities {
    /// <summary>A copy of a column's extra information, as name/value pairs.</summary>
    public static IList<string> CloneExtraInfo(ColumnInfo column) {
      IList<string> extras = column.GetExtraInfos();
      return extras == null ? null : new List<string>(extras);
    }
  }
}
