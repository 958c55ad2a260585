namespace Cluster.Failover {
  /// <summary>Whether the part prints its debugging output (the normalization steps); off.</summary>
  internal static class DebugSettings {
    public static bool Enabled = false;
  }
}
