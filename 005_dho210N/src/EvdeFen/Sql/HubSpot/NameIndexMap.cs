using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class NameIndexMap {
    public dynamic ContainsKey(params object[] a) { return null; }
    public dynamic Put(params object[] a) { return null; }
    public dynamic Get(params object[] a) { return null; }
  }
}
