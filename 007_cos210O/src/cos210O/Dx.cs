using System;
using System.Globalization;

namespace cos210O {
	/// <summary>Formats a message with its arguments.</summary>
	internal static class Dx {
		/// <summary>
		/// With null or no arguments the format is returned unchanged, so literal braces in it need
		/// no escaping.
		/// </summary>
		public static string H(string format, object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string H(string format, string arg) {
			return string.Format(CultureInfo.InvariantCulture, format, arg);
		}
	}
}
