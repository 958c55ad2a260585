using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Writes a record of a collection endpoint (files, assets, projects): POSTed to its address.</summary>
  internal sealed class MergeRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      Reply(Write(connection, request, "POST", GetAddress(request)), processor, runner);
    }
  }
}
