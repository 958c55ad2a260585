using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// An entity type of a $metadata document: its name (h), its properties as columns and its
	/// navigation properties (k).
	/// </summary>
	internal class EntityTypeEntry {
		internal string h { get; set; }
		internal List<ColumnMapping> Properties = new List<ColumnMapping>();
		internal List<NavigationEntry> k = new List<NavigationEntry>();
	}
}
