using System;

namespace rds210v {
  /// <summary>
  /// Node id of this machine, as ProviderInfo reports it for "NodeId".
  /// </summary>
  internal static class ThN {
    public static string R() {
      return Environment.MachineName;
    }
  }
}
