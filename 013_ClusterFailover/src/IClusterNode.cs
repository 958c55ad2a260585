using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// A node of the cluster: told of channel events.
  /// </summary>
  internal interface IClusterNode {
  }
}
