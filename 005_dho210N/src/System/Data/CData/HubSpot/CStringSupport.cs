namespace System.Data.CData.HubSpot {
  /// <summary>Culture-free string helpers of the connection layer.</summary>
  internal static class CStringSupport {
    public static string ToLower(string value) {
      // Null passes through; the invariant culture gives the same result in every locale.
      return value == null ? null : value.ToLowerInvariant();
    }

    public static bool EqualsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }
}
