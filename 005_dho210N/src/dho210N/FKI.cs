using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKI {
    public static dynamic A(params object[] a) { return null; }
    public static dynamic a;
  }
}
