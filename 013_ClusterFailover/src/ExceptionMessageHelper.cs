using System;

namespace Cluster.Failover {
  /// <summary>The text an error is reported with.</summary>
  internal static class ExceptionMessageHelper {
    public static string GetMessage(Exception error) {
      return StringHelper2.GetMessage(error);
    }
  }
}
