using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>The rows of a result being built.</summary>
  internal sealed class ColumnList<T> : List<T> {
  }
}
