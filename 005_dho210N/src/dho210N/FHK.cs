using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FHK {
    public FHK(params object[] a){} public FHK(){}
    public dynamic M(params object[] a) { return null; }
    public dynamic w(params object[] a) { return null; }
    public dynamic L(params object[] a) { return null; }
    public dynamic Y(params object[] a) { return null; }
    public dynamic b(params object[] a) { return null; }
  }
}
