/*
 * Wraps an optional schema definition so callers can list schema names and fetch one schema by
 * name. When no definition was supplied, listing gives a new empty collection and lookup gives
 * null, so neither method throws.
 */
namespace cos210O
{
    class SchemaDefinitionAdapter : cl
    {
        private System.Data.CData.MicrosoftProject.ISchemaDefinition schemaDefinition;

        public SchemaDefinitionAdapter(System.Data.CData.MicrosoftProject.ISchemaDefinition definition)
        {
            this.schemaDefinition = definition;
        }

        public gBj<string> PN()
        {
            gBj<string> schemas;
            bool hasDefinition = !(this.schemaDefinition == null);
            if (!hasDefinition)
            {
                schemas = new gBj<string>();
            }
            else
            {
                // The cast requires ListSchemas to return a gBj<string> instance. Any other
                // runtime type throws InvalidCastException.
                schemas = (gBj<string>)this.schemaDefinition.ListSchemas();
            }
            return schemas;
        }

        public string Cu(string schemaName)
        {
            string schema;
            bool hasDefinition = !(this.schemaDefinition == null);
            if (!hasDefinition)
            {
                schema = null;
            }
            else
            {
                schema = this.schemaDefinition.GetSchema(schemaName);
            }
            return schema;
        }
    }
}
