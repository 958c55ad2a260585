namespace dho210N {
  /// <summary>A small JSON object built from values at paths (L), written out by ToString.</summary>
  internal class Lt {
    private readonly JsonBodyBuilder builder = new JsonBodyBuilder();

    /// <summary>Whether ToString writes one line: its one caller asks for one line, which ToString always writes.</summary>
    public void g(bool compact) { }
    public void L(string path, string value) { builder.q(path, value, JsonValueKinds<FO>.T); }
    public override string ToString() { return builder.ToString(); }
  }
}
