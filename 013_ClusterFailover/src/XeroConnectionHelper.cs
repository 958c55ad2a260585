using System;

namespace Cluster.Failover {
  /// <summary>Checks on values the connection passes to the API.</summary>
  internal static class XeroConnectionHelper {
    /// <summary>True when the text is a GUID, as tenant ids are.</summary>
    public static bool IsValidGuid(string value) {
      Guid parsed;
      return value != null && Guid.TryParse(value.Trim(), out parsed);
    }
  }
}
