using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class wz {
    public wz(params object[] a){} public wz(){}
    public dynamic Yj(params object[] a) { return null; }
    public dynamic u(params object[] a) { return null; }
    public dynamic bY(params object[] a) { return null; }
  }
}
