using System;

namespace Cluster.Failover {
  /// <summary>The cluster is not set up: a part it needs is missing.</summary>
  internal class ClusterConfigException : Exception {
    public ClusterConfigException(string source, string message) : base(message) {
      this.Source = source;
    }
  }
}
