using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class DataStreamer {
    public dynamic Push(params object[] a) { return null; }
    public dynamic GetContent(params object[] a) { return null; }
  }
}
