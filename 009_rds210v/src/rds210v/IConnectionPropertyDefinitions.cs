namespace rds210v {
  /// <summary>
  /// Implementers return the connection property definitions as an array of strings.
  /// </summary>
  internal interface IConnectionPropertyDefinitions {
    string[] GetDefinitions();
  }
}
