using System;

namespace Cluster.Failover {
  /// <summary>The display size of a column by its type and length.</summary>
  internal sealed class TypeSizer {
    public int GetDisplaySize(int dbType, int length, bool isKey) {
      // Ints that are not a listed DbType fall to the default case.
      switch ((System.Data.DbType)dbType) {
        case System.Data.DbType.Boolean: return 5;
        case System.Data.DbType.Int32: return 11;
        case System.Data.DbType.Int64: return 20;
        case System.Data.DbType.Decimal: case System.Data.DbType.Double: return 24;
        case System.Data.DbType.Date: return 10;
        case System.Data.DbType.DateTime: return 23;
        // A positive length wins. Otherwise keys get 255 and other columns 2000; a key string of
        // length 0 gives 255.
        default: return length > 0 ? length : (isKey ? 255 : 2000);
      }
    }
  }
}
