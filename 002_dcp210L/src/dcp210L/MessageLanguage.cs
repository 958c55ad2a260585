using System;
using System.Globalization;

namespace dcp210L {
	/// <summary>
	/// The language of the provider's messages, set once per application domain.
	/// </summary>
	internal static class MessageLanguage {
		private static string language;

		public static void t(string name) {
			language = name;
		}

	}
}
