/*
 * Maps a caller-supplied alias to a new connector and returns it wrapped in a DataConnection. Two
 * parallel arrays, filled by the static constructor, link each alias to a kind by position.
 * Resolve finds the alias's index and reads the kind at that index. CreateConnector then turns the
 * kind into a concrete ConnectorBase. Each step returns null on no match, so the caller gets null
 * rather than an exception.
 */
using System;

namespace Cluster.Failover {
  internal class ProviderResolver {
    /// <summary>
    /// Index i here pairs with index i of connectorKinds, so both arrays must keep the same length
    /// and order.
    /// </summary>
    public static readonly string[] ProviderAliases;
    private static readonly string[] connectorKinds;

    public static DataConnection Resolve(string alias) {
      int index = -1;
      // The scan uses a current-culture, case-insensitive comparison, so "SYNC" matches index 3,
      // whose kind is "synch", and yields a PropertyCatalog. A null alias matches nothing.
      for (int i = 0; i < ProviderAliases.Length; i++) {
        if (ProviderAliases[i].Equals(alias, StringComparison.CurrentCultureIgnoreCase)) {
          index = i;
          break;
        }
      }
      if (index == -1) {
        return null;
      }
      // For example, "cloudhub" is at index 1, which selects kind "datahubh" and a
      // ConnectionPropertyCatalog2.
      ConnectorBase connector = CreateConnector(connectorKinds[index]);
      if (connector == null) {
        return null;
      }
      return new DataConnection(connector);
    }

    /// <summary>
    /// Kinds not listed here return null, which Resolve passes on instead of building a
    /// DataConnection.
    /// </summary>
    private static ConnectorBase CreateConnector(string kind) {
      if ("ado".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new XeroConnectionPropertyCatalog();
      } else if ("datahubh".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new ConnectionPropertyCatalog2();
      } else if ("odatah".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new ConnectionPropertyCatalog();
      } else if ("synch".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new PropertyCatalog();
      } else if ("connector".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new XeroConnectionProperties();
      } else if ("xls".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new ConnectionPropertyCatalog4();
      } else if ("rssis".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new ConnectionPropertyCatalog5();
      } else if ("bt".Equals(kind, StringComparison.CurrentCultureIgnoreCase)) {
        return new ConnectionPropertyCatalog3();
      }
      return null;
    }

    static ProviderResolver() {
      ProviderAliases = new string[] {
        "ado",
        "cloudhub",
        "apiserver",
        "sync",
        "arcesb",
        "xls",
        "rssis",
        "bt"
      };
      connectorKinds = new string[] {
        "ado",
        "datahubh",
        "odatah",
        "synch",
        "connector",
        "xls",
        "rssis",
        "bt"
      };
    }
  }
}
