namespace dho210N {
  /// <summary>A small JSON object built from values at paths (L), written out by ToString.</summary>
  internal class Lt {
    private readonly Lw builder = new Lw();

    private bool compact;

    /// <summary>Whether ToString writes the object on one line (true) or indented.</summary>
    public void g(bool compact) { this.compact = compact; }
    public void L(string path, string value) { builder.q(path, value, Fm<FO>.T); }
    public override string ToString() { return compact ? builder.ToString() : Newtonsoft.Json.Linq.JToken.Parse(builder.ToString()).ToString(Newtonsoft.Json.Formatting.Indented); }
  }
}
