/*
 * Answers schema-name and schema-text requests by passing them to the schema definition given to
 * the constructor, or with an empty list or null when that definition is null.
 */
using System.Data.CData.Excel;

namespace ConnectorMetadata
{
    internal class SchemaProvider : ProviderBase
    {

        private ISchemaDefinition schemaDefinition;

        public SchemaProvider(ISchemaDefinition schemaDefinition)
        {
            this.schemaDefinition = schemaDefinition;
        }
        public ItemList<string> GetSchemaNames()
        {
            ItemList<string> result;
            if(this.schemaDefinition == null)
            { 
                result = new ItemList<string>();
            }
            else
            { 
                // ListSchemas' result is cast to ItemList<string>, so any other runtime type
                // throws InvalidCastException here.
                result = (ItemList<string>)this.schemaDefinition.ListSchemas();
            }
            return result;
        }

        public string LoadSchema(string schema)
        {
            string result;
            // Callers cannot tell this null from a null returned by GetSchema.
            if (this.schemaDefinition == null)
            {
                result = null;
            }
            else
            {
                result = this.schemaDefinition.GetSchema(schema);
            }
            return result;
        }
    }
}
