using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// An entity set or singleton (H) of a $metadata container: its name (Q) and entity type (T).
	/// </summary>
	internal class TableEntry {
		internal bool H { get; set; }
		internal string Q { get; set; }
		internal EntityTypeEntry T { get; set; }
	}
}
