namespace rds210v {
  /// <summary>
  /// Catalogue of the "xls" host: the settings held by ConnectionPropertyDefinitions.
  /// </summary>
  internal sealed class PNi : @is {
    public string[] vD() {
      return new ConnectionPropertyDefinitions().GetDefinitions();
    }
  }
}
