using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class OAuthSettings {
    public static dynamic Create(params object[] a) { return null; }
    public dynamic SetVersion(params object[] a) { return null; }
  }
}
