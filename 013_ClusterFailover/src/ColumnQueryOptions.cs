namespace Cluster.Failover {
  /// <summary>How columns are read for a system table (flags as the callers set them).</summary>
  internal sealed class ColumnQueryOptions {
    public bool U;
    public bool E;
    public bool k;
    public bool Q;
    public bool x;
  }
}
