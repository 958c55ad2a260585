using System;
using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// The connection's settings by lower-cased name, filled from the connection string builder
    /// and handed to the core connection.
    /// </summary>
    internal class ConnectionProperties
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void SetProperty(string name, object value)
        {
            values[name] = value == null ? null : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool ContainsKey(string name)
        {
            return values.ContainsKey(name);
        }

        public string GetProperty(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public IEnumerable<string> Names()
        {
            return values.Keys;
        }
    }
}
