using System;

namespace SharePointConnector
{
	/// <summary>
	/// The conversions the part's files call on strings and values: emptiness, and a typed value
	/// with a default when the text is empty or does not parse.
	/// </summary>
	internal static class StringExtensions
	{
		public static bool IsStringEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static bool TryToBool(this string value, bool defaultValue)
		{
			bool result;
			if (string.IsNullOrEmpty(value)) return defaultValue;
			string v = value.Trim();
			if (v == "1" || v.Equals("yes", StringComparison.OrdinalIgnoreCase)) return true;
			if (v == "0" || v.Equals("no", StringComparison.OrdinalIgnoreCase)) return false;
			return bool.TryParse(v, out result) ? result : defaultValue;
		}

		public static int TryToInt(this string value, int defaultValue)
		{
			int result;
			return int.TryParse(value, out result) ? result : defaultValue;
		}

		public static string TryToString(this object value)
		{
			return value == null ? null : value.ToString();
		}

		public static string TryToString(this object value, string defaultValue)
		{
			string text = value == null ? null : value.ToString();
			return string.IsNullOrEmpty(text) ? defaultValue : text;
		}

		public static bool EqualsIgnoreCase(this string value, string other)
		{
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}
	}
}
