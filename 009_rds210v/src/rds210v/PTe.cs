namespace rds210v {
  /// <summary>The connection ODataProviderFactory creates.</summary>
  internal sealed class PTe : System.Data.CData.OData.ODataConnection {
  }
}
