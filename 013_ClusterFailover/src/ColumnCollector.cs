namespace Cluster.Failover {
  /// <summary>Collects the columns a local procedure outputs.</summary>
  internal sealed class ColumnCollector {
  }
}
