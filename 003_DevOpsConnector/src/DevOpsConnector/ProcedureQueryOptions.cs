namespace DevOpsConnector {
	/// <summary>
	/// Flags of a metadata request (set by the caller, read by the list it makes).
	/// </summary>
	internal class ProcedureQueryOptions {
		public bool V;
		public bool m;
		public bool s;
		public bool t;
	}
}
