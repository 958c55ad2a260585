namespace rds210v {
  /// <summary>The connection-string builder ODataProviderFactory creates.</summary>
  internal sealed class PTR : System.Data.CData.OData.ODataConnectionStringBuilder {
  }
}
