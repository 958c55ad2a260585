using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>A local procedure's input values, by lower-case name.</summary>
  internal sealed class ParameterDictionary {
    private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public void k(string name, string value) {
      values[name] = value;
    }
  }
}
