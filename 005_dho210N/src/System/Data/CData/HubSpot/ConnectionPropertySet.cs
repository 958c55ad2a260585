using System.Collections.Generic;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// The connection's properties by lower-cased name, as collected from the connection string and
  /// SetConnectionProperty.
  /// </summary>
  internal class ConnectionPropertySet {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public void Set(string name, object value) {
      values[name] = value;
    }

    public object Get(string name) {
      object value;
      return values.TryGetValue(name, out value) ? value : null;
    }

    public bool ContainsKey(string name) {
      return values.ContainsKey(name);
    }

    public IEnumerable<string> Keys {
      get { return values.Keys; }
    }
  }
}
