using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class JavaString {
    public static dynamic Substring(params object[] a) { return null; }
    public static dynamic EqualsIgnoreCase(params object[] a) { return null; }
  }
}
