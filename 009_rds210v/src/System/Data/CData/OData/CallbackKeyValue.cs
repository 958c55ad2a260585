namespace System.Data.CData.OData {
  /// <summary>One parsed pair of a connection string.</summary>
  internal class CallbackKeyValue {
    public string Key;
    public string Value;

    public CallbackKeyValue(string key, string value) {
      Key = key;
      Value = value;
    }
  }
}
