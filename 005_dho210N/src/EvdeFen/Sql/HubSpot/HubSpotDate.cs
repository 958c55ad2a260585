using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class HubSpotDate {
    public static dynamic Parse(params object[] a) { return null; }
    public dynamic AddDays(params object[] a) { return null; }
  }
}
