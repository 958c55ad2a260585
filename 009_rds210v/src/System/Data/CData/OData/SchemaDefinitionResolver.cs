namespace System.Data.CData.OData {
  /// <summary>Hands a user schema definition to the implementation through SchemaDefinitionSource.</summary>
  internal class SchemaDefinitionResolver {
    private readonly rds210v.SchemaDefinitionSource source;

    public SchemaDefinitionResolver(ISchemaDefinition definition) {
      source = new rds210v.SchemaDefinitionSource(definition);
    }
  }
}
