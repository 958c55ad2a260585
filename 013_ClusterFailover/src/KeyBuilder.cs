namespace Cluster.Failover {
  /// <summary>The key of a table by catalog, schema and name.</summary>
  internal static class KeyBuilder {
    public static string TableKey(string catalog, string schema, string table) {
      return catalog + "." + schema + "." + table;
    }
  }
}
