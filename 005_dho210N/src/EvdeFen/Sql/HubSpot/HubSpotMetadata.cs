using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class HubSpotMetadata {
    public static dynamic GetTableInfo(params object[] a) { return null; }
    public static dynamic GetTable(params object[] a) { return null; }
    public static dynamic GetColumns(params object[] a) { return null; }
    public static dynamic GetCriteriaValue(params object[] a) { return null; }
  }
}
