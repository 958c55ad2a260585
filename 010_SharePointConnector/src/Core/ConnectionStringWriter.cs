using System.Data.Common;
using System.Text;

namespace SharePointConnector
{
    /// <summary>
    /// Writes name=value pairs into a connection string, quoting values as the string needs.
    /// </summary>
    internal class ConnectionStringWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>Adds the pair; a null value is written empty.</summary>
        public void b(string key, string value)
        {
            DbConnectionStringBuilder.AppendKeyValuePair(text, key, value ?? "");
        }

        /// <summary>The connection string.</summary>
        public string O()
        {
            return text.ToString();
        }
    }
}
