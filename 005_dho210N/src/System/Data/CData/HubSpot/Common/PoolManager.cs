using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.HubSpot.Common {
  /// <summary>
  /// The process-wide pool: connection strings that opened with UseConnectionPooling=true, with
  /// the builder parsed from each.
  /// </summary>
  internal class PoolManager {
    private static readonly PoolManager instance = new PoolManager();
    /// <summary>
    /// Keyed by the exact connection string with the ordinal comparer, so strings differing only in
    /// case or spacing get separate entries.
    /// </summary>
    private readonly Dictionary<string, DSNConnection> pools = new Dictionary<string, DSNConnection>();

    public static PoolManager GetInstance() {
      return instance;
    }

    public DSNConnection GetDSNConnection(string connectionString) {
      // Every access locks the dictionary, since the single instance is shared by all threads.
      lock (pools) {
        DSNConnection dsn;
        return connectionString != null && pools.TryGetValue(connectionString, out dsn) ? dsn : null;
      }
    }

    public void Add(string connectionString, DbConnectionStringBuilder builder) {
      lock (pools) {
        // A second Add of the same string replaces its entry with a new DSNConnection; null
        // strings are ignored.
        if (connectionString != null)
          pools[connectionString] = new DSNConnection(connectionString, builder);
      }
    }

    public void ClearPool(string connectionString) {
      lock (pools) {
        if (connectionString != null)
          pools.Remove(connectionString);
      }
    }

    public void ClearAll() {
      lock (pools) {
        pools.Clear();
      }
    }
  }
}
