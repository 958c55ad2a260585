namespace dho210N {
  /// <summary>A reader that ReaderDriver drives: each ch() sends its next request.</summary>
  internal interface Ks {
    void ch();
  }
}
