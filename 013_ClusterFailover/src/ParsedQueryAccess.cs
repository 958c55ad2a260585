using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The link of the data-access chain that makes statements: a statement holds its parsed
  /// query, and its parameters are bound into the parsed tree before it goes down the chain.
  /// </summary>
  internal class ParsedQueryAccess : ProxyIDataAccess {
    public ParsedQueryAccess(IDataConnection conn, IDataAccess access) : base(conn, access) {
    }

    public override IDataStatement CreateStatement(SQLQuery query) {
      return new EvdeFen.Cache.DataStatement2(Connection, query);
    }

    public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      if (commandParameters != null && commandParameters.Size() > 0)
        statement.GetQuery().GetQuery().BindParameters(commandParameters);
      return Next.ExecuteQuery(statement, commandParameters, behavior);
    }
  }
}
