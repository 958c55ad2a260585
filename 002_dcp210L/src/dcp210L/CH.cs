using System;
using System.Globalization;

namespace dcp210L {
	/// <summary>
	/// Formats a message: the text (or message key) with its arguments put in.
	/// </summary>
	internal static class CH {
		public static string c(string message, object[] args) {
			return args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
		}
	}
}
