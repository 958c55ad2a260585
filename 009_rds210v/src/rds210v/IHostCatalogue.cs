namespace rds210v {
  /// <summary>
  /// A host's connection-setting catalogue: GetSettings returns the flat table, 16 strings per setting.
  /// </summary>
  internal interface IHostCatalogue {
    string[] GetSettings();
  }
}
