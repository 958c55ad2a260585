using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// One schema of a $metadata document: its namespace, its entity types and the entity sets and
	/// singletons of its container (P).
	/// </summary>
	internal class SchemaGroup {
		internal string Namespace;
		internal List<EntityTypeEntry> Entities = new List<EntityTypeEntry>();
		internal List<TableEntry> P { get; set; } = new List<TableEntry>();
	}
}
