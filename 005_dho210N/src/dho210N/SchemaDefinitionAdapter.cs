/*
 * Wraps an optional ISchemaDefinition and passes schema listing and single-schema lookup through
 * to it; a null definition yields an empty list or null instead.
 */
namespace dho210N {
  internal class SchemaDefinitionAdapter : Qm {
    private System.Data.CData.HubSpot.ISchemaDefinition schemaDefinition;
    public SchemaDefinitionAdapter(System.Data.CData.HubSpot.ISchemaDefinition idef) {
      schemaDefinition = idef;
    }
    public JavaStyleList<string> Qo() {
      if (schemaDefinition == null)
        return new JavaStyleList<string>();
      // This cast throws InvalidCastException if ListSchemas returns some other list type.
      return (JavaStyleList<string>)schemaDefinition.ListSchemas();
    }
    public string cW(string schema) {
      if (schemaDefinition == null)
        return null;
      return schemaDefinition.GetSchema(schema);
    }
  }
}
