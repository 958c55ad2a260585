using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The link of the data-access chain for enhanced SQL: a SELECT's rows come from the next link
  /// (narrowed by the API's filter), and what the API cannot do is done here (ClientQuery).
  /// </summary>
  internal class QueryDataAccess : ProxyIDataAccess {
    public QueryDataAccess(IDataConnection conn, IDataAccess access) : base(conn, access) {
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      IResultSet result = Next.ExecuteQuery(statement, commandParameters, behavior);
      SqlParser parser = statement.GetQuery().GetQuery();
      if (parser.GetStatementType() == StatementType.SELECT && result is RowResultSet)
        return ClientQuery.Apply(parser.GetSelect(), (RowResultSet)result);
      return result;
    }
  }
}
