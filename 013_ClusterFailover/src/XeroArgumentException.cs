using System;

namespace Cluster.Failover {
  /// <summary>A value given to the part that it cannot use.</summary>
  internal class XeroArgumentException : ArgumentException {
    public XeroArgumentException(string message) : base(message) {
    }
  }
}
