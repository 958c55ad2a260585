using System;
using System.Data.Common;

namespace System.Data.CData.MicrosoftProject {
  /// <summary>
  /// Builds a connection string from key and value pairs, quoting each value as the connection
  /// string syntax needs.
  /// </summary>
  internal sealed class StringBuilder {
    private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

    public StringBuilder Append(string key, string value) {
      DbConnectionStringBuilder.AppendKeyValuePair(text, key, value);
      return this;
    }

    public override string ToString() {
      return text.ToString();
    }
  }
}
