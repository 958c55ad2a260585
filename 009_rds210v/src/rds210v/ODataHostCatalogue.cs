namespace rds210v {
  /// <summary>
  /// Catalogue of the "odatah" host: the settings held by ConnectionPropertyCatalog.
  /// </summary>
  internal sealed class ODataHostCatalogue : IHostCatalogue {
    public string[] GetSettings() {
      return new ConnectionPropertyCatalog().GetSettings();
    }
  }
}
