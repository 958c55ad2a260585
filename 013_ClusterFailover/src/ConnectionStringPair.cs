namespace Cluster.Failover {
  /// <summary>One keyword and its value, as read from connection-string text.</summary>
  internal sealed class ConnectionStringPair {
    public string Key;
    public string Value;

    public ConnectionStringPair(string key, string value) {
      Key = key;
      Value = value;
    }
  }
}
