namespace DevOpsConnector {
	/// <summary>
	/// One name=value pair of a connection string, as ConnectionStringReader reads it.
	/// </summary>
	internal class ConnectionStringPair {
		public string Key;
		public string Value;

		/// <summary>
		/// The name (s, y) and value (e) under the names the connection's readers use.
		/// </summary>
		public string s { get { return Key; } }
		public string y { get { return Key; } }
		public string e { get { return Value; } }

		public ConnectionStringPair(string key, string value) {
			this.Key = key;
			this.Value = value;
		}
	}
}
