using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The last error of a connection.
  /// </summary>
  internal class ErrorInfo {
  }
}
