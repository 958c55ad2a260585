namespace System.Data.CData.OData {
  /// <summary>A pooled connection string with the settings parsed from it.</summary>
  internal class ConnectionDefinition {
    public string ConnectionString;
    public System.Data.Common.DbConnectionStringBuilder ConnectionSettings;
  }
}
