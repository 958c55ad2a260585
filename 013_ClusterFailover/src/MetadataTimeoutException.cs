using System;

namespace Cluster.Failover {
  /// <summary>A metadata read that ran out of time; never swallowed by the system tables.</summary>
  internal class MetadataTimeoutException : Exception {
    public MetadataTimeoutException(string message) : base(message) {
    }
  }
}
