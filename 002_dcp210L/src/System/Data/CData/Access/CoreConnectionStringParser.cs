using System;
using System.Collections;
using System.Data.Common;

namespace System.Data.CData.Access {
  /// <summary>
  /// Splits a connection string into its key and value pairs, in the order they are written;
  /// quoted values are unquoted.
  /// </summary>
  internal class CoreConnectionStringParser {
    /// <summary>One key and value pair.</summary>
    internal sealed class Property {
      public string key;
      public string value;
    }

    private readonly IEnumerator pairs;

    public CoreConnectionStringParser(string connectionString) {
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
      builder.ConnectionString = connectionString;
      ArrayList list = new ArrayList();
      foreach (string key in builder.Keys) {
        Property property = new Property();
        property.key = key;
        property.value = Convert.ToString(builder[key]);
        list.Add(property);
      }
      pairs = list.GetEnumerator();
    }

    /// <summary>The next pair, or null after the last.</summary>
    public Property Next() {
      return pairs.MoveNext() ? (Property)pairs.Current : null;
    }
  }
}
