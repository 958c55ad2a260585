using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class Fdw {
    public static dynamic L(params object[] a) { return null; }
  }
}
