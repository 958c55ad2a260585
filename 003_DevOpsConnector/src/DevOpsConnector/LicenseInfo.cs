namespace DevOpsConnector {
	/// <summary>
	/// What LicenseValidator found: node id, serial, beta flag, status, product code and id. The
	/// usage counters are kept here and nowhere else.
	/// </summary>
	internal class LicenseInfo {
		private readonly string nodeId;
		private readonly string serial;
		private readonly bool beta;
		private readonly int status;
		private readonly string productCode;
		private readonly string productId;
		private bool valid;
		private readonly long[] counters = new long[8];

		public LicenseInfo(string nodeId, string serial, bool beta, int status, string productCode, string productId) {
			this.nodeId = nodeId;
			this.serial = serial;
			this.beta = beta;
			this.status = status;
			this.productCode = productCode;
			this.productId = productId;
		}

		/// <summary>
		/// Marks the licence as still valid or not (false for a revoked serial).
		/// </summary>
		public void c(bool isValid) {
			this.valid = isValid;
		}

		/// <summary>
		/// Adds n to usage counter kind (1 SELECT, 2 writes, 4 affected rows).
		/// </summary>
		public void P(object provider, int kind, long n) {
			if (kind >= 0 && kind < counters.Length) {
				counters[kind] += n;
			}
		}

		/// <summary>
		/// Counts n occurrences of an event of the connection (3: a row read).
		/// </summary>
		public void Fire(object connection, int evt, long n) {
			P(connection, evt, n);
		}

		/// <summary>
		/// Records an event of the connection (3: its state was reset).
		/// </summary>
		public void F(object connection, int evt) {
			P(connection, evt, 1);
		}
	}
}
