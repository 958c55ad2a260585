using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The transaction state of a connection.
  /// </summary>
  internal class TransactionInfo {
  }
}
