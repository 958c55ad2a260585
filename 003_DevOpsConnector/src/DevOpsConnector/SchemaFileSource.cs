using System;
using System.Threading;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The lock schema-file generation runs under, named after its location: C takes it, L gives
	/// it back; a (the lock) and GetLocation are null when no location is set.
	/// </summary>
	internal class SchemaFileSource {
		private readonly int scope;
		private readonly string location;
		private readonly object gate = new object();

		public SchemaFileSource(int scope, string location) {
			this.scope = scope;
			this.location = location;
		}

		/// <summary>The folder of the lock, when it was given as a path.</summary>
		public string GetLocation() {
			return location != null && (location.IndexOf('/') >= 0 || location.IndexOf('\\') >= 0) ? location : null;
		}

		public object a() {
			return GetLocation() == null ? null : gate;
		}

		public void C() {
			Monitor.Enter(gate);
		}

		public void L() {
			if (Monitor.IsEntered(gate)) {
				Monitor.Exit(gate);
			}
		}
	}
}
