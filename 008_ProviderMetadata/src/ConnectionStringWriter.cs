using System.Data.Common;
using System.Text;

namespace ProviderMetadata
{
    /// <summary>
    /// Writes name=value pairs into connection string text, quoting values where needed.
    /// </summary>
    internal class ConnectionStringWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        public void Append(string name, string value)
        {
            DbConnectionStringBuilder.AppendKeyValuePair(text, name, value ?? "");
        }

        public string ToConnectionString()
        {
            return text.ToString();
        }
    }
}
