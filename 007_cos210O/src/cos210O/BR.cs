using System;
using System.Globalization;

namespace cos210O {
	/// <summary>
	/// The messages of the part: H sets the language they are shown in; j is the language the
	/// message tables hold translations for, none here, so a lookup returns the message itself,
	/// formatted with its arguments.
	/// </summary>
	internal static class BR {
		/// <summary>The language the message tables translate into: none.</summary>
		public static string j = null;
		private static string language = "en";

		public static void H(string value) {
			language = value;
		}

		/// <summary>The message of the table in the current language, formatted with the arguments.</summary>
		public static string a(gD table, string message, object[] args) {
			string text = table == null ? message : table.q(language, message);
			return args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args);
		}

		/// <summary>An error with the code and the message of the table.</summary>
		public static Uz I(gD table, string code, string message, object[] args) {
			return new Uz(code, a(table, message, args));
		}
	}
}
