using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class Us : Exception {
    public Us(params object[] a){}
    public Us(){}
  }
}
