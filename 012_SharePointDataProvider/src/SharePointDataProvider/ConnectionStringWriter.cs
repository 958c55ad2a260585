using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// Writes name=value pairs as a connection string, quoting a value that holds ';', '=',
    /// quotes or surrounding spaces.
    /// </summary>
    internal class ConnectionStringWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public void Append(string name, string value)
        {
            if (text.Length > 0)
            {
                text.Append(';');
            }
            text.Append(name).Append('=');
            if (value == null)
            {
                return;
            }
            if (value.IndexOfAny(new[] { ';', '=', '\'', '"' }) >= 0 || value.Trim() != value)
            {
                text.Append('"').Append(value.Replace("\"", "\"\"")).Append('"');
            }
            else
            {
                text.Append(value);
            }
        }

        public string Build()
        {
            return text.ToString();
        }
    }
}
