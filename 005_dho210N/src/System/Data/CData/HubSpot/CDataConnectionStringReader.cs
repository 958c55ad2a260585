using System.Text;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Reads "key=value;" chunks of a connection string. A value may be quoted with ' or " (a doubled
  /// quote inside stands for one); spaces around keys and unquoted values are dropped.
  /// </summary>
  internal class CDataConnectionStringReader {
    private readonly string text;
    private int pos;

    /// <summary>
    /// Null reads as empty text, so the first getChunk returns null.
    /// </summary>
    public CDataConnectionStringReader(string text) {
      this.text = text ?? "";
    }

    public CDataConnectionStringElement getChunk() {
      // Empty chunks (";;") and leading spaces are skipped; null marks the end.
      while (pos < text.Length && (text[pos] == ';' || char.IsWhiteSpace(text[pos])))
        pos++;
      if (pos >= text.Length)
        return null;
      int eq = text.IndexOf('=', pos);
      int semi = text.IndexOf(';', pos);
      // Text with no '=' before its ';' is a bare key with an empty value: "a;b=1" gives (a, "")
      // then (b, "1").
      if (eq < 0 || (semi >= 0 && semi < eq)) {
        string bare = (semi < 0 ? text.Substring(pos) : text.Substring(pos, semi - pos)).Trim();
        pos = semi < 0 ? text.Length : semi + 1;
        return new CDataConnectionStringElement(bare, "");
      }
      // Only the first '=' splits, so "a=b=c" gives key a and value "b=c".
      string key = text.Substring(pos, eq - pos).Trim();
      pos = eq + 1;
      while (pos < text.Length && char.IsWhiteSpace(text[pos]))
        pos++;
      string value;
      if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"')) {
        char quote = text[pos++];
        StringBuilder sb = new StringBuilder();
        while (pos < text.Length) {
          if (text[pos] == quote) {
            // A doubled quote is one quote: 'it''s' reads as it's.
            if (pos + 1 < text.Length && text[pos + 1] == quote) {
              sb.Append(quote);
              pos += 2;
              continue;
            }
            pos++;
            break;
          }
          sb.Append(text[pos++]);
        }
        value = sb.ToString();
        // Text after the closing quote up to ';' is dropped; an unclosed quote takes the rest of
        // the string.
        int next = text.IndexOf(';', pos);
        pos = next < 0 ? text.Length : next + 1;
      } else {
        int next = text.IndexOf(';', pos);
        value = (next < 0 ? text.Substring(pos) : text.Substring(pos, next - pos)).Trim();
        pos = next < 0 ? text.Length : next + 1;
      }
      return new CDataConnectionStringElement(key, value);
    }
  }
}
