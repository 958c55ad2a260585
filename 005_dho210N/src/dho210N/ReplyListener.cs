namespace dho210N {
  /// <summary>Receives the reply of an HandlerHttpClient request: R is called per row, with the row in the context's output item.</summary>
  internal interface ReplyListener {
    void R(HubSpotOperationContext context);
  }
}
