using System.Data.CData.MySQL;

namespace ProviderMetadata
{
    /// <summary>
    /// Holds the caller's ISchemaDefinition as the engine's schema definition.
    /// </summary>
    internal class SchemaDefinitionAdapter : SchemaDefinitionBase
    {
        private readonly ISchemaDefinition definition;

        public SchemaDefinitionAdapter(ISchemaDefinition definition)
        {
            this.definition = definition;
        }
    }
}
