using System;

namespace dho210N {
  /// <summary>A request the service refused or that could not be sent; the message is the service's.</summary>
  internal class RequestException : Exception {
    public RequestException(string message) : base(message) {}
  }
}
