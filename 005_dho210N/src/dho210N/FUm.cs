using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FUm {
    public dynamic I(params object[] a) { return null; }
  }
}
