using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// Objects a connection keeps between calls (the OAuth server address, open bulk iterators),
    /// by key in any letter case.
    /// </summary>
    internal class ConnectionStore
    {
        private readonly Dictionary<string, object> entries = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>The object under the key, or null.</summary>
        public object NF(string key)
        {
            object value;
            return key != null && entries.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Keeps the object under the key.</summary>
        public void KP(string key, object value) { entries[key] = value; }

        public void Nt(string key, object value) { entries[key] = value; }

        /// <summary>Drops the key.</summary>
        public void Nt(string key) { if (key != null) entries.Remove(key); }
    }
}
