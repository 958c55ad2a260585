using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The STOREDPROCEDURES operation: a stored procedure of the accounting API. No procedure definition is shipped, so it emits nothing.</summary>
  internal sealed class OperationCommand : TenantOperationBase, IRequestCommand {
    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
    }
  }
}
