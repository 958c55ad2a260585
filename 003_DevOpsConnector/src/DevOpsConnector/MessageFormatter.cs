using System;
using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Builds the errors the part raises: a code (the area, "LicenseException", "Core"...) and a
	/// message with "{0}" placeholders filled from the arguments.
	/// </summary>
	internal static class MessageFormatter {
		public static DataAccessException I(string code, string message, params object[] args) {
			return new DataAccessException(code, Format(message, args));
		}

		public static DataAccessException J(string code, string message, Exception inner, params object[] args) {
			return new DataAccessException(code, Format(message, args), inner);
		}

		public static DataAccessException Create(string code, string message, params object[] args) {
			return new DataAccessException(code, Format(message, args));
		}

		public static DataAccessException CreateError(string code, string message, params object[] args) {
			return new DataAccessException(code, Format(message, args));
		}

		public static DataAccessException CreateException(string code, string message, params object[] args) {
			return new DataAccessException(code, Format(message, args));
		}

		public static string F(string message, params object[] args) {
			return Format(message, args);
		}

		/// <summary>
		/// The message with its placeholders filled; without arguments it is returned as written,
		/// so braces in it stay.
		/// </summary>
		public static string Format(string message, params object[] args) {
			if (message == null || args == null || args.Length == 0) return message;
			return string.Format(CultureInfo.InvariantCulture, message, args);
		}
	}
}
