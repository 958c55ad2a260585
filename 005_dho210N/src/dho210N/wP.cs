using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class wP {
    public wP(params object[] a){} public wP(){}
    public dynamic t(params object[] a) { return null; }
    public dynamic Q(params object[] a) { return null; }
    public dynamic X(params object[] a) { return null; }
  }
}
