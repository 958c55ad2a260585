namespace Cluster.Failover {
  /// <summary>The script that binds a local procedure's results (a ".rsb" resource).</summary>
  internal sealed class ResultSource {
  }
}
