using System;

namespace dho210N {
  /// <summary>The call's result counts, which the data connection reports as the rows affected.</summary>
  internal class CallResults {
    /// <summary>Records how many rows the call affected ("affectedrows" in the context).</summary>
    public static void M(HubSpotOperationContext context, int count) {
      context.SetObject("affectedrows", count);
    }
    /// <summary>Outputs the rows a handler kept, each as a row of the call's result.</summary>
    public static void t(HubSpotOperationContext context, System.Collections.Generic.IEnumerable<HubSpotScriptItem> rows) {
      foreach (HubSpotScriptItem row in rows)
        context.PushItem(row);
    }
  }
}
