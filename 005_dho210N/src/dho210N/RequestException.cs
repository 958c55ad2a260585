using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class RequestException : Exception {
    public RequestException(params object[] a){}
    public RequestException(){}
  }
}
