using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class Ug {
    public dynamic M(params object[] a) { return null; }
    public dynamic b(params object[] a) { return null; }
    public dynamic k(params object[] a) { return null; }
    public dynamic p(params object[] a) { return null; }
  }
}
