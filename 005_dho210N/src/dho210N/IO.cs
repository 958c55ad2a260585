namespace dho210N {
  /// <summary>
  /// An operation of the runtime: the handler that HubSpotOperationContext.Call runs with the call's context.
  /// </summary>
  internal interface IO {
    void ez(HubSpotOperationContext context);
  }
}
