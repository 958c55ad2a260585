using System.Text;

namespace SalesforceConnector
{
    /// <summary>
    /// Writes name=value pairs as a connection string, quoting values that need it.
    /// </summary>
    internal class ConnectionStringWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public void AppendConnectionStringPart(string key, string value)
        {
            if (text.Length > 0) text.Append(';');
            text.Append(key).Append('=');
            // A null value writes "key=" alone, which the parser reads back as an empty string.
            if (value == null) return;
            // Quoted with inner double quotes doubled, which the parser undoes: a"b is written as
            // "a""b".
            if (value.IndexOfAny(new char[] { ';', '\'', '"' }) >= 0 || value != value.Trim())
            {
                text.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
            }
            else
            {
                text.Append(value);
            }
        }

        public string ToConnectionString() { return text.ToString(); }
    }
}
