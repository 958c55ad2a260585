using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Runs SQL text through a connection's data access (an operation's own read-backs).</summary>
  internal sealed class StatementRunner {
    /// <summary>A query of the given SQL on the connection, run when its result set is asked for.</summary>
    public global::QueryResult CreateQuery(ConnectionContext connection, int resultType, string sql) {
      return new SqlQuery(connection, new SQLQuery(SqlParser.Parse(sql), resultType));
    }

    private sealed class SqlQuery : global::QueryResult {
      private readonly ConnectionContext connection;
      private readonly SQLQuery query;

      internal SqlQuery(ConnectionContext connection, SQLQuery query) {
        this.connection = connection;
        this.query = query;
        Put("connection", connection);
        Put("query", query.GetQuery());
      }

      /// <summary>Runs the query through the chain the factory builds for this connection, so it reaches the server the connection names now.</summary>
      public override IResultSet ExecuteQuery(QueryParameterCollection parameters) {
        IDataAccess access = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default);
        return access.ExecuteQuery(access.CreateStatement(query), parameters, -1);
      }
    }
  }

  /// <summary>The statement runner of a connection.</summary>
  internal static class StatementRunnerExtensions {
    public static StatementRunner GetStatementRunner(this ConnectionContext connection) {
      return new StatementRunner();
    }
  }
}
