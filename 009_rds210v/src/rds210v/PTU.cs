namespace rds210v {
  /// <summary>The command ODataProviderFactory creates.</summary>
  internal sealed class PTU : System.Data.CData.OData.ODataCommand {
  }
}
