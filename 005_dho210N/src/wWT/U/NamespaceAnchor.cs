namespace wWT.U {
  /// <summary>
  /// FEK, FEQ, FEz, FzF, FzL, Fzw name this namespace in a using directive and use nothing from it;
  /// this class only makes the namespace exist.
  /// </summary>
  internal static class NamespaceAnchor {
  }
}
