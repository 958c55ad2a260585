using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Errors with a code (the operation that raised them) and a message.
	/// </summary>
	internal static class ErrorFactory {
		public static DataAccessException R(string code, string message) {
			return new DataAccessException(code, message);
		}
	}
}
