using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Deletes a record of a collection endpoint (a file association, a project's item). The processor then gets one empty row, which it counts as the affected row.</summary>
  internal sealed class DeleteFileOperation : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      XeroApi.Send(connection, "DELETE", GetAddress(request), null, request.GetValue("TenantId"));
      processor.HandleResponse(runner.CurrentRow());
      runner.Reset();
    }
  }
}
