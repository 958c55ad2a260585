using System;

namespace cos210O {
	/// <summary>Substring helpers.</summary>
	internal static class joP {
		/// <summary>The text from start up to (not including) end.</summary>
		public static string H(string text, int start, int end) {
			return text.Substring(start, end - start);
		}

		/// <summary>The text from start.</summary>
		public static string i(string text, int start) {
			return text.Substring(start);
		}

		/// <summary>The builder's text from start up to (not including) end.</summary>
		public static string y(TextBuilder builder, int start, int end) {
			return H(builder.ToString(), start, end);
		}

		/// <summary>Whether text starts with prefix.</summary>
		public static bool X(string text, string prefix) {
			return text != null && prefix != null && text.StartsWith(prefix, StringComparison.Ordinal);
		}
	}
}
