namespace System.Data.CData.OData {
  /// <summary>Hands a user schema definition to the implementation through PNm.</summary>
  internal class SchemaDefinitionResolver {
    private readonly rds210v.PNm source;

    public SchemaDefinitionResolver(ISchemaDefinition definition) {
      source = new rds210v.PNm(definition);
    }
  }
}
