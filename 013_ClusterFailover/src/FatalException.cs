using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>A failure of the server or channel itself; the cluster may switch away from it.</summary>
  internal class FatalException : DataAccessException {
    public FatalException(string source, string message) : this(source, message, null) {
    }

    public FatalException(string source, string message, Exception inner) : base(source, message, inner) {
    }
  }
}
