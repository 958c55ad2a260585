using System.Data.Common;

namespace System.Data.CData.HubSpot.Common {
  /// <summary>A pooled connection string and the builder parsed from it.</summary>
  internal class DSNConnection {
    public DSNConnection(string name, DbConnectionStringBuilder connectionString) {
      Name = name;
      ConnectionString = connectionString;
    }

    public string Name { get; private set; }
    public DbConnectionStringBuilder ConnectionString { get; private set; }
  }
}
