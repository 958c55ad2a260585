using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Deletes a record of the accounting API (or a contact from its group). The processor then gets one empty row, which it counts as the affected row.</summary>
  internal sealed class DeleteDataOperation : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      XeroApi.Send(connection, "DELETE", GetAddress(request), null, request.GetValue("TenantId"));
      processor.HandleResponse(runner.CurrentRow());
      runner.Reset();
    }
  }
}
