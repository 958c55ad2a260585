namespace DevOpsConnector {
	/// <summary>
	/// One property of an Analytics entity as its column: j the name, U the type code, D the
	/// hierarchy it falls in, E whether it is a key, and the W/h/r texts the mapping carries.
	/// </summary>
	internal class ColumnMapping {
		public string j;
		public int U;
		public string D;
		public bool E;
		public string W;
		public string h;
		public string r;
	}
}
