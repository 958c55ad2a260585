namespace rds210v {
  /// <summary>
  /// Message lookup. The message table is not held; the lookup returns its key.
  /// </summary>
  internal static class ik {
    public static string g(string key) {
      return key;
    }
  }
}
