using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class zV {
    public dynamic L(params object[] a) { return null; }
    public dynamic C(params object[] a) { return null; }
    public dynamic r(params object[] a) { return null; }
  }
}
