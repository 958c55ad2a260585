namespace rds210v {
  /// <summary>The command builder ODataProviderFactory creates.</summary>
  internal sealed class ODataFactoryCommandBuilder : System.Data.CData.OData.ODataCommandBuilder {
  }
}
