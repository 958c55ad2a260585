using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// ExecutionStrategy that performs cache management on CLEAR CACHE commands.
    /// </summary>
  internal sealed class CacheTableCleaner : IOperation
  {
    private DevOpsConnection connection;

    private ILogger cacheLogger;

    /// <summary>
    /// Gets the default name of the operation; none is defined.
    /// </summary>
    public string GetDefaultName()
    {
      // No default name is defined, so callers receive null.
      return null;
    }

    /// <summary>
    /// Handles the execution of a CLEAR CACHE command.
    /// </summary>
    /// <param name="cmDo">The CLEAR CACHE command details.</param>
    public void CleanCache(IRequestContext cmDo)
    {
      // The cache type decides which of the four metadata tables are dropped or filtered.
      string text = cmDo.DD("CacheType");
      // The connection and logger are stored in fields on every call and used by the helper
      // methods for logging. Each call overwrites what the previous call stored.
      connection = (DevOpsConnection)cmDo.Di("connection");
      cacheLogger = connection.GetLogger();
      IDataAccess dataAccess;
      try
      {
        // Any failure to create the cache data access is wrapped in a DataAccessException with an
        // empty first argument; nothing is dropped in that case.
        dataAccess = connection.CreateCacheDataAccess(false);
      }
      catch (Exception exception)
      {
        throw new DataAccessException("", StringUtil.LD(exception), exception);
      }
      // This branch is also taken when the cache type passes the QL check. All four tables are
      // dropped, each one independently.
      if (StringUtil.yr("ALL", text) || StringUtil.QL(text))
      {
        DropCacheTable(dataAccess, "sys_tables");
        DropCacheTable(dataAccess, "sys_sps");
        DropCacheTable(dataAccess, "sys_tablecolumns");
        DropCacheTable(dataAccess, "sys_spparams");
        return;
      }
      if (StringUtil.yr("TABLES", text))
      {
        DropCacheTable(dataAccess, "sys_tables");
        return;
      }
      if (StringUtil.yr("PROCEDURES", text))
      {
        DropCacheTable(dataAccess, "sys_sps");
        return;
      }
      // For table columns and procedure parameters, a Name that passes the QL check drops the
      // whole table. Any other Name deletes only the rows whose name column matches it.
      if (StringUtil.yr("TABLECOLUMNS", text))
      {
        string text2 = cmDo.DD("Name");
        if (StringUtil.QL(text2))
        {
          DropCacheTable(dataAccess, "sys_tablecolumns");
          return;
        }
        DeleteCacheRows(dataAccess, "sys_tablecolumns", "TableName", text2);
        return;
      }
      // An unrecognized cache type returns without touching any table.
      if (!StringUtil.yr("PROCEDUREPARAMETERS", text))
      {
        return;
      }
      string text3 = cmDo.DD("Name");
      if (StringUtil.QL(text3))
      {
        DropCacheTable(dataAccess, "sys_spparams");
        return;
      }
      DeleteCacheRows(dataAccess, "sys_spparams", "ProcedureName", text3);
    }

    /// <summary>
    /// Checks if a cache table exists.
    /// </summary>
    /// <param name="dataAccess">The data access object.</param>
    /// <param name="tableName">The table name to check.</param>
    /// <returns>True if the table exists; otherwise, false.</returns>
    private bool CacheTableExists(IDataAccess dataAccess, string tableName)
    {
      try
      {
        // A table counts as existing only when it reports at least one column. Any error during
        // the lookup is treated as "does not exist".
        ColumnInfo[] columns = dataAccess.GetColumns(null, null, tableName);
        return columns != null && columns.Length > 0;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Deletes rows from a cache table based on an optional filter.
    /// </summary>
    /// <param name="dataAccess">The data access object.</param>
    /// <param name="tableName">The table name.</param>
    /// <param name="filterColumn">The column to filter by.</param>
    /// <param name="filterValue">The value to filter by.</param>
    private void DeleteCacheRows(IDataAccess dataAccess, string tableName, string filterColumn, string filterValue)
    {
      // A missing cache table is not an error; the call returns without executing SQL or logging.
      if (!this.CacheTableExists(dataAccess, tableName))
      {
        return;
      }
      IResultSet resultSet = null;
      IDataStatement dataStatement = null;
      SqlTextBuilder sqlText = new SqlTextBuilder();
      try
      {
        QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
        // The table and column names are placed between brackets in the SQL text. Only the filter
        // value is sent as the parameter p1.
        sqlText.Uj("DELETE FROM [").Uj(tableName).Uj("]");
        // When either the filter column or the filter value fails the QL check, the WHERE clause
        // is left out and every row of the table is deleted.
        if (!StringUtil.QL(filterColumn) && !StringUtil.QL(filterValue))
        {
          sqlText.Uj(" WHERE ").Uj("[").Uj(filterColumn).Uj("] = @p1");
          queryParameterCollection.Add(new QueryParameter("p1", 16, filterValue));
        }
        dataStatement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sqlText.ToString()), 1));
        resultSet = dataAccess.ExecuteQuery(dataStatement, queryParameterCollection, 0);
        ILogger logger = cacheLogger;
        if (logger != null)
        {
          // Success is logged at severity 3 and failure at severity 1. The format's {2}|{3} slots
          // take "META" and "Cache " from the array.
          int logSeverity = 3;
          string text = "";
          string format = "[{0}|Q-Id]\t[{2}|{3}] Cleared the cache table '{1}.'";
          string[] array = new string[4]
          {
            connection.GetUserConnectionId(),
            tableName,
            "META",
            "Cache "
          };
          logger.Log(logSeverity, text, format, array, "META", "Cache ");
        }
      }
      catch (Exception ex)
      {
        Exception ex2 = ex;
        ILogger logger2 = cacheLogger;
        if (logger2 != null)
        {
          int logSeverity2 = 1;
          string text2 = "";
          string format2 = "[{0}|Q-Id]\t[{4}|{5}] Unable to delete rows from the cache table '{1}'. Query:'{2}', Error: '{3}'";
          string[] array = new string[6]
          {
            connection.GetUserConnectionId(),
            tableName,
            sqlText.ToString(),
            StringUtil.LD(ex2),
            "META",
            "Cache "
          };
          logger2.Log(logSeverity2, text2, format2, array, "META", "Cache ");
        }
      }
      finally
      {
        // Close failures are ignored, so cleanup never masks the outcome of the statement itself.
        if (resultSet != null)
        {
          try
          {
            resultSet.Close();
          }
          catch (Exception ex3)
          {
            _ = ex3;
          }
        }
        if (dataStatement != null)
        {
          try
          {
            dataStatement.Close();
          }
          catch (Exception ex4)
          {
            _ = ex4;
          }
        }
      }
    }

    /// <summary>
    /// Drops a cache table.
    /// </summary>
    private void DropCacheTable(IDataAccess dataAccess, string tableName)
    {
      // A missing table is skipped before any DROP is built, so nothing is logged for it.
      if (!this.CacheTableExists(dataAccess, tableName))
      {
        return;
      }
      IResultSet resultSet = null;
      IDataStatement dataStatement = null;
      SqlTextBuilder sqlText = new SqlTextBuilder();
      try
      {
        QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
        sqlText.Uj("DROP TABLE IF EXISTS [").Uj(tableName).Uj("]");
        dataStatement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sqlText.ToString()), 1));
        resultSet = dataAccess.ExecuteQuery(dataStatement, queryParameterCollection, 0);
        ILogger logger = cacheLogger;
        if (logger != null)
        {
          int logSeverity = 3;
          string text = "";
          string format = "[{0}|Q-Id]\t[{2}|{3}] Dropped the cache table '{1}'.";
          string[] array = new string[4]
          {
            connection.GetUserConnectionId(),
            tableName,
            "META",
            "Cache "
          };
          logger.Log(logSeverity, text, format, array, "META", "Cache ");
        }
      }
      catch (Exception ex)
      {
        Exception ex2 = ex;
        ILogger logger2 = cacheLogger;
        if (logger2 != null)
        {
          int logSeverity2 = 1;
          string text2 = "";
          string format2 = "[{0}|Q-Id]\t[{4}|{5}] Unable to drop the cache table '{1}'. Query:'{2}', Error: '{3}'";
          string[] array = new string[6]
          {
            connection.GetUserConnectionId(),
            tableName,
            sqlText.ToString(),
            StringUtil.LD(ex2),
            "META",
            "Cache "
          };
          logger2.Log(logSeverity2, text2, format2, array, "META", "Cache ");
        }
      }
      finally
      {
        if (resultSet != null)
        {
          try
          {
            resultSet.Close();
          }
          catch (Exception ex3)
          {
            _ = ex3;
          }
        }
        if (dataStatement != null)
        {
          try
          {
            dataStatement.Close();
          }
          catch (Exception ex4)
          {
            _ = ex4;
          }
        }
      }
    }
  }
  internal abstract class InterceptingDataAccess : IDataAccess
  {
    /// <summary>
    /// Sets up the interceptor through which calls to the underlying data access object are invoked.
    /// </summary>
    public abstract void SetupInterceptor();

    protected internal IDataAccess innerAccess;

    protected internal IDataConnection innerConnection;

    /// <summary>
    /// Stays null until a subclass's SetupInterceptor assigns it. Until then every call goes
    /// straight to innerAccess.
    /// </summary>
    protected DelegateInvoker interceptor;

    /// <summary>
    /// Gets the IDataAccess object chained directly to the current instance.
    /// </summary>
    /// <returns>The chained IDataAccess object.</returns>
    public IDataAccess GetNext()
    {
      return innerAccess;
    }

    /// <summary>
    /// Gets the transaction isolation level of the data access object.
    /// </summary>
    /// <returns>The transaction isolation level.</returns>
    public int GetIsolationLevel()
    {
      int result;
      // Each wrapper follows one rule: with an interceptor set, the call is routed through it as a
      // delegate bound to innerAccess; with none, innerAccess is called directly.
      if (interceptor != null)
      {
        GetIsolationLevelDelegate method = innerAccess.GetIsolationLevel;
        // The interceptor returns object, so the cast must match the inner method's return type.
        result = (int)interceptor.Invoke(method, null);
      }
      else
      {
        result = innerAccess.GetIsolationLevel();
      }
        return result;
    }

    /// <summary>
    /// Gets a value indicating whether the data access object is in auto-commit mode.
    /// </summary>
    /// <returns>True if auto-commit mode is enabled; otherwise, false.</returns>
    public bool GetAutoCommit()
    {
      bool result;
      if (interceptor != null)
      {
        GetAutoCommitDelegate method = innerAccess.GetAutoCommit;
        result = (bool)interceptor.Invoke(method, null);
      }
      else
      {
        result = innerAccess.GetAutoCommit();
      }
        return result;
    }

    /// <summary>
    /// Gets information about the available catalogs from the data source.
    /// </summary>
    /// <returns>An array of CatalogInfo objects.</returns>
    public CatalogInfo[] GetCatalogs()
    {
      CatalogInfo[] result;
      if (interceptor != null)
      {
        GetCatalogsDelegate method = innerAccess.GetCatalogs;
        result = (CatalogInfo[])interceptor.Invoke(method, null);
      }
      else
      {
        result = innerAccess.GetCatalogs();
      }
        return result;
    }

    /// <summary>
    /// Gets information about the available schemas within a catalog.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <returns>An array of SchemaInfo objects.</returns>
    public SchemaInfo[] GetSchemas(string catalog)
    {
      SchemaInfo[] result;
      if (interceptor != null)
      {
        GetSchemasDelegate method = innerAccess.GetSchemas;
        result = (SchemaInfo[])interceptor.Invoke(method, new object[] { catalog });
      }
      else
      {
        result = innerAccess.GetSchemas(catalog);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the tables available in the data source.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema name.</param>
    /// <param name="tableName">The table name pattern.</param>
    /// <param name="tableTypes">The table types to include.</param>
    /// <returns>An array of TableInfo objects.</returns>
    public TableInfo[] GetTables(string catalog, string schema, string tableName, string[] tableTypes)
    {
      TableInfo[] result;
      if (interceptor != null)
      {
        GetTablesDelegate method = innerAccess.GetTables;
        result = (TableInfo[])interceptor.Invoke(method, new object[] { catalog, schema, tableName, tableTypes });
      }
      else
      {
        result = innerAccess.GetTables(catalog, schema, tableName, tableTypes);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the columns available in the given table.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema name.</param>
    /// <param name="tableName">The table name</param>
    /// <returns>An array of ColumnInfo objects.</returns>
    public ColumnInfo[] GetColumns(string catalog, string schema, string tableName)
    {
      ColumnInfo[] result;
      if (interceptor != null)
      {
        GetColumnsDelegate method = innerAccess.GetColumns;
        result = (ColumnInfo[])interceptor.Invoke(method, new object[] { catalog, schema, tableName });
      }
      else
      {
        result = innerAccess.GetColumns(catalog, schema, tableName);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the primary keys of the given table.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema.</param>
    /// <param name="tableName">The table name</param>
    /// <returns>An array of primary key metadata objects.</returns>
    public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string tableName)
    {
      PrimaryKeyInfo[] result;
      if (interceptor != null)
      {
        GetPrimaryKeysDelegate method = innerAccess.GetPrimaryKeys;
        result = (PrimaryKeyInfo[])interceptor.Invoke(method, new object[] { catalog, schema, tableName });
      }
      else
      {
        result = innerAccess.GetPrimaryKeys(catalog, schema, tableName);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the foreign keys of the given table.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema.</param>
    /// <param name="tableName">The table name</param>
    /// <param name="type">The kind of foreign keys to retrieve.</param>
    /// <returns>An array of foreign key metadata objects.</returns>
    public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string tableName, int type)
    {
      ForeignKeyInfo[] result;
      if (interceptor != null)
      {
        GetForeignKeysDelegate method = innerAccess.GetForeignKeys;
        result = (ForeignKeyInfo[])interceptor.Invoke(method, new object[] { catalog, schema, tableName, type });
      }
      else
      {
        result = innerAccess.GetForeignKeys(catalog, schema, tableName, type);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the indexes of the given table.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema.</param>
    /// <param name="tableName">The table name
    /// </param>
    /// <returns>An array of index metadata objects.</returns>
    public IndexInfo[] GetIndexes(string catalog, string schema, string tableName)
    {
      IndexInfo[] result;
      if (interceptor != null)
      {
        GetIndexesDelegate method = innerAccess.GetIndexes;
        result = (IndexInfo[])interceptor.Invoke(method, new object[] { catalog, schema, tableName });
      }
      else
      {
        result = innerAccess.GetIndexes(catalog, schema, tableName);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the given stored procedure's parameters.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema.</param>
    /// <param name="procedureName">The stored procedure name</param>
    /// <returns>An array of stored procedure parameter metadata objects.</returns>
    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedureName)
    {
      SpParameterInfo[] result;
      if (interceptor != null)
      {
        GetProcedureParametersDelegate method = innerAccess.GetProcedureParameters;
        result = (SpParameterInfo[])interceptor.Invoke(method, new object[] { catalog, schema, procedureName });
      }
      else
      {
        result = innerAccess.GetProcedureParameters(catalog, schema, procedureName);
      }
        return result;
    }

    /// <summary>
    /// Gets metadata about the given stored procedures.
    /// </summary>
    /// <param name="catalog">The catalog name.</param>
    /// <param name="schema">The schema name.</param>
    /// <param name="procedureName">The procedure name pattern.</param>
    /// <returns>An array of stored procedure metadata objects.</returns>
    public SpInfo[] GetProcedures(string catalog, string schema, string procedureName)
    {
      SpInfo[] result;
      if (interceptor != null)
      {
        GetProceduresDelegate method = innerAccess.GetProcedures;
        result = (SpInfo[])interceptor.Invoke(method, new object[] { catalog, schema, procedureName });
      }
      else
      {
        result = innerAccess.GetProcedures(catalog, schema, procedureName);
      }
        return result;
    }

    /// <summary>
    /// Creates an IDataStatement object from an SQLQuery.
    /// </summary>
    /// <param name="query">The SQLQuery object that contains the prepared statement text.</param>
    /// <returns>A new IDataStatement object.</returns>
    public IDataStatement CreateStatement(SQLQuery query)
    {
      IDataStatement result;
      if (interceptor != null)
      {
        CreateStatementDelegate method = innerAccess.CreateStatement;
        result = (IDataStatement)interceptor.Invoke(method, new object[] { query });
      }
      else
      {
        result = innerAccess.CreateStatement(query);
      }
        return result;
    }

    /// <summary>
    /// Prepares a query object for execution.
    /// </summary>
    /// <param name="statement">The query statement.</param>
    /// <returns>A PreparedResult object containing statement metadata.</returns>
    public PreparedResult PrepareQuery(IDataStatement statement)
    {
      PreparedResult result;
      if (interceptor != null)
      {
        PrepareQueryDelegate method = innerAccess.PrepareQuery;
        result = (PreparedResult)interceptor.Invoke(method, new object[] { statement });
      }
      else
      {
        result = innerAccess.PrepareQuery(statement);
      }
        return result;
    }

    /// <summary>
    /// Executes the provided query statement.
    /// </summary>
    /// <param name="statement">The query to be executed.</param>
    /// <param name="parameters">Query parameters.</param>
    /// <param name="timeout">The execution timeout.</param>
    /// <returns>The result for the executed query.</returns>
    public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int timeout)
    {
      IResultSet result;
      if (interceptor != null)
      {
        ExecuteQueryDelegate method = innerAccess.ExecuteQuery;
        result = (IResultSet)interceptor.Invoke(method, new object[]
        {
          statement,
          parameters,
          timeout
        });
      }
      else
      {
        result = innerAccess.ExecuteQuery(statement, parameters, timeout);
      }
        return result;
    }

    /// <summary>
    /// Tests the connection to the data source.
    /// </summary>
    public virtual void TestConnection()
    {
      if (interceptor != null)
      {
        TestConnectionDelegate method = innerAccess.TestConnection;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.TestConnection();
    }

    /// <summary>
    /// Connects to the data source.
    /// </summary>
    public virtual void Connect()
    {
      if (interceptor != null)
      {
        ConnectDelegate method = innerAccess.Connect;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.Connect();
    }

    /// <summary>
    /// Disconnects from the data source.
    /// </summary>
    public virtual void Disconnect()
    {
      // Disconnect calls the inner object directly, even when an interceptor is set.
      innerAccess.Disconnect();
    }

    /// <summary>
    /// Resets the state of the connection.
    /// </summary>
    public virtual void Reset()
    {
      if (interceptor != null)
      {
        ResetDelegate method = innerAccess.Reset;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.Reset();
    }

    /// <summary>
    /// Sets the auto-commit state of the data source.
    /// </summary>
    /// <param name="autocommit">The state that determines whether to enable auto-commit.</param>
    public void SetAutoCommit(bool autocommit)
    {
      if (interceptor != null)
      {
        SetAutoCommitDelegate method = innerAccess.SetAutoCommit;
        interceptor.Invoke(method, new object[] { autocommit });
        return;
      }
      innerAccess.SetAutoCommit(autocommit);
    }

    /// <summary>
    /// Initiates a transaction for transacted data sources.
    /// </summary>
    public virtual void BeginTransaction()
    {
      if (interceptor != null)
      {
        BeginTransactionDelegate method = innerAccess.BeginTransaction;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.BeginTransaction();
    }

    /// <summary>
    /// Commits a pending transaction on a transacted data source.
    /// </summary>
    public virtual void CommitTransaction()
    {
      if (interceptor != null)
      {
        CommitTransactionDelegate method = innerAccess.CommitTransaction;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.CommitTransaction();
    }

    /// <summary>
    /// Rolls back a pending transaction on a transacted data source.
    /// </summary>
    public virtual void RollbackTransaction()
    {
      if (interceptor != null)
      {
        RollbackTransactionDelegate method = innerAccess.RollbackTransaction;
        interceptor.Invoke(method, null);
        return;
      }
      innerAccess.RollbackTransaction();
    }

    /// <summary>
    /// Sets the transaction isolation level of the data access object.
    /// </summary>
    /// <param name="isolationLevel">The transaction isolation level.</param>
    public void SetIsolationLevel(int isolationLevel)
    {
      if (interceptor != null)
      {
        SetIsolationLevelDelegate method = innerAccess.SetIsolationLevel;
        interceptor.Invoke(method, new object[] { isolationLevel });
        return;
      }
      innerAccess.SetIsolationLevel(isolationLevel);
    }

    /// <summary>
    /// Cancels the query for the provided data statement.
    /// </summary>
    /// <param name="statement">The data statement.</param>
    public void CancelQuery(IDataStatement statement)
    {
      if (interceptor != null)
      {
        CancelQueryDelegate method = innerAccess.CancelQuery;
        interceptor.Invoke(method, new object[] { statement });
        return;
      }
      innerAccess.CancelQuery(statement);
    }

    /// <summary>
    /// Each delegate mirrors an IDataAccess signature so the interceptor can call the method
    /// through DynamicInvoke with a matching object[] of arguments.
    /// </summary>
    private delegate void CommitTransactionDelegate();

    private delegate IResultSet ExecuteQueryDelegate(IDataStatement p0, QueryParameterCollection p1, int p2);

    private delegate IDataStatement CreateStatementDelegate(SQLQuery p0);

    private delegate ColumnInfo[] GetColumnsDelegate(string p0, string p1, string p2);

    private delegate PreparedResult PrepareQueryDelegate(IDataStatement p0);

    private delegate void RollbackTransactionDelegate();

    private delegate bool GetAutoCommitDelegate();

    private delegate IndexInfo[] GetIndexesDelegate(string p0, string p1, string p2);

    private delegate int GetIsolationLevelDelegate();

    private delegate SpParameterInfo[] GetProcedureParametersDelegate(string p0, string p1, string p2);

    private delegate void BeginTransactionDelegate();

    private delegate CatalogInfo[] GetCatalogsDelegate();

    private delegate void SetAutoCommitDelegate(bool p0);

    private delegate void ResetDelegate();

    private delegate PrimaryKeyInfo[] GetPrimaryKeysDelegate(string p0, string p1, string p2);

    private delegate void CancelQueryDelegate(IDataStatement dataStatement);

    private delegate ForeignKeyInfo[] GetForeignKeysDelegate(string p0, string p1, string p2, int p3);

    private delegate SchemaInfo[] GetSchemasDelegate(string p0);

    private delegate void ConnectDelegate();

    private delegate TableInfo[] GetTablesDelegate(string p0, string p1, string p2, string[] p3);

    private delegate SpInfo[] GetProceduresDelegate(string p0, string p1, string p2);

    private delegate void SetIsolationLevelDelegate(int p0);

    private delegate void TestConnectionDelegate();
  }
  internal class ClusterDataAccess : InterceptingDataAccess, IRelationalDataAccess
  {
    /// <summary>
    /// Connection states, in order: disconnected, opened, ready. Connect advances through them, and
    /// Disconnect always returns to StateDisconnected.
    /// </summary>
    private static readonly int StateDisconnected = 0;

    private static readonly int StateOpened = 1;

    private static readonly int StateReady = 2;

    private static readonly string LogCategory = "Cluster";

    private ClusterManager clusterManager;

    private int connectionState;

    private bool inTransaction;

    private int isolationLevel;

    public override void SetupInterceptor()
    {
      // Captures innerAccess and innerConnection as they are at this call, so those fields must be
      // set before SetupInterceptor runs.
      interceptor = new ClusterDataAccess.FailoverInvoker(this, innerAccess, innerConnection);
    }

    /// <summary>
    /// Tests the connection to the database. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void TestConnection()
    {
      // With a live connection the test runs on the current channel and switches channel after
      // each recognized failure. Otherwise a full Connect is done and always followed by
      // Disconnect, so the test leaves the state disconnected even when Connect throws.
      if (connectionState != StateDisconnected)
      {
        while (true)
        {
          try
          {
            innerAccess.TestConnection();
          }
          catch (Exception obj)
          {
            // A null result from L means the failure is not a channel failure, and it is rethrown
            // as is.
            Exception exception = clusterManager.L(obj);
            if (exception != null)
            {
              clusterManager.c(exception, "testConnection");
              HandleChannelSwitch();
              continue;
            }
            throw;
          }
          break;
        }
        return;
      }
      try
      {
        Connect();
      }
      finally
      {
        Disconnect();
      }
    }

    /// <summary>
    /// Connects to the database. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void Connect()
    {
      // Connect cannot proceed without a ClusterManager, so this fails early with a
      // ClusterException instead of a null dereference later.
      if (clusterManager == null)
      {
        throw new ClusterException(LogCategory, "The instance of ClusterManager cannot be empty.");
      }
      // Both clusterManager calls run before any connect attempt, including when the connection is
      // already ready.
      clusterManager.L();
      clusterManager.F();
      // Retries until the state reaches StateReady. StateOpened is kept across attempts, so if the
      // connect step succeeded but the isolation lookup failed, the next pass does not connect
      // again.
      while (connectionState != StateReady)
      {
        try
        {
          if (connectionState == StateDisconnected)
          {
            innerAccess.Connect();
            connectionState = StateOpened;
          }
          // The isolation level is read again and the transaction flag cleared on every successful
          // pass, so both always describe the channel that just became ready.
          isolationLevel = innerAccess.GetIsolationLevel();
          inTransaction = false;
          connectionState = StateReady;
        }
        catch (Exception ex)
        {
          Exception exception = clusterManager.L(ex);
          if (exception != null)
          {
            clusterManager.c(exception, "connect");
            continue;
          }
          throw;
        }
      }
    }

    /// <summary>
    /// Disconnects from the database. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void Disconnect()
    {
      try
      {
        innerAccess.Disconnect();
      }
      catch (Exception ex)
      {
        WriteLog(1, LogCategory, StringUtil.GU("Failed to execute method disconnect, error message: {0}", StringUtil.LD(ex)));
        throw;
      }
      finally
      {
        // Runs even when the inner Disconnect throws, so the state is always StateDisconnected
        // afterwards and the next Connect starts from scratch.
        connectionState = StateDisconnected;
        clusterManager.b();
      }
    }

    /// <summary>
    /// Resets (i.e. re-initializes) the current connection. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void Reset()
    {
      innerAccess.Reset();
    }

    /// <summary>
    /// Begins a new transaction. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void BeginTransaction()
    {
      // A recognized failure switches channel and retries. inTransaction is set only after the
      // inner call succeeds, so a failed begin never marks the connection as transacted.
      while (true)
      {
        try
        {
          innerAccess.BeginTransaction();
          inTransaction = true;
          break;
        }
        catch (Exception ex)
        {
          Exception exception = clusterManager.L(ex);
          if (exception == null)
          {
            throw;
          }
          else
          {
            clusterManager.c(exception, "beginTransaction");
            HandleChannelSwitch();
            continue;
          }
        }
      }
    }

    /// <summary>
    /// Commits the current transaction. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void CommitTransaction()
    {
      try
      {
        innerAccess.CommitTransaction();
      }
      catch (Exception ex)
      {
        WriteLog(5, LogCategory, StringUtil.GU("Failed to commit transaction, error message: {0}", StringUtil.LD(ex)));
        throw ex;
      }
      // Reached only when the commit succeeded. The flag is cleared before the channel switch,
      // because the switch is allowed only outside a transaction.
      inTransaction = false;
      clusterManager.G();
      HandleChannelSwitch();
    }

    /// <summary>
    /// Rolls back the current transaction. (DataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    public override void RollbackTransaction()
    {
      // A failed rollback is logged at severity 5 and rethrown. Unlike commit, it never triggers a
      // channel switch.
      try
      {
        innerAccess.RollbackTransaction();
      }
      catch (Exception ex)
      {
        WriteLog(5, LogCategory, StringUtil.GU("Failed to rollback transaction, error message: {0}", StringUtil.LD(ex)));
        throw ex;
      }
      inTransaction = false;
    }

    /// <summary>
    /// Loops until the channel returned by clusterManager.n reports a() as true. A recognized
    /// failure while applying the switch is reported and the loop tries again; an unrecognized one
    /// is rethrown.
    /// </summary>
    private void HandleChannelSwitch()
    {
      while (true)
      {
        ConnectionChannel channel = clusterManager.n();
        if (channel.a())
        {
          break;
        }
        try
        {
          // The transaction flag is cleared before switching, since no transaction carries over to
          // another channel.
          inTransaction = false;
          channel.n();
        }
        catch (Exception exception)
        {
          Exception exception2 = clusterManager.L(exception);
          if (exception2 == null)
          {
            throw;
          }
          WriteLog(1, LogCategory, StringUtil.GU("Switch successfully, but failed to update the transaction status, error message: {0}", StringUtil.LD(exception2)));
          clusterManager.c(exception2, "onChannelSwitched");
          continue;
        }
        break;
      }
    }

    private void WriteLog(int a, string b, string d)
    {
      // Logging is skipped when the inner connection has no logger, so these log calls never throw
      // for that reason.
      bool flag = innerConnection.GetLogger() != null;
      if (flag)
      {
        innerConnection.GetLogger().Log(a, b, d);
      }
    }

    /// <summary>
    /// Gets the names of the relational data sources available on the server. (IRelationalDataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    /// <param name="filter">The filter of the catalogs.</param>
    /// <returns>The data set of the metadata.</returns>
    public IResultSet GetRelationalCatalogs(string filter)
    {
      // Returns null instead of throwing when the inner object does not implement
      // IRelationalDataAccess. These relational calls bypass the interceptor and are never
      // retried.
      return (this.innerAccess is IRelationalDataAccess)
        ? ((IRelationalDataAccess)this.innerAccess).GetRelationalCatalogs(filter)
        : null;
    }

    /// <summary>
    /// Gets the names of the mapped user names available on the server. (IRelationalDataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    /// <param name="filter">The filter of the users.</param>
    /// <returns>The data set of the metadata.</returns>
    public IResultSet GetRelationalUsers(string filter)
    {
      return (this.innerAccess is IRelationalDataAccess) ? ((IRelationalDataAccess)this.innerAccess).GetRelationalUsers(filter) : null;
    }

    /// <summary>
    /// Changes the name of the current relational data source. (IRelationalDataAccess override). This method uses the channel marked as activated within the failover group.
    /// </summary>
    /// <param name="name">The new name of the current relational data source.</param>
    public void ChangeCatalog(string name)
    {
      // Does nothing when the inner object is not relational.
      if (innerAccess is IRelationalDataAccess)
      {
        ((IRelationalDataAccess)innerAccess).ChangeCatalog(name);
        return;
      }
    }

    internal sealed class FailoverInvoker : DelegateInvoker
    {
      private ClusterDataAccess owner;

      private IDataAccess target;

      private IDataConnection connection;

      public FailoverInvoker(ClusterDataAccess a, IDataAccess b, IDataConnection d)
      {
        owner = a;
        target = b;
        connection = d;
      }

      /// <summary>
      /// Invokes the method on the target (reflection delegate invocation code)
      /// </summary>
      /// <param name="method">The method to invoke.</param>
      /// <param name="args">Any arguments to the method.</param>
      public override object Invoke(Delegate method, object[] args)
      {
        object obj = null;
        // Runs the call again after each failure that clusterManager.L turns into a non-null
        // exception. The loop ends on the first success, or on a failure for which L returns null;
        // that failure is rethrown unwrapped.
        while (true)
        {
          try
          {
            // The delegate stays bound to the inner object captured when the wrapper method ran,
            // so a retry calls that same object again. Whatever channel switch HandleChannelSwitch
            // made must take effect beneath it.
            obj = method.DynamicInvoke(args);
            break;
          }
          catch (Exception ex)
          {
            // Inside a transaction no retry is tried, because statements already run on the failed
            // channel cannot be replayed on another one. The inner exception is rethrown because
            // DynamicInvoke wraps whatever the target throws in a TargetInvocationException, so
            // callers see the original error.
            if (owner.inTransaction)
            {
              throw ex.InnerException;
            }
            Exception exception = owner.clusterManager.L(ex);
            if (exception != null)
            {
              // The reflected name of the bound inner method is both reported to clusterManager.c
              // and compared below to decide whether the statement argument must be rebuilt.
              string text = method.Method.Name;
              owner.clusterManager.c(exception, text);
              owner.HandleChannelSwitch();
              if (StringUtil.yr(text, "prepareQuery") || StringUtil.yr(text, "executeQuery"))
              {
                // A statement from the failed attempt is closed and replaced before the retry.
                // Because args is the same array passed to DynamicInvoke, the next pass uses the
                // new statement.
                if (args[0] is IDataStatement)
                {
                  try
                  {
                    ((IDataStatement)args[0]).Close();
                  }
                  catch (Exception ex2)
                  {
                    // A failure to close the old statement is only logged at severity 3, so it
                    // never stops the retry.
                    if (connection.GetLogger() != null)
                    {
                      connection.GetLogger().Log(3, ClusterDataAccess.LogCategory, StringUtil.GU("Failed to close current statement, error message: {0}", StringUtil.LD(ex2)));
                    }
                  }
                  // CreateStatement goes through this class's own wrapper, so building the new
                  // statement can itself fail over and retry.
                  args[0] = owner.CreateStatement(((IDataStatement)args[0]).GetQuery());
                }
                else
                {
                  // For these two methods the first argument must be a statement. Any other type
                  // ends the retry loop with an exception naming the method.
                  throw new Exception(StringUtil.GU("Invalid method name: {0}", text));
                }
              }
              continue;
            }
            // A failure not recognized by L ends the loop and surfaces unwrapped to the caller.
            throw ex.InnerException;
          }
        }
        return obj;
      }
    }
  }

  internal abstract class DelegateInvoker
  {
    protected DelegateInvoker()
    {
    }

    /// <summary>
    /// Invokes the method on the target (reflection delegate invocation code)
    /// </summary>
    /// <param name="method">The method to invoke.</param>
    /// <param name="args">Any arguments to the method.</param>
    public abstract object Invoke(Delegate method, object[] args);
  }
}
