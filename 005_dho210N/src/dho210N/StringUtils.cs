using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class StringUtils {
    public static dynamic Substring(params object[] a) { return null; }
    public static dynamic AreEqual(params object[] a) { return null; }
  }
}
