using System;

namespace System.Data.CData.OData {
  internal static class StringExtensions {
    /// <summary>
    /// The key a connection property is stored under: the name or display name without spaces,
    /// lower-cased, so "Auth Key", "AuthKey" and "authkey" are one property.
    /// </summary>
    public static string getStaticPropertyName(string name) {
      if (name == null)
        return null;
      return name.Replace(" ", "").ToLowerInvariant();
    }

    public static bool isNullOrEmpty(string value) {
      return string.IsNullOrEmpty(value);
    }

    public static bool equalsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static bool contains(string value, string part, bool caseSensitive) {
      if (value == null || part == null)
        return false;
      return value.IndexOf(part, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
    }
  }
}
