namespace System.Data.CData.Salesforce
{
  using System.Collections.Generic;

  /// <summary>
  /// The settings a connection hands to its native connection, by name in any letter case. Add
  /// of a name already present replaces its value, so properties loaded twice (at Open and when
  /// the native connection is built) keep the last value.
  /// </summary>
  internal sealed class ConnectionSettingsTable : Dictionary<string, object>
  {
    public ConnectionSettingsTable() : base(StringComparer.OrdinalIgnoreCase)
    {
    }

    public new void Add(string name, object value)
    {
      this[name] = value;
    }
  }
}
