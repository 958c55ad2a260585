using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The base of the statements the part runs itself (stored procedure calls): the parsed
  /// statement (Query), its parameters (L), the data source it runs on (avj) and the data access it
  /// runs through; the statement prepared on the first run (PreparedStatement) is reused by the next ones.
  /// </summary>
  internal abstract class CommandBase {
    protected internal SqlParser Query;
    protected internal QueryParameterCollection L;
    protected internal IDataSource avj;
    /// <summary>The statement prepared on the first run.</summary>
    protected internal IDataStatement PreparedStatement;
    /// <summary>The prepared result of the first run.</summary>
    protected internal PreparedResult Prepared;
    /// <summary>Whether the data source is asked if it allows the statement's operation.</summary>
    protected internal bool CheckOperationAllowed;
    private IDataAccess dataAccess;
    private int resultType;
    private int behavior = -1;
    private int affected = -1;

    /// <summary>Sets what the statement runs with: its data source and data access, its parsed text and parameters.</summary>
    internal void Initialize(IDataSource source, IDataAccess access, SqlParser query, QueryParameterCollection parameters) {
      avj = source;
      dataAccess = access;
      Query = query;
      L = parameters;
    }

    /// <summary>Runs the statement: checks, names its parameters and runs it.</summary>
    public IResultSet Execute() {
      ValidateExecution();
      QualifyParameterNames();
      IResultSet result = ExecuteResultSet();
      affected = result == null ? -1 : result.GetRowsAffected();
      return result;
    }

    protected internal abstract IResultSet ExecuteResultSet();

    protected internal virtual void ValidateExecution() {
      if (Query == null)
        throw new DataAccessException("Core", "There is no statement to execute.");
    }

    protected internal virtual void QualifyParameterNames() {
    }

    public virtual int GetAffectedCount() {
      return affected;
    }

    /// <summary>The data access the statement runs through.</summary>
    protected internal IDataAccess GetDataAccess() {
      return dataAccess;
    }

    /// <summary>The result type the statement asks for.</summary>
    protected internal int GetResultType() {
      return resultType;
    }

    /// <summary>The behaviour (row limit) the statement runs with.</summary>
    protected internal int GetBehavior() {
      return behavior;
    }

    /// <summary>Binds the parameters into the parsed statement.</summary>
    protected internal void BindParameters(SqlParser query, QueryParameterCollection parameters, object options) {
      if (query != null && parameters != null && parameters.Size() > 0)
        query.BindParameters(parameters);
    }

    /// <summary>Prepares a statement for the query through the data access.</summary>
    protected internal IDataStatement PrepareStatement(IDataAccess access, SQLQuery query) {
      IDataStatement statement = access.CreateStatement(query);
      Prepared = access.PrepareQuery(statement);
      return statement;
    }
  }
}
