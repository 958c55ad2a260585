using System;

namespace Cluster.Failover {
  /// <summary>Every channel of the cluster is blocked, so none can be selected.</summary>
  internal class NoChannelAvailableException : Exception {
    public NoChannelAvailableException(Exception cause) : base("No transport channel is available.", cause) {
    }
  }
}
