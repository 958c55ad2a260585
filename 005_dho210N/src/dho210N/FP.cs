namespace dho210N {
  /// <summary>Receives the rows of a request in one list (G).</summary>
  internal interface FP {
    void G(JavaStyleList<HubSpotScriptItem> rows);
  }
}
