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

		public static DataAccessException R(string code, string message, object[] args) {
			return new DataAccessException(code, args == null || args.Length == 0 ? message : string.Format(message, args));
		}
	}
}
