using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class waV {
    public dynamic yv(params object[] a) { return null; }
    public dynamic b(params object[] a) { return null; }
    public dynamic L(params object[] a) { return null; }
    public dynamic I(params object[] a) { return null; }
  }
}
