using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// A failure after which the call may be tried again, on the same server or, with a cluster, on
  /// another one.
  /// </summary>
  internal class RetryableException : DataAccessException {
    public RetryableException(string source, string message) : this(source, message, null) {
    }

    public RetryableException(string source, string message, Exception inner) : base(source, message, inner) {
    }
  }
}
