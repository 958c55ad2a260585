using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// The connection pool of the process: pooled entries by connection string.
	/// </summary>
	internal sealed class ConnectionPool {
		private static readonly ConnectionPool instance = new ConnectionPool();
		private readonly Dictionary<string, AA> entries = new Dictionary<string, AA>();

		public static ConnectionPool y() {
			return instance;
		}

		/// <summary>The pooled entry of a connection string, or null.</summary>
		public AA p(string connectionString) {
			lock (entries) {
				AA entry;
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		public void ClearPool(string connectionString) {
			lock (entries) {
				if (connectionString != null) {
					entries.Remove(connectionString);
				}
			}
		}

		public void ClearAll() {
			lock (entries) {
				entries.Clear();
			}
		}
	}
}
