namespace rds210v {
  /// <summary>
  /// Catalogue of the "odatah" host: the settings held by ConnectionPropertyCatalog.
  /// </summary>
  internal sealed class PNv : @is {
    public string[] vD() {
      return new ConnectionPropertyCatalog().vD();
    }
  }
}
