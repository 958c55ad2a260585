using System.Collections.Generic;

namespace System.Data.CData.HubSpot {
  /// <summary>The schema definitions that a data connection uses beside the remote metadata.</summary>
  internal class SchemaDefinitionList : ISchemaDefinition {
    private readonly List<ISchemaDefinition> definitions = new List<ISchemaDefinition>();

    public SchemaDefinitionList(ISchemaDefinition definition) {
      definitions.Add(definition);
    }

    /// <summary>
    /// Names from every definition are concatenated in list order, and duplicates are kept.
    /// </summary>
    public Collections.IList ListSchemas() {
      List<string> names = new List<string>();
      foreach (ISchemaDefinition definition in definitions)
        foreach (object name in definition.ListSchemas())
          names.Add(Convert.ToString(name));
      return names;
    }

    public string GetSchema(string name) {
      foreach (ISchemaDefinition definition in definitions) {
        string schema = definition.GetSchema(name);
        // The first non-null schema wins, so an earlier definition hides a later one with the same
        // name. Null when no definition has it.
        if (schema != null)
          return schema;
      }
      return null;
    }
  }
}
