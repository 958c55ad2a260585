using System;

namespace DevOpsConnector {
	/// <summary>
	/// Upper-case and mixed-case members, such as TABLES and Tables, are separate values and never
	/// compare equal.
	/// </summary>
	internal enum CacheKind {
		ALL,
		CATALOGS,
		COLUMNS,
		Catalogs,
		Columns,
		FOREIGN_KEYS,
		FOREIGN_PK_KEYS,
		INDICES,
		Indexes,
		METADATAADAPTER,
		PRIMARY_KEYS,
		PROCEDURES,
		ProcedureParameters,
		Procedures,
		SCHEMATA,
		STORED_PROCEDURES,
		Schemas,
		TABLES,
		Tables
	}
}
