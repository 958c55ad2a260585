namespace dho210N {
  /// <summary>
  /// Receives the rows of a request that HubSpotOperationContext.SendRequest sent for it, one call per row of the reply.
  /// </summary>
  internal interface Om {
    void fv(HubSpotScriptItem row);
  }
}
