using System;

namespace dho210N {
  /// <summary>String helpers of the readable handler classes.</summary>
  internal class StringUtils {
    /// <summary>The text from start up to (not including) end, as Java's substring.</summary>
    public static string Substring(string value, int start, int end) {
      return value.Substring(start, end - start);
    }

    /// <summary>The text from start to the end.</summary>
    public static string Substring(string value, int start) {
      return value.Substring(start);
    }

    public static bool AreEqual(string a, string b) {
      return string.Equals(a, b);
    }
  }
}
