namespace Cluster.Failover {
  /// <summary>A customised column of a system table.</summary>
  internal sealed class ColumnDefinition {
    public string Name;
  }
}
