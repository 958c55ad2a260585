namespace System.Data.CData.HubSpot {
  /// <summary>
  /// A caller's own schema definitions: the names of the tables it defines and, for each, its
  /// schema text.
  /// </summary>
  public interface ISchemaDefinition {
    Collections.IList ListSchemas();
    string GetSchema(string name);
  }
}
