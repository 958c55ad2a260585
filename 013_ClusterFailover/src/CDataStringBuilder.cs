using System;
using System.Text;

namespace Cluster.Failover {
  /// <summary>
  /// Joins keyword/value pairs into connection-string text, quoting a value that holds ';', '=',
  /// a quote or outer spaces so that ConnectionStringParser reads it back unchanged.
  /// </summary>
  internal sealed class CDataStringBuilder {
    private readonly StringBuilder text = new StringBuilder();

    public void Add(string key, string value) {
      if (text.Length > 0)
        text.Append(';');
      text.Append(key).Append('=');
      if (value == null)
        return;
      bool quote = value.IndexOfAny(new char[] { ';', '=', '\'', '"' }) >= 0 || value.Trim().Length != value.Length;
      if (quote)
        text.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
      else
        text.Append(value);
    }

    public string BuildString() {
      return text.ToString();
    }
  }
}
