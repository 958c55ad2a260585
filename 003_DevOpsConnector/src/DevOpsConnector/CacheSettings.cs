namespace DevOpsConnector {
	/// <summary>
	/// Which metadata the metadata cache keeps (the CacheMetadata* settings), one flag each.
	/// </summary>
	internal class CacheSettings {
		public bool c;
		public bool F;
		public bool G;
		public bool H;
		public bool N;
		public bool O;
		public bool r;
		public bool v;
	}
}
