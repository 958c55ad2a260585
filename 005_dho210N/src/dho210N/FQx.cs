using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FQx {
    public static dynamic M(params object[] a) { return null; }
    public static dynamic t(params object[] a) { return null; }
  }
}
