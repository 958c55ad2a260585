using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Told of the connection's failures.
  /// </summary>
  internal interface IConnectionFailureHandler {
  }
}
