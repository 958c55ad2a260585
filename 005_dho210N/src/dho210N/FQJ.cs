namespace dho210N {
  /// <summary>The request part of an HTTP client (Ltg.ckd): its content type (bY) and the reply it fills (w).</summary>
  internal class FQJ {
    public string ContentType;
    public Ltg.Reply Target;

    public void bY(string contentType) { ContentType = contentType; }
    public void w(Ltg.Reply reply) { Target = reply; }
  }
}
