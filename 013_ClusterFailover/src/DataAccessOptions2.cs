using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The options of the data-access chain.
  /// </summary>
  internal class DataAccessOptions2 {
  }
}
