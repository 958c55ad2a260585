namespace DevOpsConnector {
	/// <summary>
	/// Flags of a metadata request (set by the caller, read by the list it makes).
	/// </summary>
	internal class PrimaryKeyQueryOptions {
		public bool T;
		public bool d;
		public bool h;
		public bool l;
	}
}
