using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FFU {
    public FFU(params object[] a){} public FFU(){}
    public static dynamic JF;
  }
}
