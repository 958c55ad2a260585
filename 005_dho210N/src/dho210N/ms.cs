namespace dho210N {
  /// <summary>
  /// Base of the connection-property tables: each derived class serves the settings as one flat
  /// string array of 16-string records.
  /// </summary>
  internal abstract class ms {
  }
}
