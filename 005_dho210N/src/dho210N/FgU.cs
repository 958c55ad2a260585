using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class FgU {
    public FgU(params object[] a){}
    public FgU(){}
  }
}
