using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The data access a system table reads through: the chain, with the connection seen as a data
  /// source whose metadata reads go down the chain.
  /// </summary>
  internal sealed class DataAccessAdapter : ProxyIDataAccess {
    /// <summary>
    /// Built once per adapter, so GetConnection always returns the same instance.
    /// </summary>
    private readonly IDataSource source;

    public DataAccessAdapter(IDataConnection conn, IDataAccess access) : base(conn, access) {
      // The adapter and its data source share one connection and one access link.
      this.source = new ChainDataSource(conn, access);
    }

    public IDataSource GetConnection() {
      return source;
    }

    /// <summary>The connection as a data source over the chain.</summary>
    private sealed class ChainDataSource : IDataSource {
      private readonly IDataConnection connection;
      private readonly IDataAccess access;

      internal ChainDataSource(IDataConnection connection, IDataAccess access) {
        this.connection = connection;
        this.access = access;
      }

      public ColumnInfo[] ReadColumns(string catalog, string schema, string table, ColumnQueryOptions options) {
        // With a table named, only that table's columns are read, and options is ignored either
        // way.
        if (!StringHelper2.IsNullOrEmpty(table))
          return access.GetColumns(catalog, schema, table);
        // With no table, every table of the catalog and schema is read, one GetColumns call each.
        // For example, 3 tables cost 1 GetTables call plus 3 GetColumns calls.
        System.Collections.Generic.List<ColumnInfo> all = new System.Collections.Generic.List<ColumnInfo>();
        foreach (TableInfo info in access.GetTables(catalog, schema, null, null))
          all.AddRange(access.GetColumns(catalog, schema, info.GetTableName()));
        return all.ToArray();
      }

      /// <summary>
      /// keyName is not used; every primary key of the table is returned.
      /// </summary>
      public PrimaryKeyInfo[] ReadPrimaryKeys(string catalog, string schema, string table, string keyName) {
        return access.GetPrimaryKeys(catalog, schema, table);
      }

      public ForeignKeyInfo[] ReadForeignKeys(string catalog, string schema, string table, int keyType) {
        return access.GetForeignKeys(catalog, schema, table, keyType);
      }

      /// <summary>
      /// options is not used.
      /// </summary>
      public IndexInfo[] ReadIndexes(string catalog, string schema, string table, IndexQueryOptions options) {
        return access.GetIndexes(catalog, schema, table);
      }

      public SpParameterInfo[] ReadProcedureParameters(string catalog, string schema, string procedure, ProcedureQueryOptions options) {
        return access.GetProcedureParameters(catalog, schema, procedure);
      }

      public bool GetBoolProperty(string name, bool defaultValue) {
        return StringHelper2.ParseBool(connection.GetConnectionProperty(name), defaultValue);
      }

      /// <summary>
      /// When the connection has no logger, the message is dropped without error.
      /// </summary>
      public void WriteLog(string message, int level, string module, string subModule) {
        ILogger logger = connection.GetLogger();
        if (logger != null)
          logger.Log(level, module, message, module, subModule);
      }

      public TypeSizer GetTypeSizer() {
        // TypeSizer holds no state, so a fresh one per call gives the same sizes.
        return new TypeSizer();
      }

      public TypeMapping GetTypeMapping() {
        return null;
      }

      public bool Allows(DataSourceOperation operation) {
        // Every operation is allowed, whatever operation is asked about.
        return true;
      }

      public bool AllowsProceduresWhenReadOnly() {
        return false;
      }

      public ProcedureRecordset GetProcedureRecordset(string catalog, string schema, string procedure, bool exact) {
        SpInfo[] procedures = access.GetProcedures(catalog, schema, procedure);
        // Null when no procedure matches, whether GetProcedures gives null or an empty array. The
        // parameters are then read with a second call.
        return procedures == null || procedures.Length == 0 ? null : new ProcedureRecordset(access.GetProcedureParameters(catalog, schema, procedure));
      }

      public ProcedureInfo GetProcedureInfo(string catalog, string schema, string procedure) {
        // Unlike GetProcedureRecordset, this does not check that the procedure exists first.
        return new ProcedureInfo(access.GetProcedureParameters(catalog, schema, procedure));
      }

      public object GetParameterBinding() {
        return null;
      }

      /// <summary>
      /// The Read* members above go down the chain through access. These go straight to the
      /// connection.
      /// </summary>
      public string GetCatalogName() { return connection.GetCatalogName(); }
      public string GetSchemaName() { return connection.GetSchemaName(); }
      public DevOpsConnector.ItemList<string> ListConnectionPropertyNames() { return connection.ListConnectionPropertyNames(); }
      public string GetConnectionProperty(string name) { return connection.GetConnectionProperty(name); }
      public void SetConnectionProperty(string name, string value) { connection.SetConnectionProperty(name, value); }
      public CatalogInfo[] GetCatalogs() { return connection.GetCatalogs(); }
      public SchemaInfo[] GetSchemas(string catalog) { return connection.GetSchemas(catalog); }
      public TableInfo[] GetTables(string catalog, string schema, string table) { return connection.GetTables(catalog, schema, table); }
      public TableInfo[] GetViews(string catalog, string schema, string view) { return connection.GetViews(catalog, schema, view); }
      public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }
      public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return connection.GetProcedures(catalog, schema, procedure); }
      public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return connection.GetProcedureParameters(catalog, schema, procedure); }
      public object GetDbOption(DbOptions option) { return connection.GetDbOption(option); }
      public void RegisterFunction(IFunction function) { connection.RegisterFunction(function); }
      public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return connection.GetFunctionResolver(statement); }
      public ILogger GetLogger() { return connection.GetLogger(); }
    }
  }
}
