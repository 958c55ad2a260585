namespace rds210v {
  /// <summary>The connection-string builder ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryConnectionStringBuilder : System.Data.CData.OData.ODataConnectionStringBuilder {
  }
}
