using System;
using System.Collections.Generic;

namespace System.Data.CData.MicrosoftProject {
	/// <summary>
	/// Supplied by the caller through MicrosoftProjectConnection.SetSchemaDefinition: the schemas to
	/// list and the schema of each table.
	/// </summary>
	public interface ISchemaDefinition {
		IList<string> ListSchemas();

		string GetSchema(string name);
	}
}
