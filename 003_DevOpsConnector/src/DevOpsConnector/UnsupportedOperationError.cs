using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// An operation the provider or database does not support.
	/// </summary>
	internal class UnsupportedOperationError : Exception {
		public UnsupportedOperationError(string message) : base(message) {
		}
	}
}
