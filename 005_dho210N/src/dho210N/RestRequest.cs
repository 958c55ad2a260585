using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class RestRequest {
    public RestRequest(params object[] a){} public RestRequest(){}
    public dynamic AddRequestListener(params object[] a) { return null; }
    public dynamic SetBody(params object[] a) { return null; }
    public dynamic GetStatusCode(params object[] a) { return null; }
    public dynamic Request(params object[] a) { return null; }
    public dynamic Free(params object[] a) { return null; }
  }
}
