namespace EvdeFen.Sql.JsonUtilities {
  /// <summary>
  /// Fzm names this namespace in a using directive and uses nothing from it;
  /// this class only makes the namespace exist.
  /// </summary>
  internal static class NamespaceAnchor {
  }
}
