namespace rds210v {
  /// <summary>
  /// Catalogue of the "xls" host: the settings held by ConnectionPropertyDefinitions.
  /// </summary>
  internal sealed class XlsCatalogue : IHostCatalogue {
    public string[] GetSettings() {
      return new ConnectionPropertyDefinitions().GetDefinitions();
    }
  }
}
