using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The connection's metadata cache and event sink.
  /// </summary>
  internal class EventSink {
  }
}
