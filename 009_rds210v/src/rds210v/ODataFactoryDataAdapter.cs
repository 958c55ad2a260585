namespace rds210v {
  /// <summary>The data adapter ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryDataAdapter : System.Data.CData.OData.ODataDataAdapter {
  }
}
