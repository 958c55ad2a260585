using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The options of the commands of a connection.
  /// </summary>
  internal class CommandOptions {
  }
}
