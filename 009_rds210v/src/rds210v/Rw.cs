using System;

namespace rds210v {
  internal static class Rw {
    /// <summary>Case-insensitive equality of two names.</summary>
    public static bool sM(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }
}
