using System;

namespace Cluster.Failover {
  /// <summary>An operation or a request to the API, run on a query.</summary>
  internal interface IRequestCommand {
    void ProcessRequest(global::QueryResult query);
  }
}
