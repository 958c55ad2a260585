namespace Cluster.Failover {
  /// <summary>How procedure parameters are read for a system table (flags as the callers set them).</summary>
  internal sealed class ProcedureQueryOptions {
    public bool R;
    public bool X;
    public bool N;
    public bool E;
  }
}
