using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The OAUTH operation: the OAuth token exchange of the connection. The jobs reach the API with a token already given (OAuthAccessToken), so it emits nothing.</summary>
  internal sealed class OAuthOperation : TenantOperationBase, IRequestCommand {
    public void ProcessRequest(global::QueryResult query) {
      Initialize(query);
    }
  }
}
