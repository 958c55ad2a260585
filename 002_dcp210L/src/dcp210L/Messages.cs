using System;

namespace dcp210L {
	/// <summary>
	/// Formats the messages of the public classes, as CH does.
	/// </summary>
	internal static class Messages {
		public static string Format(string message, object[] args) {
			return CH.c(message, args);
		}
	}
}
