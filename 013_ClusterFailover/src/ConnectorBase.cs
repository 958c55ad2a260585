using System;
using System.Reflection;

namespace Cluster.Failover {
  /// <summary>
  /// The base of the connection-property catalogs, one per host product. Each catalog gives its
  /// table as one flat string array, 16 slots per property (slot 0 the name, 2 the type, 3 the
  /// default), through its own accessor; GetCatalogTable finds that accessor.
  /// </summary>
  internal abstract class ConnectorBase {
    private string[] table;

    /// <summary>The catalog's property table: the result of its public string[] accessor.</summary>
    public string[] GetCatalogTable() {
      if (table == null) {
        foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
          if (method.ReturnType == typeof(string[]) && method.GetParameters().Length == 0) {
            table = (string[])method.Invoke(this, null);
            break;
          }
        }
        if (table == null)
          table = new string[0];
      }
      return table;
    }
  }
}
