namespace rds210v {
  /// <summary>The parameter ODataProviderFactory creates.</summary>
  internal sealed class PTq : System.Data.CData.OData.ODataParameter {
  }
}
