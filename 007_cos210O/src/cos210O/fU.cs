using System;
using System.Collections.Generic;

namespace cos210O {
	/// <summary>
	/// The connection pools of the process, one per connection string.
	/// </summary>
	internal class fU {
		private static readonly fU instance = new fU();
		private readonly Dictionary<string, Wm> pools = new Dictionary<string, Wm>();

		/// <summary>The pools of the process.</summary>
		public static fU X() {
			return instance;
		}

		/// <summary>The pool of the connection string, or null.</summary>
		public Wm W(string connectionString) {
			Wm pool;
			lock (pools) {
				return connectionString != null && pools.TryGetValue(connectionString, out pool) ? pool : null;
			}
		}

		public void ClearPool(string connectionString) {
			lock (pools) {
				if (connectionString != null) {
					pools.Remove(connectionString);
				}
			}
		}

		public void ClearAll() {
			lock (pools) {
				pools.Clear();
			}
		}
	}
}
