using System;

namespace Cluster.Failover {
  /// <summary>Takes the reply rows of a request, one at a time.</summary>
  internal interface IRequestProcessor {
    void HandleResponse(IRequestContext row);
  }
}
