namespace rds210v {
  /// <summary>The data adapter ODataProviderFactory creates.</summary>
  internal sealed class PTs : System.Data.CData.OData.ODataDataAdapter {
  }
}
