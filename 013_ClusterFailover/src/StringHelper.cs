using System;

namespace Cluster.Failover {
  /// <summary>Plain string helpers: exact comparison and substrings by start and end.</summary>
  internal static class StringHelper {
    /// <summary>The text from a start position to its end.</summary>
    public static string Substring(string value, int start) {
      return value.Substring(start);
    }

    /// <summary>The text from a start position up to (not including) an end position.</summary>
    public static string Substring(string value, int start, int end) {
      return value.Substring(start, end - start);
    }

    /// <summary>True when both texts are equal, case included.</summary>
    public static bool AreEqual(string a, string b) {
      return string.Equals(a, b, StringComparison.Ordinal);
    }

    public static bool EqualsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }
}
