using System.Collections.Generic;

namespace System.Data.CData.OData {
  /// <summary>
  /// Definitions of pooled connections (UseConnectionPooling), keyed by the exact connection
  /// string. A pooled string keeps its parsed settings, so a new connection on it skips parsing.
  /// </summary>
  internal class CDataODataConnectionPool {
    private static readonly CDataODataConnectionPool instance = new CDataODataConnectionPool();
    private readonly Dictionary<string, ConnectionDefinition> definitions = new Dictionary<string, ConnectionDefinition>();

    public static CDataODataConnectionPool getInstance() {
      return instance;
    }

    public ConnectionDefinition find(string connectionString) {
      lock (definitions) {
        ConnectionDefinition d;
        return connectionString != null && definitions.TryGetValue(connectionString, out d) ? d : null;
      }
    }

    public void add(string connectionString, System.Data.Common.DbConnectionStringBuilder settings) {
      if (connectionString == null)
        return;
      lock (definitions) {
        ConnectionDefinition d = new ConnectionDefinition();
        d.ConnectionString = connectionString;
        d.ConnectionSettings = settings;
        definitions[connectionString] = d;
      }
    }

    public void ClearPool(string connectionString) {
      lock (definitions) {
        if (connectionString != null)
          definitions.Remove(connectionString);
      }
    }

    public void ClearAll() {
      lock (definitions) {
        definitions.Clear();
      }
    }
  }
}
