/*
 * Wraps an inner IDataAccess held in next and passes each call through to it, returning a fixed
 * fallback such as true, -1, an empty array or null when next is null. Most calls first call b
 * with a ConnectionFlag. They then catch DataAccessException and, when StringUtil.bs matches it
 * against RecoverableError and O() is positive, call vR and run the same method again. Calls that
 * do not match are rethrown. ExecuteQuery registers this object on each returned result set, so
 * OnNextPage runs as pages are fetched.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {

internal sealed class ResilientDataAccess : DataConnectionBase, IDataAccess, INextPageWatcher, IRelationalDataAccess {

  /// <summary>
  /// May be null; every method tests it before use, so a wrapper built with a null inner behaves as
  /// a stub returning the fallback values.
  /// </summary>
  IDataAccess next = default(IDataAccess);

  public ResilientDataAccess(IDataConnection connection, IDataAccess inner) : base(connection) {
    next = inner;
  }

  public Boolean GetAutoCommit() {
    b(ConnectionFlag.Metadata);
    try {
      // With no inner object the answer is true; the catch below applies only to an exception
      // thrown by next.
      return next != null ? next.GetAutoCommit() : true;
    }
    catch (DataAccessException ex) {
      // A retry needs both checks: the exception must match RecoverableError through StringUtil.bs
      // and O() must be above zero; otherwise the original exception is rethrown.
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        // The retry re-enters from the top, so b runs again before the second attempt; there is no
        // local counter, and whether retries stop depends on O().
        return GetAutoCommit();
      }
      throw;
    }
  }

  public void SetAutoCommit(Boolean autoCommit) {
    b(ConnectionFlag.Metadata);
    try {
      if (next != null) {
        next.SetAutoCommit(autoCommit);
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        SetAutoCommit(autoCommit);
      }
      else {
        // Plain throw keeps the inner exception's stack trace; after a successful retry the first
        // failure is swallowed.
        throw;
      }
    }
  }

  public void BeginTransaction() {
    b(ConnectionFlag.Metadata);
    try {
      if (next != null) {
        next.BeginTransaction();
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        BeginTransaction();
      }
      else {
        throw;
      }
    }
  }

  public void CommitTransaction() {
    b(ConnectionFlag.Metadata);
    try {
      if (next != null) {
        next.CommitTransaction();
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        CommitTransaction();
      }
      else {
        throw;
      }
    }
  }

  public void RollbackTransaction() {
    b(ConnectionFlag.Metadata);
    try {
      if (next != null) {
        next.RollbackTransaction();
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        RollbackTransaction();
      }
      else {
        throw;
      }
    }
  }

  public IDataAccess GetNext() {
    return next;
  }

  public Int32 GetIsolationLevel() {
    b(ConnectionFlag.Metadata);
    try {
      // -1 is the fallback level when there is no inner object.
      return next != null ? next.GetIsolationLevel() : -1;
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetIsolationLevel();
      }
      throw;
    }
  }

  public void SetIsolationLevel(Int32 level) {
    b(ConnectionFlag.Metadata);
    try {
      if (next != null) {
        next.SetIsolationLevel(level);
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        SetIsolationLevel(level);
      }
      else {
        throw;
      }
    }
  }

  /// <summary>
  /// No b call and no retry here: an exception from next reaches the caller directly.
  /// </summary>
  public void CancelQuery(IDataStatement statement) {
  if (next != null) {
      next.CancelQuery(statement);
    }
  }

  public void Reset() {
  }

  public CatalogInfo[] GetCatalogs() {
    b(ConnectionFlag.Metadata);
    try {
      // An absent inner object gives an empty array rather than null, so callers can iterate
      // without a null check.
      return next != null ? next.GetCatalogs() : new CatalogInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetCatalogs();
      }
      throw;
    }
  }

  public SchemaInfo[] GetSchemas(String catalog) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetSchemas(catalog) : new SchemaInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetSchemas(catalog);
      }
      throw;
    }
  }

  public TableInfo[] GetTables(String catalog, String schema, String table, String[] tableTypes) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetTables(catalog, schema, table, tableTypes) : new TableInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetTables(catalog, schema, table, tableTypes);
      }
      throw;
    }
  }

  public ColumnInfo[] GetColumns(String catalog, String schema, String table) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetColumns(catalog, schema, table) : new ColumnInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetColumns(catalog, schema, table);
      }
      throw;
    }
  }

  public PrimaryKeyInfo[] GetPrimaryKeys(String catalog, String schema, String table) {
    // No b call or retry; null, not an empty array, when next is null.
    return next != null ? next.GetPrimaryKeys(catalog, schema, table) : null;
  }

  public ForeignKeyInfo[] GetForeignKeys(String catalog, String schema, String table, Int32 keyType) {
    return next != null ? next.GetForeignKeys(catalog, schema, table, keyType) : null;
  }

  public IndexInfo[] GetIndexes(String catalog, String schema, String table) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetIndexes(catalog, schema, table) : new IndexInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetIndexes(catalog, schema, table);
      }
      throw;
    }
  }

  public SpInfo[] GetProcedures(String catalog, String schema, String procedure) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetProcedures(catalog, schema, procedure) : new SpInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetProcedures(catalog, schema, procedure);
      }
      throw;
    }
  }

  public SpParameterInfo[] GetProcedureParameters(String catalog, String schema, String procedure) {
    b(ConnectionFlag.Metadata);
    try {
      return next != null ? next.GetProcedureParameters(catalog, schema, procedure) : new SpParameterInfo[0];
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        return GetProcedureParameters(catalog, schema, procedure);
      }
      throw;
    }
  }

  public IDataStatement CreateStatement(SQLQuery query) {
    // Statement creation and preparation forward directly with null fallbacks, so only
    // ExecuteQuery is retried for queries.
    return next != null ? next.CreateStatement(query) : null;
  }

  public PreparedResult PrepareQuery(IDataStatement statement) {
    return next != null ? next.PrepareQuery(statement) : null;
  }

  public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, Int32 maxRows) {
    // Query-level calls pass ConnectionFlag.Query to b, where metadata calls pass
    // ConnectionFlag.Metadata.
    b(ConnectionFlag.Query);
    try {
      IResultSet result = null;
      if (next != null) {
        result = next.ExecuteQuery(statement, parameters, maxRows);
        if (result != null) {
          // Registering this wrapper ties later page fetches on the result set to OnNextPage
          // below.
          result.AddNextPageWatcher(this);
        }
        return result;
      }
      else {
        return null;
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        // An exception leaves result unassigned, so the retry runs the whole query again with the
        // same statement, parameters and maxRows.
        return ExecuteQuery(statement, parameters, maxRows);
      }
      throw;
    }
  }

  public void TestConnection() {
    b(ConnectionFlag.Query);
    try {
      if (next != null) {
        next.TestConnection();
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        TestConnection();
      }
      else {
        throw;
      }
    }
  }

  public void Connect() {
    // Connect calls R instead of b before forwarding, but uses the same retry rule.
    R();
    try {
      if (next != null) {
        next.Connect();
      }
    }
    catch (DataAccessException ex) {
      if (StringUtil.bs(ex, typeof(RecoverableError)) && O() > 0) {
        vR();
        Connect();
      }
      else {
        throw;
      }
    }
  }

  public void Disconnect() {
  // Disconnect forwards without b or retry, so its failures go straight to the caller.
  if (next != null) {
      next.Disconnect();
    }
  }

  public void OnNextPage(Object state) {
    if (StringUtil.yc(G("_nextpage_ensureoauth"), true)) {
      I();
    }
  }

  /// <summary>
  /// No action at page end; only OnNextPage responds to paging.
  /// </summary>
  public void OnPageEnd(PageInfo page) {
  }

  public IResultSet GetRelationalCatalogs(String pattern) {
    b(ConnectionFlag.Query);
    // Uses the relational interface only if next implements it and returns null otherwise; these
    // relational calls have no retry.
    return ((Object) next is IRelationalDataAccess) ? ((IRelationalDataAccess) next).GetRelationalCatalogs(pattern) : null;
  }

  public IResultSet GetRelationalUsers(String pattern) {
    b(ConnectionFlag.Query);
    return ((Object) next is IRelationalDataAccess) ? ((IRelationalDataAccess) next).GetRelationalUsers(pattern) : null;
  }

  public void ChangeCatalog(String catalog) {
    b(ConnectionFlag.Query);
  if ((Object) next is IRelationalDataAccess) {
      ((IRelationalDataAccess) next).ChangeCatalog(catalog);
    }
  }

}

}
