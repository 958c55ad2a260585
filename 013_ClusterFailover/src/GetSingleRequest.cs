using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Reads one record of a history table by its id.</summary>
  internal sealed class GetSingleRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      Read(connection, request, processor, runner, false);
    }
  }
}
