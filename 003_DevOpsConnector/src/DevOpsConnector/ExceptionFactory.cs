using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Builds the errors of the cache providers: the provider name is the code.
	/// </summary>
	internal static class ExceptionFactory {
		public static DataAccessException Vi(string provider, string message, params object[] args) {
			return new DataAccessException(provider, S(message, args));
		}

		public static DataAccessException Create(string provider, string message, params object[] args) {
			return new DataAccessException(provider, S(message, args));
		}

		public static string S(string message, params object[] args) {
			if (message == null || args == null || args.Length == 0) return message;
			return string.Format(CultureInfo.InvariantCulture, message, args);
		}
	}
}
