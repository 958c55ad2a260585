namespace System.Data.CData.HubSpot {
  /// <summary>One key and value read from a connection string.</summary>
  internal class CDataConnectionStringElement {
    public CDataConnectionStringElement(string key, string value) {
      Key = key;
      Value = value;
    }

    public string Key { get; private set; }
    public string Value { get; private set; }
  }
}
