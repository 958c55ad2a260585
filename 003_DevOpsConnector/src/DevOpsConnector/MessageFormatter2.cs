using System;
using System.Globalization;

namespace DevOpsConnector {
	/// <summary>
	/// Formats the log lines the part writes.
	/// </summary>
	internal static class MessageFormatter2 {
		/// <summary>
		/// Short name for Format, with the same null and no-argument handling.
		/// </summary>
		public static string F(string message, params object[] args) {
			return Format(message, args);
		}

		public static string Format(string message, params object[] args) {
			// With no arguments the text is returned untouched, so braces in a plain log line
			// never reach string.Format and cannot raise a FormatException. A null message comes
			// back as null.
			if (message == null || args == null || args.Length == 0) return message;
			// The invariant culture keeps numbers in log lines the same on every machine. For
			// example, 1.5 never becomes "1,5".
			return string.Format(CultureInfo.InvariantCulture, message, args);
		}
	}
}
