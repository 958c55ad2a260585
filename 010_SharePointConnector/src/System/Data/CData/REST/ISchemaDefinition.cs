using System.Collections.Generic;

namespace System.Data.CData.REST {
	/// <summary>
	/// Supplied by the caller through RESTConnection.SetSchemaDefinition: the schemas to list and
	/// the schema script of each.
	/// </summary>
	public interface ISchemaDefinition {
		IList<string> ListSchemas();

		string GetSchema(string name);
	}
}
