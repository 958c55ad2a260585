using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Adds to a record's history: the body is PUT to the record's address.</summary>
  internal sealed class InsertRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      Reply(Write(connection, request, "PUT", GetAddress(request)), processor, runner);
    }
  }
}
