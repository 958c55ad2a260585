using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FPF : dho210N.HubSpotScriptItem {
    public dynamic Get(params object[] a) { return null; }
    public dynamic GetNames(params object[] a) { return null; }
    public dynamic Set(params object[] a) { return null; }
    public dynamic GetValues(params object[] a) { return null; }
  }
}
