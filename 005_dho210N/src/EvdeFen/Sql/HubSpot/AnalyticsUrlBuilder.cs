using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class AnalyticsUrlBuilder {
    public static dynamic Reset(params object[] a) { return null; }
    public static dynamic GetGranularityIndex(params object[] a) { return null; }
    public static dynamic SetDimension(params object[] a) { return null; }
    public static dynamic SetFilters(params object[] a) { return null; }
  }
}
