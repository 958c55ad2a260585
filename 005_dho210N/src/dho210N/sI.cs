using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class sI {
    public dynamic fG(params object[] a) { return null; }
    public dynamic cm(params object[] a) { return null; }
    public dynamic cx(params object[] a) { return null; }
    public dynamic l;
    public dynamic I;
    public dynamic P;
  }
}
