using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The options of a connection.
  /// </summary>
  internal class ConnectionOptions {
  }
}
