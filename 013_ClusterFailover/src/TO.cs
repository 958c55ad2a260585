using System;

namespace Cluster.Failover {
  /// <summary>A metadata read that ran out of time; never swallowed by the system tables.</summary>
  internal class TO : Exception {
    public TO(string message) : base(message) {
    }
  }
}
