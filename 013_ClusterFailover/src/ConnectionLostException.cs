using System;

namespace Cluster.Failover {
  /// <summary>The connection to the server was lost during a call; the call may be retried.</summary>
  internal class ConnectionLostException : RetryableException {
    public ConnectionLostException(string message) : base("Connection", message) {
    }

    public ConnectionLostException(string message, Exception inner) : base("Connection", message, inner) {
    }
  }
}
