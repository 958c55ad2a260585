using System;

namespace SharePointConnector
{
	/// <summary>
	/// The text helpers JPath calls: slices by start and end position, and a name comparison
	/// that ignores case.
	/// </summary>
	internal static class StringHelper
	{
		/// <summary>Whether the two names are equal, ignoring case.</summary>
		public static bool b(string name, string other)
		{
			return string.Equals(name, other, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The text from start to its end.</summary>
		public static string P(string text, int start)
		{
			return text.Substring(start);
		}

		/// <summary>The text from start up to (not including) end.</summary>
		public static string Substring(string text, int start, int end)
		{
			return text.Substring(start, end - start);
		}
	}
}
