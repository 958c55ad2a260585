namespace rds210v {
  /// <summary>The command ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryCommand : System.Data.CData.OData.ODataCommand {
  }
}
