using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using DevOpsConnector;

namespace Cluster.Failover {
  /// <summary>
  /// A connection of a host product over its connection-property catalog: it keeps the values
  /// set on it, answers the catalog's defaults for the rest, reads the part's DbOptions, and
  /// builds the data-access chain for itself on first use.
  /// </summary>
  internal class DataConnection : ConnectionContext {
    private readonly ConnectorBase connector;
    /// <summary>
    /// Keys ignore case, so "schema" and "Schema" name one entry.
    /// </summary>
    private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Catalog order, with each property name kept once.
    /// </summary>
    private readonly List<string> names = new List<string>();
    private readonly List<IFunction> functions = new List<IFunction>();
    private IDataAccess dataAccess;
    private ILogger logger;

    public DataConnection(ConnectorBase connector) {
      this.connector = connector;
      string[] table = connector.GetCatalogTable();
      // The catalog table is flat, 16 strings per property: the name at offset 0 and the default
      // at offset 3. A 40-string table yields rows at 0 and 16; the last 8 strings are ignored
      // because 32 + 15 is not below 40.
      for (int i = 0; i + 15 < table.Length; i += 16) {
        // Rows with an empty name are skipped. A repeated name, in any case, keeps the first row's
        // default.
        if (string.IsNullOrEmpty(table[i]) || defaults.ContainsKey(table[i]))
          continue;
        names.Add(table[i]);
        defaults[table[i]] = table[i + 3];
      }
    }

    public string GetCatalogName() {
      return "Xero";
    }

    public string GetSchemaName() {
      return StringHelper2.ValueOrDefault(GetConnectionProperty("Schema"), "Xero");
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return new ItemList<string>(names);
    }

    /// <summary>The value set for a property, else the catalog's default, else null.</summary>
    public string GetConnectionProperty(string name) {
      string value;
      // A value that was set wins even when it is null, so setting null hides the catalog default.
      if (values.TryGetValue(name, out value))
        return value;
      if (defaults.TryGetValue(name, out value))
        return value;
      return null;
    }

    /// <summary>
    /// Any name may be set. Names outside the catalog never appear in ListConnectionPropertyNames.
    /// </summary>
    public void SetConnectionProperty(string name, string value) {
      values[name] = value;
    }

    public ChannelList<string> GetPropertyValues(string name) {
      return new ChannelList<string>(StringHelper2.SplitNonEmpty(GetConnectionProperty(name), true, ","));
    }

    public IDataAccess GetDataAccess() {
      // Built on first use and then reused. Properties set later do not rebuild the chain.
      if (dataAccess == null)
        dataAccess = XeroDataAccessFactory.CreateDataAccess(this, DataAccessOptions.Default);
      return dataAccess;
    }

    public IDataAccess GetRawDataAccess() {
      return GetDataAccess();
    }

    public CatalogInfo[] GetCatalogs() {
      return GetDataAccess().GetCatalogs();
    }

    public SchemaInfo[] GetSchemas(string catalog) {
      return GetDataAccess().GetSchemas(catalog);
    }

    public TableInfo[] GetTables(string catalog, string schema, string table) {
      // GetTables and GetViews differ only in the type filter, "TABLE" or "VIEW".
      return GetDataAccess().GetTables(catalog, schema, table, new string[] { "TABLE" });
    }

    public TableInfo[] GetViews(string catalog, string schema, string view) {
      return GetDataAccess().GetTables(catalog, schema, view, new string[] { "VIEW" });
    }

    public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      return GetDataAccess().GetColumns(catalog, schema, table);
    }

    public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      return GetDataAccess().GetProcedures(catalog, schema, procedure);
    }

    public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      return GetDataAccess().GetProcedureParameters(catalog, schema, procedure);
    }

    /// <summary>The part's setting of an option (XeroDataAccessFactory's option builder).</summary>
    public object GetDbOption(DbOptions option) {
      // Read from the factory's static option builder, not from the properties set on this
      // connection.
      return XeroDataAccessFactory.OptionBuilder.GetConfig(option);
    }

    public object GetOptionValue(DbOptions option) {
      return GetDbOption(option);
    }

    public bool GetBoolOption(string name, bool defaultValue) {
      return StringHelper2.ParseBool(GetConnectionProperty(name), defaultValue);
    }

    public int GetIntOption(string name, int defaultValue) {
      return StringHelper2.ToInt(GetConnectionProperty(name), defaultValue);
    }

    public string GetStringOption(DbOptions option, string defaultValue) {
      object value = GetDbOption(option);
      return value == null ? defaultValue : Convert.ToString(value);
    }

    public bool GetBoolOptionByDb(DbOptions option, bool defaultValue) {
      object value = GetDbOption(option);
      // Null gives defaultValue. A value Convert cannot turn into a bool throws instead of falling
      // back.
      return value == null ? defaultValue : Convert.ToBoolean(value);
    }

    public int GetIntOptionByDb(DbOptions option, int defaultValue) {
      object value = GetDbOption(option);
      // Convert.ToInt32 rounds doubles to even, so 2.5 gives 2. Values out of int range throw
      // OverflowException.
      return value == null ? defaultValue : Convert.ToInt32(value);
    }

    public string[] GetOptionValues(DbOptions option, string[] defaultValues) {
      object value = GetDbOption(option);
      // Only a string[] counts. Any other value, such as a single string, gives defaultValues.
      return value as string[] ?? defaultValues;
    }

    public bool IsOptionSet(string name) {
      // True only for a name set on this connection, even if it was set to null. A catalog default
      // does not count.
      return values.ContainsKey(name);
    }

    public string GetDatabaseName() {
      return GetSchemaName();
    }

    public void RegisterFunction(IFunction function) {
      functions.Add(function);
    }

    public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
      return null;
    }

    public ILogger GetLogger() {
      return logger;
    }

    public void OnStatus(string message, int code) {
      if (logger != null)
        logger.Log(code, "Status", message);
    }

    public ConnectionOptions GetOptions() {
      return null;
    }

    public DataAccessOptions2 GetAccessOptions(bool flag) {
      return null;
    }

    public CommandOptions GetCommandOptions() {
      return null;
    }

    public SourceDataTimeFormats GetDateTimeFormats() {
      return null;
    }

    public TypeMapping GetCatalogTypeMapping() {
      return null;
    }

    public TypeMapping GetSchemaTypeMapping() {
      return null;
    }

    public FormulaEvaluationContext GetFormulaContext() {
      return null;
    }

    public IFormulaBuilder GetFormulaBuilder() {
      return null;
    }

    public IQueryEvaluation GetQueryEvaluation() {
      return null;
    }

    public EventSink GetEventSink() {
      return null;
    }

    public object GetService(Type serviceType) {
      // Answers only with this connection itself, when it is an instance of the requested type.
      // There are no other services.
      return serviceType.IsInstanceOfType(this) ? this : null;
    }

    public void ReportEvent(string source, int code, string message, string detail) {
      if (logger != null)
        logger.Log(code, source, message);
    }

    public StringIndexMap<string, ColumnMetadataCollection> GetStatementResults(SqlStatement statement) {
      return null;
    }

    public TransactionInfo GetTransactionInfo() {
      return null;
    }

    public IDataSource GetEndpoint() {
      return null;
    }
  }
}
