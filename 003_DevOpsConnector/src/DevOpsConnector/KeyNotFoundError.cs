using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The service has no resource at the address asked for (HTTP 404).
	/// </summary>
	internal class KeyNotFoundError : DataAccessException {
		public KeyNotFoundError(string message) : base("404", message) {
		}
	}
}
