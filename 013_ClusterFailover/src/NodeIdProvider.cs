using System;

namespace Cluster.Failover {
  /// <summary>The id of this machine as the provider reports it: its machine name.</summary>
  internal static class NodeIdProvider {
    public static string p() {
      return Environment.MachineName;
    }
  }
}
