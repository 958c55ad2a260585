using System;

namespace dho210N {
  /// <summary>The call's result counts, which the data connection reports as the rows affected.</summary>
  internal class FQx {
    /// <summary>Records how many rows the call affected ("affectedrows" in the context).</summary>
    public static void M(FaC context, int count) {
      context.Qs("affectedrows", count);
    }
    public static dynamic t(params object[] a) { return null; }
  }
}
