namespace System.Data.CData.HubSpot {
  /// <summary>One key=value pair of a connection string.</summary>
  internal class ConnectionStringToken {
    public ConnectionStringToken(string key, string value) {
      Key = key;
      Value = value;
    }

    public string Key { get; private set; }
    public string Value { get; private set; }
  }
}
