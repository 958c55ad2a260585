using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Text;

namespace ConnectorMetadata
{
    /// <summary>
    /// Reads "name=value;name='quoted; value';..." text one pair at a time. Values may be quoted
    /// with ' or " (a doubled quote stands for itself) or wrapped in braces; names and plain
    /// values are trimmed. Next returns null at the end.
    /// </summary>
    internal class ConnectionStringReader
    {
        private readonly string text;
        private int pos;

        public ConnectionStringReader(string text)
        {
            this.text = text ?? "";
        }

        public ConnectionStringEntry Next()
        {
            while (pos < text.Length && (text[pos] == ';' || char.IsWhiteSpace(text[pos]))) pos++;
            // Leading ";" and blanks are skipped, so ";;a=1" reads like "a=1", and all-blank text
            // gives null at once.
            if (pos >= text.Length) return null;
            int eq = text.IndexOf('=', pos);
            int semi = text.IndexOf(';', pos);
            // A ";" before any "=" ends a bare name, which is returned with an empty value. For
            // example "flag;a=1" yields ("flag", "") and then ("a", "1").
            if (eq < 0 || (semi >= 0 && semi < eq))
            {
                string bare = (semi < 0 ? text.Substring(pos) : text.Substring(pos, semi - pos)).Trim();
                pos = semi < 0 ? text.Length : semi + 1;
                return new ConnectionStringEntry(bare, "");
            }
            string key = text.Substring(pos, eq - pos).Trim();
            pos = eq + 1;
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
            string value;
            if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"' || text[pos] == '{'))
            {
                char open = text[pos];
                char close = open == '{' ? '}' : open;
                StringBuilder sb = new StringBuilder();
                pos++;
                while (pos < text.Length)
                {
                    char c = text[pos];
                    if (c == close)
                    {
                        // Inside quotes, a doubled closing quote is one literal quote: 'it''s'
                        // reads it's. Braces have no such escape, so the first "}" ends the value.
                        if (close != '}' && pos + 1 < text.Length && text[pos + 1] == close)
                        {
                            sb.Append(c);
                            pos += 2;
                            continue;
                        }
                        pos++;
                        break;
                    }
                    sb.Append(c);
                    pos++;
                }
                value = sb.ToString();
                // Text between the closing quote and the next ";" is dropped. An unclosed quote
                // takes the rest of the text as the value.
                int next = text.IndexOf(';', pos);
                pos = next < 0 ? text.Length : next + 1;
            }
            else
            {
                int next = text.IndexOf(';', pos);
                // Plain values are trimmed at both ends, so "a = x ;" gives "x".
                value = (next < 0 ? text.Substring(pos) : text.Substring(pos, next - pos)).Trim();
                pos = next < 0 ? text.Length : next + 1;
            }
            return new ConnectionStringEntry(key, value);
        }
    }
}
