using System.Collections.Generic;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// User-supplied schema definitions: the schema names, and the script text of each.
  /// </summary>
  public interface ISchemaDefinition {
    IList<string> ListSchemas();
    string GetSchema(string schemaName);
  }
}
