using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Writes a record: a new one (Operation INSERT) is PUT to the resource, an existing one
  /// (UPDATE) is POSTed to its address.
  /// </summary>
  internal sealed class UpdateRequest : XeroRequest {
    protected override void Run(IDataConnection connection, IRequestContext request, IRequestProcessor processor, RequestRunner runner) {
      bool insert = StringHelper2.EqualsIgnoreCase(request.GetValue("Operation"), "INSERT") && StringHelper2.IsNullOrEmpty(request.GetValue("ResourceId"));
      Reply(Write(connection, request, insert ? "PUT" : "POST", GetAddress(request)), processor, runner);
    }
  }
}
