using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class Fb {
    public Fb(params object[] a){} public Fb(){}
    public dynamic E(params object[] a) { return null; }
    public dynamic L(params object[] a) { return null; }
    public dynamic X(params object[] a) { return null; }
  }
}
