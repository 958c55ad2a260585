using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The last link of the data-access chain: the one that reaches the accounting API (through
  /// XeroApi), reads the table definitions for metadata, and runs statements through the table's
  /// operation. A server that cannot be reached fails with a ConnectionLostException, which the
  /// retrying and failover links act on.
  /// </summary>
  internal class BaseDataAccess : IDataAccess {
    private readonly IDataConnection connection;
    private readonly IDataAccess next;
    private bool connected;
    private bool autoCommit = true;
    private int isolationLevel;

    public BaseDataAccess(IDataConnection connection, IDataAccess next) {
      this.connection = connection;
      this.next = next;
    }

    internal string Send(string method, string resource, string body) {
      return XeroApi.Send(connection, method, resource, body);
    }

    public IDataAccess GetNext() {
      return next;
    }

    public int GetIsolationLevel() {
      return isolationLevel;
    }

    public void SetIsolationLevel(int level) {
      isolationLevel = level;
    }

    public bool GetAutoCommit() {
      return autoCommit;
    }

    public void SetAutoCommit(bool commitOption) {
      autoCommit = commitOption;
    }

    /// <summary>Reads the organisation of the tenant: the API answers it only when it is reachable and the token is good.</summary>
    public void TestConnection() {
      Send("GET", "Organisation", null);
    }

    public void Connect() {
      InitiateOAuth();
      TestConnection();
      connected = true;
    }

    /// <summary>With InitiateOAuth set, the OAUTH operation gets or refreshes the access token first.</summary>
    private void InitiateOAuth() {
      string initiate = connection.GetConnectionProperty("InitiateOAuth");
      if (StringHelper2.IsNullOrEmpty(initiate) || StringHelper2.EqualsIgnoreCase(initiate, "OFF"))
        return;
      IRequestCommand operation = (IRequestCommand)Activator.CreateInstance(XeroDataAccessFactory.TypeRegistry.Get("MELMETRO.XEROADOOPS.OAUTH"));
      operation.ProcessRequest(new OperationQuery(connection, null, null, new XeroRequestContext(), null, new RequestRunner(connection, null, null)));
    }

    public void Disconnect() {
      connected = false;
    }

    internal bool IsConnected() {
      return connected;
    }

    public void Reset() {
    }

    public void BeginTransaction() {
    }

    public void CommitTransaction() {
    }

    public void RollbackTransaction() {
    }

    public void CancelQuery(IDataStatement statement) {
    }

    public CatalogInfo[] GetCatalogs() {
      return new CatalogInfo[] { new CatalogInfo(connection.GetCatalogName(), null) };
    }

    public SchemaInfo[] GetSchemas(string catalog) {
      return new SchemaInfo[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
    }

    /// <summary>The tables of the connection's schema whose names match the pattern (% and _), from the table definitions.</summary>
    public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
      List<TableInfo> tables = new List<TableInfo>();
      foreach (string name in TableDefinitions.GetTableNames(GetLocation(), StringHelper2.ValueOrDefault(schema, connection.GetSchemaName()))) {
        if (!StringHelper2.IsNullOrEmpty(table) && !StringHelper2.MatchesPattern(table, name))
          continue;
        TableInfo info = TableDefinitions.GetTable(GetLocation(), connection.GetCatalogName(), name);
        if (types == null || types.Length == 0 || Array.Exists(types, t => StringHelper2.EqualsIgnoreCase(t, info.GetTableType())))
          tables.Add(info);
      }
      return tables.ToArray();
    }

    /// <summary>The columns of a table from its definition; none for a table that is not defined.</summary>
    public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      return TableDefinitions.GetColumns(GetLocation(), connection.GetCatalogName(), table) ?? new ColumnInfo[0];
    }

    /// <summary>The key columns of a table, in definition order.</summary>
    public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
      List<PrimaryKeyInfo> keys = new List<PrimaryKeyInfo>();
      foreach (ColumnInfo column in GetColumns(catalog, schema, table)) {
        if (column.GetIsKey())
          keys.Add(new PrimaryKeyInfo(keys.Count + 1, "PK_" + column.GetTableName(), column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetColumnName(), null));
      }
      return keys.ToArray();
    }

    public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
      return new ForeignKeyInfo[0];
    }

    /// <summary>The primary key's index: one entry per key column.</summary>
    public IndexInfo[] GetIndexes(string catalog, string schema, string table) {
      List<IndexInfo> indexes = new List<IndexInfo>();
      foreach (PrimaryKeyInfo key in GetPrimaryKeys(catalog, schema, table))
        indexes.Add(new IndexInfo(key.GetCatalogName(), key.GetSchemaName(), key.GetTableName(), key.GetKeyName(), key.GetColumnName(), true, true, 0, "A", key.GetKeySeq(), null));
      return indexes.ToArray();
    }

    public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      return new SpInfo[0];
    }

    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      return new SpParameterInfo[0];
    }

    /// <summary>The system table of a name (sys_tablecolumns, sys_primarykeys...), or null.</summary>
    internal static SystemTableProvider GetSystemTable(string table) {
      SystemTableProvider[] tables = {
        new TableColumnsProvider(), new PrimaryKeysProvider(), new ForeignKeysProvider(),
        new IndexesProvider(), new KeyColumnsProvider(), new ProcedureParametersProvider()
      };
      foreach (SystemTableProvider candidate in tables) {
        if (StringHelper2.EqualsIgnoreCase(candidate.GetName(), table)) {
          candidate.InitializeColumns();
          return candidate;
        }
      }
      return null;
    }

    /// <summary>The rows of a system table, read through this link's metadata.</summary>
    private IResultSet ReadSystemTable(SystemTableProvider system, SqlQueryStatement select, QueryParameterCollection parameters) {
      ColumnInfo[] columns = system.GetColumns();
      List<object[]> rows = new List<object[]>();
      foreach (IRequestContext row in system.ReadRows(new DataAccessAdapter(connection, this), select, parameters)) {
        object[] values = new object[columns.Length];
        for (int i = 0; i < columns.Length; i++)
          values[i] = row.GetValue(columns[i].GetColumnName());
        rows.Add(values);
      }
      return new RowResultSet(columns, rows, -1);
    }

    private string GetLocation() {
      string location = connection.GetConnectionProperty("Location");
      return location == null ? null : Environment.ExpandEnvironmentVariables(location);
    }

    public IDataStatement CreateStatement(SQLQuery query) {
      return new EvdeFen.Cache.DataStatement2(connection, query);
    }

    public PreparedResult PrepareQuery(IDataStatement statement) {
      return null;
    }

    /// <summary>
    /// Runs a statement through its table's operation: the table definition gives the request
    /// values of the statement's method (SELECT GET, INSERT and UPSERT POST, UPDATE MERGE, DELETE
    /// DELETE) and the operation to run; the rows the operation emits are the result. A SELECT
    /// gives the table's columns; a write gives the count of rows it affected. An UPDATE or DELETE
    /// whose WHERE names neither the key nor a line's Id ("2|key") is run once for each row its
    /// WHERE picks.
    /// </summary>
    public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
      SqlParser parser = statement.GetQuery().GetQuery();
      StatementType type = parser.GetStatementType();
      // No stored procedure is defined for the API: a call finds none, which the statement
      // reports as a missing procedure.
      if (type == StatementType.EXEC || type == StatementType.CALL)
        return null;
      if (type == StatementType.UPSERT) {
        parser = new SqlParser(parser.GetOriginal().TrimStart().Substring(6).Insert(0, "INSERT"));
        if (commandParameters != null && commandParameters.Size() > 0)
          parser.BindParameters(commandParameters);
      }
      string table = parser.GetStatement().GetTableName();
      SystemTableProvider system = type == StatementType.SELECT ? GetSystemTable(table) : null;
      if (system != null)
        return ReadSystemTable(system, parser.GetSelect(), commandParameters);

      if (type == StatementType.SELECT)
        return ToResultSet(GetColumns(null, null, table), Run(parser, type, table, commandParameters));

      List<SqlParser> runs = new List<SqlParser>();
      string key = GetKeyColumn(table);
      if ((type == StatementType.UPDATE || type == StatementType.DELETE) && key != null
          && XeroFilterBuilder.GetColumnValueFromStatement(parser.GetStatement(), key) == null
          && XeroFilterBuilder.GetColumnValueFromStatement(parser.GetStatement(), "Id") == null) {
        foreach (string value in SelectKeys(parser, table, key, commandParameters)) {
          SqlParser one = (SqlParser)parser.Clone();
          one.GetStatement().SetCriteria(new SqlCriteria(new SqlGeneralColumn(key), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, value)));
          runs.Add(one);
        }
      } else {
        runs.Add(parser);
      }
      int affected = 0;
      foreach (SqlParser run in runs) {
        foreach (StringIndexMap<string, string> row in Run(run, type, table, commandParameters))
          affected += StringHelper2.ToInt(row.Get("@affectedrows"), 0);
      }
      return new RowResultSet(new ColumnInfo[0], new List<object[]>(), affected);
    }

    /// <summary>Runs one statement through its table's operation and returns the rows it emitted.</summary>
    private List<StringIndexMap<string, string>> Run(SqlParser parser, StatementType type, string table, QueryParameterCollection parameters) {
      string method = type == StatementType.SELECT ? "GET" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : "POST";
      string operationName;
      IRequestContext request = TableDefinitions.GetRequest(GetLocation(), table, method, out operationName);
      if (request == null)
        throw new XeroException("Xero", "The table '" + table + "' does not support " + method + ".");
      Type operationType = operationName == null ? null : XeroDataAccessFactory.TypeRegistry.Get(operationName);
      if (operationType == null)
        throw new XeroException("Xero", "The operation '" + operationName + "' is not known.");
      IRequestCommand operation = (IRequestCommand)Activator.CreateInstance(operationType);
      RequestRunner runner = new RequestRunner(connection, parser, parameters);
      operation.ProcessRequest(new OperationQuery(connection, parser, parameters, request, operation as IRequestProcessor, runner));
      return runner.GetRows();
    }

    /// <summary>The keys of the rows an UPDATE's or DELETE's WHERE picks: read with the API's filter, then checked on the client.</summary>
    private List<string> SelectKeys(SqlParser write, string table, string key, QueryParameterCollection parameters) {
      SqlParser read = SqlParser.Parse("SELECT * FROM [" + table + "]");
      if (write.GetStatement().GetCriteria() != null)
        read.GetSelect().SetCriteria((SqlConditionNode)write.GetStatement().GetCriteria().Clone());
      ColumnInfo[] columns = GetColumns(null, null, table);
      RowResultSet rows = ClientQuery.Apply(read.GetSelect(), ToResultSet(columns, Run(read, StatementType.SELECT, table, parameters)));
      List<string> keys = new List<string>();
      int at = Array.FindIndex(rows.GetMetadata(), c => StringHelper2.EqualsIgnoreCase(c.GetColumnName(), key));
      while (rows.Next()) {
        string value = Convert.ToString(rows.GetValue(at));
        if (!StringHelper2.IsNullOrEmpty(value) && !keys.Contains(value))
          keys.Add(value);
      }
      return keys;
    }

    /// <summary>The table's key column: the first marked other:xeroId, else the first key.</summary>
    private string GetKeyColumn(string table) {
      ColumnMetadataCollection columns = new ColumnMetadataCollection(GetColumns(null, null, table));
      for (int i = 0; i < columns.Count(); i++) {
        if (StringHelper2.ParseBool(columns.GetAttribute(i, "other:xeroId"), false))
          return columns.GetName(i);
      }
      for (int i = 0; i < columns.Count(); i++) {
        if (columns.IsKey(i))
          return columns.GetName(i);
      }
      return null;
    }

    /// <summary>The emitted rows as a result of the table's columns; the affected-rows marker rows are left out.</summary>
    private static RowResultSet ToResultSet(ColumnInfo[] columns, List<StringIndexMap<string, string>> emitted) {
      List<object[]> rows = new List<object[]>();
      foreach (StringIndexMap<string, string> row in emitted) {
        if (row.ContainsKey("@affectedrows"))
          continue;
        object[] values = new object[columns.Length];
        for (int i = 0; i < columns.Length; i++)
          values[i] = row.Get(columns[i].GetColumnName());
        rows.Add(values);
      }
      return new RowResultSet(columns, rows, -1);
    }
  }
}
