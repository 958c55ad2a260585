using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class yXW {
		/// <summary>
		/// Releases what is kept for the connection elsewhere when it closes. Nothing in the part
		/// registers a connection here, so there is nothing to release.
		/// </summary>
		internal static void a(DevOpsConnection connection) { }
	}
}
