using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class RestCommand {
    public RestCommand(params object[] a){} public RestCommand(){}
    public dynamic SetRequestContentType(params object[] a) { return null; }
    public dynamic SetRequestUrl(params object[] a) { return null; }
    public dynamic SetRetryStatusCodes(params object[] a) { return null; }
    public dynamic SetOAuthHeader(params object[] a) { return null; }
  }
}
