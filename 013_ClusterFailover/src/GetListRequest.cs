using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Reads a list of records, page by page, or one record by its id.</summary>
  internal sealed class GetListRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      Read(connection, request, processor, runner, true);
    }
  }
}
