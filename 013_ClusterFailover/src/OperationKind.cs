namespace Cluster.Failover {
  /// <summary>What a call of the data-access chain does: read metadata or run a query.</summary>
  internal enum OperationKind {
    Metadata,
    Query
  }
}
