namespace rds210v {
  /// <summary>
  /// A host's connection-setting catalogue: vD returns the flat table, 16 strings per setting.
  /// </summary>
  internal interface @is {
    string[] vD();
  }
}
