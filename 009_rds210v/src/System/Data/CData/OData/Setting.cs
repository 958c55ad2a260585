namespace System.Data.CData.OData {
  /// <summary>One name=value pair of a settings string.</summary>
  internal class Setting {
    public string key;
    public string value;

    public Setting(string key, string value) {
      this.key = key;
      this.value = value;
    }
  }
}
