namespace rds210v {
  /// <summary>
  /// Wraps the catalogue that HostRegistry resolved for one host name.
  /// </summary>
  internal class ResolvedHost {
    private readonly IHostCatalogue catalogue;

    public ResolvedHost(IHostCatalogue catalogue) {
      this.catalogue = catalogue;
    }
  }
}
