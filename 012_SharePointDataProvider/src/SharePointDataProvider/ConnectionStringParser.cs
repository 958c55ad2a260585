using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads the name=value pairs of a connection string one at a time; values may be quoted
    /// with ' or " (a doubled quote stands for itself). NextProperty gives null after the last.
    /// </summary>
    internal class ConnectionStringParser
    {
        private readonly string text;
        private int position;

        public ConnectionStringParser(string text)
        {
            this.text = text ?? "";
        }

        public ConnectionProperty NextProperty()
        {
            // Leading ';' and blanks are skipped, so ";;A=1" reads like "A=1" and a trailing ';'
            // ends in null.
            while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position])))
            {
                position++;
            }
            if (position >= text.Length)
            {
                return null;
            }
            int equals = text.IndexOf('=', position);
            int semicolon = text.IndexOf(';', position);
            // A ';' before any '=' means a name with no value: "Pooling;A=1" gives Pooling with a
            // null value, then A.
            if (equals < 0 || (semicolon >= 0 && semicolon < equals))
            {
                int end = semicolon < 0 ? text.Length : semicolon;
                string alone = text.Substring(position, end - position).Trim();
                position = end;
                return new ConnectionProperty(alone, null);
            }
            string name = text.Substring(position, equals - position).Trim();
            position = equals + 1;
            // Blanks after '=' are skipped so that a quote after "= " still opens a quoted value.
            while (position < text.Length && text[position] != ';' && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
            if (position < text.Length && (text[position] == '\'' || text[position] == '"'))
            {
                char quote = text[position++];
                StringBuilder value = new StringBuilder();
                while (position < text.Length)
                {
                    if (text[position] == quote)
                    {
                        // A doubled quote stands for one: 'it''s' gives it's.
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
                // Text after the closing quote, up to the next ';', is dropped. An unclosed quote
                // takes the rest of the string.
                while (position < text.Length && text[position] != ';')
                {
                    position++;
                }
                return new ConnectionProperty(name, value.ToString());
            }
            int stop = text.IndexOf(';', position);
            if (stop < 0)
            {
                stop = text.Length;
            }
            // Unquoted values are trimmed; quoted ones keep their inner spaces.
            string plain = text.Substring(position, stop - position).Trim();
            position = stop;
            return new ConnectionProperty(name, plain);
        }
    }
}
