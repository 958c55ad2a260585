using System;

namespace dcp210L {
	/// <summary>
	/// The names of GetSchema collections the provider asks for by itself.
	/// </summary>
	internal static class SchemaCollectionNames {
		public const string MetaDataCollections = "MetaDataCollections";
		public const string ProcedureParameters = "ProcedureParameters";
	}
}
