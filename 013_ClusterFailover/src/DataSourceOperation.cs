namespace Cluster.Failover {
  /// <summary>The operations a data source may refuse: Q is EXECUTE.</summary>
  internal enum DataSourceOperation {
    Q
  }
}
