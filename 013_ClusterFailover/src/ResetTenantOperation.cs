using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Tests the connection (the TESTCONNECTION operation): reads the tenant's organisation and
  /// emits one row, Success = true; an unreachable server or a refused token fails.
  /// </summary>
  internal sealed class ResetTenantOperation : TenantOperationBase, IRequestCommand {
    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
      XeroApi.Send(Connection, "GET", "Organisation", null);
      Context.SetValue("Success", "true");
      Context.EmitRow();
    }
  }
}
