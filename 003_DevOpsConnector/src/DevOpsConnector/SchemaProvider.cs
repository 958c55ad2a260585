/*
 * Lists and looks up schema text through an optional ISchemaDefinition, giving an empty list or
 * null instead of calling it when none was supplied.
 */
using System.Data.Common;
using System.Data.CData.AzureDevOps;
using System.Linq.Expressions;

namespace DevOpsConnector {
  internal class SchemaProvider : SchemaProviderBase {
    private ISchemaDefinition schemaDefinition;
    public SchemaProvider(ISchemaDefinition schemaDefinition) {
      this.schemaDefinition = schemaDefinition;
    }

    public ItemList<string> GetSchemaNames() {
      if (schemaDefinition == null) return new ItemList<string>();
      // The cast requires ListSchemas to return an ItemList<string> at runtime.
      return (ItemList<string>)schemaDefinition.ListSchemas();
    }

    public string GetSchemaDefinition(string schema) {
      if (schemaDefinition == null) return null;
      return schemaDefinition.GetSchema(schema);
    }
  }
}
