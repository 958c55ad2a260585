/*
 * Wraps an ISchemaDefinition that may be null. Without a definition, listing gives an empty
 * NameList and lookup gives null; with one, both calls go straight through to it.
 */
namespace rds210v {
  using System;

  #region *** Archtype: Object Model ***
  #region SchemaDefinitionSource
  internal class SchemaDefinitionSource : SchemaSource {
    /*  fields  */
    private System.Data.CData.OData.ISchemaDefinition schemaDefinition;

    /*  constructors and destructor  */
    public SchemaDefinitionSource(System.Data.CData.OData.ISchemaDefinition schemaDefinition) {
      this.schemaDefinition = schemaDefinition;
    }

    /*  code  */
    public NameList<string> ListSchemas() {
      if (schemaDefinition == null)
        return new NameList<string>();

      // The definition's list must actually be a NameList<string>, or this cast throws.
      return (NameList<string>)schemaDefinition.ListSchemas();
    }
    public string GetSchema(string schemaName) {
      if (schemaDefinition == null)
        return null;

      return schemaDefinition.GetSchema(schemaName);
    }
  }
  #endregion
  #endregion
}
