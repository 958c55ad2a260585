namespace dho210N {
  /// <summary>The request part of an HTTP client (HandlerHttpClient.ckd): its content type (bY) and the reply it fills (w).</summary>
  internal class HttpRequestPart {
    public string ContentType;
    public HandlerHttpClient.Reply Target;

    public void bY(string contentType) { ContentType = contentType; }
    public void w(HandlerHttpClient.Reply reply) { Target = reply; }
  }
}
