namespace rds210v {
  /// <summary>
  /// Source of user schema definitions: px lists the schema names, fq returns the text of one.
  /// </summary>
  internal abstract class dR {
  }
}
