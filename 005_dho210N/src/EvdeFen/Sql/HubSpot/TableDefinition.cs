using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class TableDefinition {
    public dynamic GetColumns(params object[] a) { return null; }
    public dynamic GetColumnExtraInfo(params object[] a) { return null; }
  }
}
