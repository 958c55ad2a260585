namespace Cluster.Failover {
  /// <summary>How indexes are read for a system table (flags as the callers set them).</summary>
  internal sealed class IndexQueryOptions {
    public bool S;
    public bool L;
    public bool n;
    public bool M;
  }
}
