using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Reads "name=value;name='value; with semicolon'" pairs one at a time; null after the last.
    /// (010's parser of the same name is a static helper for storage URLs, another role.)
    /// </summary>
    internal class ConnectionStringParser
    {
        private readonly string text;
        private int position;

        public ConnectionStringParser(string text)
        {
            this.text = text ?? "";
        }

        /// <summary>
        /// Example: "a=1; b='x;y' ;c" gives (a, "1"), then (b, "x;y"), then (c, null), then null.
        /// </summary>
        public ConnectionStringPair Next()
        {
            while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position]))) position++;
            if (position >= text.Length) return null;
            int eq = text.IndexOf('=', position);
            int semi = text.IndexOf(';', position);
            // A name with no '=' before the next ';' comes back with a null value.
            if (eq < 0 || (semi >= 0 && semi < eq))
            {
                int end = semi < 0 ? text.Length : semi;
                string lone = text.Substring(position, end - position).Trim();
                position = end;
                return new ConnectionStringPair(lone, null);
            }
            string key = text.Substring(position, eq - position).Trim();
            position = eq + 1;
            while (position < text.Length && char.IsWhiteSpace(text[position]) && text[position] != ';') position++;
            StringBuilder value = new StringBuilder();
            if (position < text.Length && (text[position] == '\'' || text[position] == '"'))
            {
                char quote = text[position++];
                while (position < text.Length)
                {
                    if (text[position] == quote)
                    {
                        // A doubled quote inside a quoted value is one literal quote: 'it''s'
                        // gives it's. An unclosed quote runs to the end of the text.
                        if (position + 1 < text.Length && text[position + 1] == quote)
                        {
                            value.Append(quote);
                            position += 2;
                            continue;
                        }
                        position++;
                        break;
                    }
                    value.Append(text[position++]);
                }
                while (position < text.Length && text[position] != ';') position++;
                return new ConnectionStringPair(key, value.ToString());
            }
            int stop = text.IndexOf(';', position);
            if (stop < 0) stop = text.Length;
            // Unquoted values are trimmed; "a=" gives an empty string, not null.
            string plain = text.Substring(position, stop - position).Trim();
            position = stop;
            return new ConnectionStringPair(key, plain);
        }

        public ConnectionStringPair Parse() { return Next(); }

        public ConnectionStringPair Q() { return Next(); }
    }
}
