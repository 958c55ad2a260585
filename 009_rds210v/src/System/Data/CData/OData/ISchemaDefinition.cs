using System.Collections.Generic;

namespace System.Data.CData.OData {
  /// <summary>User-supplied schema definitions (ODataConnection.SetSchemaDefinition).</summary>
  public interface ISchemaDefinition {
    IList<string> ListSchemas();
    string GetSchema(string schemaName);
  }
}
