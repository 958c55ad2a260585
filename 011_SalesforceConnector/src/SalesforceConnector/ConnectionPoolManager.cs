using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// The pools of connections by connection string. Pooling is on only when the connection
    /// string asks for it (UseConnectionPooling); entries are added by the native connection.
    /// </summary>
    internal class ConnectionPoolManager
    {
        private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
        private readonly Dictionary<string, ConnectionInfo> entries = new Dictionary<string, ConnectionInfo>();

        public static ConnectionPoolManager Create() { return instance; }

        public ConnectionInfo GetEntry(string connectionString)
        {
            lock (entries)
            {
                ConnectionInfo entry;
                return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
            }
        }

        public void AddEntry(ConnectionInfo entry)
        {
            lock (entries) entries[entry.ConnectionString] = entry;
        }

        public void ClearPool(string connectionString)
        {
            lock (entries) if (connectionString != null) entries.Remove(connectionString);
        }

        public void ClearAll()
        {
            lock (entries) entries.Clear();
        }
    }
}
