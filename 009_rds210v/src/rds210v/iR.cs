namespace rds210v {
  /// <summary>
  /// Wraps the catalogue that HostRegistry resolved for one host name.
  /// </summary>
  internal class iR {
    private readonly @is catalogue;

    public iR(@is catalogue) {
      this.catalogue = catalogue;
    }
  }
}
