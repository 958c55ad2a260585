namespace DevOpsConnector {
	/// <summary>
	/// What a cache database supports: U lists the operations (CREATE, INSERT, MERGE, BULKINSERT,
	/// LIMIT...), and the flags and texts its dialect sets (r, x, p, unsigned types, key-column
	/// groups, key-less upsert, the UPDATE statement form). Every flag is off until the dialect sets it.
	/// </summary>
	internal class TableOptions {
		public string[] U;
		public bool r;
		public bool x;
		public bool p;
		public bool SupportsUnsigned;
		public bool UseKeyColumnGroup;
		public bool SupportsKeylessUpsert;
		public string UpdateStatement;
	}
}
