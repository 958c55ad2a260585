using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class SqlErrors {
    public static dynamic Create(params object[] a) { return null; }
  }
}
