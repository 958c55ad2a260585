namespace rds210v {
  /// <summary>The parameter ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryParameter : System.Data.CData.OData.ODataParameter {
  }
}
