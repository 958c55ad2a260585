namespace SalesforceConnector
{
    /// <summary>
    /// Hands a caller's schema definition to the native connection.
    /// </summary>
    internal class SchemaDefinitionAdapter
    {
        public readonly ISchemaDefinition Definition;

        public SchemaDefinitionAdapter(ISchemaDefinition definition)
        {
            Definition = definition;
        }
    }
}
