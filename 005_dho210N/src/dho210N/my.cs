using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class my {
    public dynamic g(params object[] a) { return null; }
    public dynamic D(params object[] a) { return null; }
    public dynamic I(params object[] a) { return null; }
    public dynamic r(params object[] a) { return null; }
    public dynamic w(params object[] a) { return null; }
    public dynamic yv(params object[] a) { return null; }
  }
}
