using System.Collections.Generic;
using System.Text;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Collects key/value pairs in the order first set (a repeated key keeps its place and takes the
  /// last value) and writes them as "key=value;" text, quoting values that need it.
  /// </summary>
  internal class CDataConnectionString {
    private readonly List<string> keys = new List<string>();
    private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public void setValue(string key, string value) {
      if (!values.ContainsKey(key))
        keys.Add(key);
      values[key] = value;
    }

    public string getConnectionString() {
      StringBuilder sb = new StringBuilder();
      foreach (string key in keys) {
        string value = values[key] ?? "";
        if (value.IndexOfAny(new char[] { ';', '\'', '"' }) >= 0 || value != value.Trim())
          value = "\"" + value.Replace("\"", "\"\"") + "\"";
        sb.Append(key).Append('=').Append(value).Append(';');
      }
      return sb.ToString();
    }
  }
}
