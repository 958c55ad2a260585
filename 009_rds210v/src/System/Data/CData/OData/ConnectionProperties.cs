using System.Collections.Generic;

namespace System.Data.CData.OData {
  /// <summary>
  /// Connection properties as the connection collects them before handing them to its
  /// implementation; keys are in their StringExtensions.getStaticPropertyName form.
  /// </summary>
  internal class ConnectionProperties : Dictionary<string, object> {
    public ConnectionProperties() : base(StringComparer.OrdinalIgnoreCase) {
    }

    public void put(string key, object value) {
      this[key] = value;
    }
  }
}
