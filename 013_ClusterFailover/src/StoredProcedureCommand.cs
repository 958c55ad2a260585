using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The REPORTS operation: a report of the accounting API run as a stored procedure. No report definition is shipped, so it emits nothing.</summary>
  internal sealed class StoredProcedureCommand : TenantOperationBase, IRequestCommand {
    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
    }
  }
}
