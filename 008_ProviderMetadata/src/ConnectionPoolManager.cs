using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The pools of connections, by connection string.
    /// </summary>
    internal class ConnectionPoolManager
    {
        /// <summary>
        /// One instance for the whole process, reached through m.
        /// </summary>
        private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
        /// <summary>
        /// Keyed by the exact string, so strings that differ only in order or spacing map to
        /// different pools.
        /// </summary>
        private readonly Dictionary<string, ConnectionInfo> pools = new Dictionary<string, ConnectionInfo>();

        internal static ConnectionPoolManager m()
        {
            return instance;
        }

        /// <summary>The pool of the connection string, or null.</summary>
        internal ConnectionInfo I(string connectionString)
        {
            ConnectionInfo info;
            // A null string returns null without a lookup, since Dictionary throws on a null key.
            lock (pools)
                return connectionString != null && pools.TryGetValue(connectionString, out info) ? info : null;
        }

        internal void ClearPool(string connectionString)
        {
            lock (pools)
            {
                // Dictionary throws on a null key, so null is skipped.
                if (connectionString != null)
                    pools.Remove(connectionString);
            }
        }

        internal void ClearAll()
        {
            lock (pools)
                pools.Clear();
        }
    }
}
