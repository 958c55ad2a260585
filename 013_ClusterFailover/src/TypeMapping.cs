using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Maps source data-type names to the engine's types.
  /// </summary>
  internal class TypeMapping {
  }
}
