namespace Cluster.Failover {
  /// <summary>Positional access to a list's items.</summary>
  internal interface ListAccessor<T> {
    T Get(int index);
  }
}
