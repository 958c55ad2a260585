using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Reads a collection endpoint (files, assets, projects) in one request.</summary>
  internal sealed class GetRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      Read(connection, request, processor, runner, false);
    }
  }
}
