using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using Cluster.Failover;

/// <summary>
/// The result of one query: the objects it runs with, by name ("connection", "query",
/// "parameters", "request"...), and the hooks that check it, prepare it and build its result set.
/// </summary>
internal abstract class QueryResult {
  private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

  /// <summary>An object the query runs with, by name, or null.</summary>
  public object GetItem(string name) {
    object value;
    return items.TryGetValue(name, out value) ? value : null;
  }

  protected internal void Put(string name, object value) {
    items[name] = value;
  }

  /// <summary>Runs the query with the given parameters and returns its result set.</summary>
  public virtual IResultSet ExecuteQuery(QueryParameterCollection parameters) {
    ValidateState();
    ValidateExecution();
    PrepareQuery();
    return BuildResultSet();
  }

  protected internal virtual void ValidateState() {
  }

  protected internal virtual void ValidateExecution() {
  }

  protected internal virtual void PrepareQuery() {
  }

  protected internal virtual IResultSet BuildResultSet() {
    return null;
  }

  protected internal virtual IResultSet CacheResult(IResultSet result) {
    return result;
  }

  public virtual void AssignQuery(SqlParser query) {
  }

  public virtual bool OptimizeQuery() {
    return false;
  }

  public virtual bool NeedsTableAccess() {
    return true;
  }
}
