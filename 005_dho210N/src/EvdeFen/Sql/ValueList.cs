using System;

namespace EvdeFen.Sql {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class ValueList {
    public dynamic Size(params object[] a) { return null; }
    public dynamic Get(params object[] a) { return null; }
    public dynamic Set(params object[] a) { return null; }
    public dynamic SetSize(params object[] a) { return null; }
    public dynamic Add(params object[] a) { return null; }
  }
}
