using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class CommandProperties {
    public dynamic GetCounterpartCount(params object[] a) { return null; }
    public dynamic GetItem(params object[] a) { return null; }
    public dynamic Set(params object[] a) { return null; }
    public dynamic OnPerformNextChildCall(params object[] a) { return null; }
    public dynamic GetConnection(params object[] a) { return null; }
  }
}
