using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The query an operation or a request runs on: the connection, the parsed statement and its
  /// parameters, the request's values, the processor of its reply rows and the runner that
  /// collects them.
  /// </summary>
  internal sealed class OperationQuery : QueryResult {
    public OperationQuery(IDataConnection connection, SqlParser query, QueryParameterCollection parameters,
        IRequestContext request, IRequestProcessor processor, RequestRunner context) {
      Put("connection", connection);
      Put("query", query);
      Put("parameters", parameters);
      Put("request", request);
      Put("processor", processor);
      Put("context", context);
    }
  }
}
