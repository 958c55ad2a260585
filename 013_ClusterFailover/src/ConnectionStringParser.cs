using System;
using System.Text;

namespace Cluster.Failover {
  /// <summary>
  /// Reads connection-string text "key=value;key2='quoted;value'" one pair at a time. Values may be
  /// quoted with ' or " (a doubled quote inside stands for one); keys and unquoted values are
  /// trimmed. Empty segments are skipped.
  /// </summary>
  internal sealed class ConnectionStringParser {
    private readonly string text;
    private int position;

    public ConnectionStringParser(string text) {
      this.text = text ?? "";
    }

    /// <summary>Returns the next pair, or null once the text is used up.</summary>
    public ConnectionStringPair RemoveNext() {
      while (position < text.Length) {
        int start = position;
        int eq = text.IndexOf('=', position);
        int semi = text.IndexOf(';', position);
        if (eq < 0 || (semi >= 0 && semi < eq)) {
          // A segment without '=' is a keyword with no value.
          int end = semi < 0 ? text.Length : semi;
          string bare = text.Substring(start, end - start).Trim();
          position = end + 1;
          if (bare.Length == 0)
            continue;
          return new ConnectionStringPair(bare, null);
        }
        string key = text.Substring(start, eq - start).Trim();
        position = eq + 1;
        string value = ReadValue();
        if (key.Length == 0)
          continue;
        return new ConnectionStringPair(key, value);
      }
      return null;
    }

    private string ReadValue() {
      while (position < text.Length && char.IsWhiteSpace(text[position]))
        position++;
      if (position < text.Length && (text[position] == '\'' || text[position] == '"')) {
        char quote = text[position++];
        StringBuilder value = new StringBuilder();
        while (position < text.Length) {
          char c = text[position++];
          if (c == quote) {
            if (position < text.Length && text[position] == quote) {
              value.Append(quote);
              position++;
              continue;
            }
            break;
          }
          value.Append(c);
        }
        int semi = text.IndexOf(';', position);
        position = semi < 0 ? text.Length : semi + 1;
        return value.ToString();
      }
      int end = text.IndexOf(';', position);
      if (end < 0)
        end = text.Length;
      string plain = text.Substring(position, end - position).Trim();
      position = end + 1;
      return plain;
    }
  }
}
