using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class FKx {
    public FKx(params object[] a){}
    public FKx(){}
  }
}
