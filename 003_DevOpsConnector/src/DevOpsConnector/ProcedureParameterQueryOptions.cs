namespace DevOpsConnector {
	/// <summary>
	/// Flags of a metadata request (set by the caller, read by the list it makes).
	/// </summary>
	internal class ProcedureParameterQueryOptions {
		public bool F;
		public bool H;
		public bool I;
		public bool Y;
	}
}
