namespace rds210v {
  /// <summary>
  /// Source of user schema definitions: ListSchemas lists the schema names, GetSchema returns the text of one.
  /// </summary>
  internal abstract class SchemaSource {
  }
}
