using System.Text;

namespace SharePointConnector
{
    /// <summary>
    /// Reads the name=value pairs of a connection string in order. Values may be quoted with ' or
    /// " (a doubled quote inside stands for one); pairs are separated by semicolons.
    /// </summary>
    internal class ConnectionStringReader
    {
        private readonly string text;
        private int position;

        public ConnectionStringReader(string text)
        {
            // A null text reads as empty, so the first Next call returns null.
            this.text = text ?? "";
        }

        public ConnectionStringPair q()
        {
            return Next();
        }

        /// <summary>The next pair, or null at the end.</summary>
        public ConnectionStringPair Next()
        {
            while (position < text.Length)
            {
                int eq = text.IndexOf('=', position);
                int semi = text.IndexOf(';', position);
                // A segment with no '=' before its semicolon is skipped whole. For example,
                // "junk;a=1" yields only a=1. With no semicolon left, reading ends.
                if (eq < 0 || (semi >= 0 && semi < eq))
                {
                    if (semi < 0)
                    {
                        position = text.Length;
                        return null;
                    }
                    position = semi + 1;
                    continue;
                }
                string key = text.Substring(position, eq - position).Trim();
                position = eq + 1;
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                string value;
                // A quoted value runs to its closing quote, and a doubled quote gives one: 'it''s'
                // reads as it's. Text after the closing quote, up to the next semicolon, is
                // dropped. An unclosed quote takes the rest of the text.
                if (position < text.Length && (text[position] == '"' || text[position] == '\''))
                {
                    char quote = text[position++];
                    StringBuilder builder = new StringBuilder();
                    while (position < text.Length)
                    {
                        char c = text[position++];
                        if (c == quote)
                        {
                            if (position < text.Length && text[position] == quote)
                            {
                                builder.Append(quote);
                                position++;
                                continue;
                            }
                            break;
                        }
                        builder.Append(c);
                    }
                    value = builder.ToString();
                    int end = text.IndexOf(';', position);
                    position = end < 0 ? text.Length : end + 1;
                }
                else
                {
                    int end = text.IndexOf(';', position);
                    // Only an unquoted value is trimmed; a quoted one keeps its inner spaces.
                    value = (end < 0 ? text.Substring(position) : text.Substring(position, end - position)).Trim();
                    position = end < 0 ? text.Length : end + 1;
                }
                // A pair with an empty key is skipped, and reading goes on to the next one.
                if (key.Length > 0)
                {
                    return new ConnectionStringPair(key, value);
                }
            }
            return null;
        }
    }
}
