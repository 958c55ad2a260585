namespace Cluster.Failover {
  /// <summary>The API a connection reads as its schema (its Schema property).</summary>
  internal enum SchemaType {
    Accounting,
    Assets,
    Files,
    Payroll,
    Projects
  }
}
