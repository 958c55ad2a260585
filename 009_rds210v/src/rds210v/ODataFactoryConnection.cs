namespace rds210v {
  /// <summary>The connection ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryConnection : System.Data.CData.OData.ODataConnection {
  }
}
