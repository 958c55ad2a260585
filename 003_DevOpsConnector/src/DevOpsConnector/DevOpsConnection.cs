using EvdeFen.Sql;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

#pragma warning disable 109
namespace DevOpsConnector {
  internal partial class DevOpsConnection : DataConnection, EvdeFen.Sql.IDataConnection, IConnectionProperties {
    /// <summary>
    /// Static and shared by every instance: IsFeatureEnabled builds it once, under featureLock,
    /// from ConnectionSettings2.GetSupportedOperations. ResetConnectionState does not touch it, so
    /// it lives for the whole process.
    /// </summary>
    private static CacheDictionary<string, bool> supportedOperations;
    /// <summary>
    /// Created in the constructor with this connection and never replaced. InitializeConnection and
    /// ResetConnectionState both call into it. CreateCacheDataAccess reads from it the values it
    /// treats as the cache driver and the cache connection string, and GetCacheDirectory returns
    /// its directory value.
    /// </summary>
    protected internal ISessionInfo CacheProvider;
    /// <summary>
    /// Lazily filled snapshot of derived settings. Callers run Options.Load before reading fields;
    /// the snapshot is read again only after Invalidate, which StoreConnectionProperty and
    /// LoadDynamicProperties call.
    /// </summary>
    protected internal DevOpsConnection.ConnectionSettings Options;
    /// <summary>
    /// Built on first use by GetMetadataBuilder and set to null by ResetConnectionState, so each
    /// open gets a fresh instance.
    /// </summary>
    protected internal ColumnTypeResolver MetadataBuilder;
    /// <summary>
    /// The base data access of the connection. It is created on demand by GetDataAccess,
    /// EnsureDataAccess or ConnectTransport and cleared on reset. It can stay null when creation
    /// throws, because GetDataAccess and EnsureDataAccess only log that failure.
    /// </summary>
    private EvdeFen.Sql.IDataAccess dataAccess;
    /// <summary>
    /// The wrapped chain built once by GetMetadataAccess. On reset it is closed when it implements
    /// ISupportClose, then set to null.
    /// </summary>
    private EvdeFen.Sql.IDataAccess metadataAccess;
    /// <summary>
    /// Set during InitializeConnection. GetDialect returns it only while open and builds a
    /// throwaway dialect otherwise.
    /// </summary>
    private EvdeFen.Sql.Dialect dialect;
    /// <summary>
    /// Set by ConfigureLogger, or lazily by GetLogger when a logFactory exists. CloseConnection
    /// drops it after writing the closing message.
    /// </summary>
    private EvdeFen.Sql.ILogger logger;
    private IMetadataProvider schemaCache;
    private DataSource queryCache;
    private CacheAccessFactory cacheFactory;
    private ISyncFilter callbackHandler;
    private EvdeFen.Sql.RebuildOptions rebuildOptions;
    /// <summary>
    /// Starts with every bit set (uint.MaxValue), so HasCapability passes any non-zero flag until
    /// LoadPermissions replaces it. ResetConnectionState sets every bit again.
    /// </summary>
    private uint capabilityMask;
    private ContextSettings formulaContext;
    private SqlFunctionResolver functionResolver;
    private ConnectionSettings3 dateFormatter;
    private ConnectionSettings3 numericFormatter;
    private StateStore fileStore;
    /// <summary>
    /// Null before the first open, so GetExtensionInstance and the Get*Extension accessors return
    /// null until LoadExtensions runs. Each open replaces it with a new set.
    /// </summary>
    private DevOpsConnection.ExtensionSet extensions;
    private ColumnGroup apiCallColumns;
    private EvdeFen.Sql.ITableTypeExtension tableTypeExtension;
    private EvdeFen.Sql.SourceDataTimeFormats sourceTimeFormats;
    private string dataLocation;
    private string applicationName;
    private string catalogName;
    private string schemaName;
    private string userDefinedViewsPath;
    /// <summary>
    /// Comma-separated HideProperties entries, parsed on the first IsHiddenProperty call and
    /// cleared on reset.
    /// </summary>
    private string[] hiddenProperties;
    /// <summary>
    /// Static: once set through SetTokenStoreFactory, every connection opened afterwards builds its
    /// token store through it instead of CreateDefaultTokenStore.
    /// </summary>
    private static Pk tokenStoreFactory;
    private TokenStore tokenStore;
    public int sequenceNumber = -1;
    /// <summary>
    /// The one store for connection properties. StoreConnectionProperty writes the keys after
    /// normalizing them. ResetConnectionState swaps in a new empty dictionary, so properties set
    /// before an open are gone after close.
    /// </summary>
    protected internal CacheDictionary<string, object> connectionProperties = new CacheDictionary<string, object>();
    protected internal DataSettings PropertyBag = new DataSettings();
    private string instanceTag = UniqueIdGenerator.NewId();
    /// <summary>
    /// Assigned in the constructor from the process-wide counter. It is the first field of every
    /// log line, and ReadConnectionProperty returns it for "_userconnection".
    /// </summary>
    private string userConnectionId = null;
    private bool isOpen = false;
    private LogEventSink logEventSink = null;
    private LogFactory logFactory = null;
    private SchemaProviderBase schemaFilter = null;
    private Zc profile = null;
    /// <summary>
    /// Default kept unless LoadValueModes finds an "emptyvaluemode" property at open.
    /// </summary>
    internal ValueMode emptyValueMode = ValueMode.EmptyAsEmpty;
    /// <summary>
    /// Default kept unless LoadValueModes finds a "nullvaluemode" property at open.
    /// </summary>
    internal ValueMode nullValueMode = ValueMode.NullAsNull;
    private bool isSuspended = false;
    /// <summary>
    /// Strips every whitespace run from property keys, so a key written as "Return Schema" is
    /// stored without the space.
    /// </summary>
    private Regex whitespacePattern = new Regex("\\s+");
    public static object SyncRoot = new object();
    /// <summary>
    /// Process-wide counter that CreateInstanceTag advances atomically.
    /// </summary>
    private static long instanceCounter = 0L;
    /// <summary>
    /// Guards the one-time build of the static supportedOperations map.
    /// </summary>
    private static object featureLock = new object();

    /// <summary>
    /// Delegates with a null label, which the label-taking constructor hands to
    /// PropertyBag.SetLabel.
    /// </summary>
    public DevOpsConnection() : this((string)null) {
    }

    /// <summary>
    /// Only prepares in-memory state: no property is set and nothing connects. The function
    /// resolver and cache provider receive this connection before any other setup, and the
    /// capability mask starts fully open.
    /// </summary>
    public DevOpsConnection(string label) {
      this.userConnectionId = CreateInstanceTag();
      CacheProvider = new ISessionInfo(this);
      functionResolver = new SqlFunctionResolver((DataConnection)this);
      formulaContext = null;
      this.PropertyBag.SetLabel(label);
      Options = new DevOpsConnection.ConnectionSettings();
      capabilityMask = uint.MaxValue;
    }

    /// <summary>
    /// After open, catalogName holds the value fixed by ResolveDefaultCatalogAndSchema. Before
    /// open, it is resolved live with resolved=false, so the DefaultCatalog and single-catalog
    /// fallbacks apply.
    /// </summary>
    public string GetCatalogName() {
      if (catalogName != null) {
        return catalogName;
      }
      return this.ResolveCatalogName(isOpen);
    }

    /// <summary>
    /// Same pattern as GetCatalogName. Before open, ResolveSchemaName(false) turns a missing schema
    /// into "AzureDevOps".
    /// </summary>
    public string GetSchemaName() {
      if (schemaName != null) {
        return schemaName;
      }
      return ResolveSchemaName(isOpen);
    }

    public bool IsOpen() {
      return isOpen;
    }

    /// <summary>
    /// Runs InitializeConnection. On failure it logs the failure text, the masked connection string
    /// and two environment variables, closes, and rethrows. On success it logs the same details at
    /// level 1 and may validate the connection.
    /// </summary>
    public virtual void OpenConnection() {
      SqlTextBuilder message = new SqlTextBuilder();
      // The PropertyBag label given to the constructor; it is added to the log text only under the
      // StringUtil.QL check on it.
      string edition = this.PropertyBag.GetLabel();
      try {
        this.InitializeConnection();
      }
      catch (Exception ex) {
        message.Uj("Failed to open AzureDevOps connection. Version: [22.0.8257.0].");
        if (!StringUtil.QL(edition)) {
          message.Uj(" Edition: [" + edition + "].");
        }
        // The failure path writes its lines at level 0, while the success path below uses level 1.
        LogMessage(message.ToString(), 0, "INFO", "Connec");
        LogMessage("Connection String: " + GetMaskedConnectionString(), 0, "INFO", "Connec");
        LogEnvironmentVariable("EVDEFEN_LOG_FILE");
        LogEnvironmentVariable("EVDEFEN_LOG_VERBOSITY");
        // The open flag is still false here, because InitializeConnection sets it only as its last
        // step. CloseConnection therefore skips disconnect and reset, and only logs and drops the
        // logger; properties stored so far stay in place.
        CloseConnection();
        // A DataAccessException is rethrown unchanged with its stack. Any other exception is
        // wrapped with the "ConnectionException" code and kept as the inner exception.
        if (ex is DataAccessException) {
          throw;
        }
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
      message.Uj(MessageFormatter2.F("Opened {0} connection. Version: {1}.", new object[] { "AzureDevOps", "22.0.8257.0" }));
      if (!StringUtil.QL(edition)) {
        message.Uj(" ").Uj(MessageFormatter2.F("Edition: [{0}].", new object[] { edition }));
      }
      LogMessage(message.ToString(), 1, "INFO", "Connec");
      LogMessage(MessageFormatter2.F("Connection String: {0}", new object[] { GetMaskedConnectionString() }), 1, "INFO", "Connec");
      LogEnvironmentVariable("EVDEFEN_LOG_FILE");
      LogEnvironmentVariable("EVDEFEN_LOG_VERBOSITY");
      string[] lines = StringUtil.X(3);
      foreach (string line in lines) {
        LogMessage(line, 1, "INFO", "Connec");
      }
      // ConnectOnOpen defaults to false. When it is set, a TestConnection round trip runs right
      // away through the view-aware access from CreateFilteredDataAccess.
      if (GetBoolConnectionProperty("ConnectOnOpen", false)) {
        ValidateConnection();
      }
    }

    /// <summary>
    /// Only an open connection is disconnected and reset. DisconnectTransport logs and swallows its
    /// own errors, so an exception here comes from ResetConnectionState and is wrapped as
    /// "ConnectionException". The "Closed" line is written even when the connection was not open.
    /// </summary>
    public virtual void CloseConnection() {
      try {
        if (isOpen) {
          this.DisconnectTransport();
          this.ResetConnectionState();
        }
      }
      catch (Exception ex) {
        LogMessage("Failed to close AzureDevOps connection. " + StringUtil.LD(ex), 1, "INFO", "Connec");
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
      LogMessage(MessageFormatter2.F("Closed {0} connection", new object[] { "AzureDevOps" }), 1, "INFO", "Connec");
      // The logger is cleared after the closing message so that message still reaches it. An nV
      // logger first gets its G call.
      if (logger != null) {
        if (logger is nV) {
          ((nV)logger).G();
        }
        logger = null;
      }
    }

    /// <summary>
    /// Tests through CreateFilteredDataAccess, so user-defined views are in the chain when a views
    /// path applies. Each failure is logged at level 1, then rethrown or wrapped the same way as in
    /// OpenConnection.
    /// </summary>
    public void ValidateConnection() {
      EvdeFen.Sql.IDataAccess access = CreateFilteredDataAccess();
      try {
        access.TestConnection();
      }
      catch (Exception ex) {
        LogException(ex, 1);
        if (ex is DataAccessException) {
          throw;
        }
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public void DisposeAccessChain() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        while (access.GetNext() != null) {
          if (access is ResilientDataAccess) {
            ((ResilientDataAccess)access).I();
            break;
          }
          access = access.GetNext();
        }
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    private bool IsExternalToken(string value) {
      return !StringUtil.QL(value) && value.StartsWith("externalToken://");
    }

    private string GetExternalTokenContext() {
      string source = null;
      string token = null;
      // CustomTokenStores is read as a flat list of pairs: an even slot holds a store name and the
      // slot after it holds the connection property that gives its location. The loop reads
      // index+1, so the list must have even length.
      string[] stores = this.GetStringArrayOption(EvdeFen.Sql.DbOptions.CustomTokenStores);
      if (stores != null) {
        for (int index = 0; index < stores.Length; index += 2) {
          string property = stores[index + 1];
          string value = GetConnectionProperty(property);
          if (this.IsExternalToken(value)) {
            if (StringUtil.QL(token)) {
              source = property;
              token = value;
            }
            else if (!token.Equals(value)) {
              throw MessageFormatter.I("ConnectionException", "externalToken:// properties '{0}' and '{1}' have different values", new object[] { source, property });
            }
          }
        }
      }
      string credentials = GetConnectionProperty("credentialslocation");
      if (this.IsExternalToken(credentials)) {
        if (StringUtil.QL(token)) {
          source = "credentialslocation";
          token = credentials;
        }
        else if (!token.Equals(credentials)) {
          throw MessageFormatter.I("ConnectionException", "externalToken:// properties '{0}' and '{1}' have different values", new object[] { source, "credentialslocation" });
        }
      }
      string oauthSettings = GetConnectionProperty("OAuthSettingsLocation");
      if (this.IsExternalToken(oauthSettings)) {
        if (StringUtil.QL(token)) {
          source = "OAuthSettingsLocation";
          token = oauthSettings;
        }
        else if (!token.Equals(oauthSettings)) {
          throw MessageFormatter.I("ConnectionException", "externalToken:// properties '{0}' and '{1}' have different values", new object[] { source, "OAuthSettingsLocation" });
        }
      }
      return StringUtil.yG(token, "");
    }

    /// <summary>
    /// Maps each store name to its location: the custom pairs from CustomTokenStores first, then
    /// the fixed keys "credentials" and "oauth". Each location goes through the StringUtil.QL check
    /// before it is added. The map is handed to DefaultTokenStore together with this connection.
    /// </summary>
    private TokenStore CreateDefaultTokenStore() {
      CacheDictionary<string, string> locations = new CacheDictionary<string, string>();
      string[] stores = this.GetStringArrayOption(EvdeFen.Sql.DbOptions.CustomTokenStores);
      if (stores != null) {
        for (int index = 0; index < stores.Length; index += 2) {
          string value = GetConnectionProperty(stores[index + 1]);
          if (!StringUtil.QL(value)) {
            locations.c(stores[index], value);
          }
        }
      }
      string credentials = GetConnectionProperty("credentialslocation");
      if (!StringUtil.QL(credentials)) {
        locations.c("credentials", credentials);
      }
      string oauthSettings = GetConnectionProperty("OAuthSettingsLocation");
      if (!StringUtil.QL(oauthSettings)) {
        locations.c("oauth", oauthSettings);
      }
      return new DefaultTokenStore(this, locations);
    }

    /// <summary>
    /// Null until InitializeConnection builds the store, either through the static factory or
    /// CreateDefaultTokenStore.
    /// </summary>
    public TokenStore GetTokenStore() {
      return tokenStore;
    }

    /// <summary>
    /// Static, so it affects every DevOpsConnection opened after the call, not only this one.
    /// </summary>
    public static void SetTokenStoreFactory(Pk factory) {
      tokenStoreFactory = factory;
    }

    /// <summary>
    /// Reads type rows from the provider connection that ConnectionSettings2.FindConnection
    /// returns, using fixed column positions: 6 nullable, 11 size, 10 precision, and 8 the flag
    /// that decides whether a row is used. A null or empty provider name becomes "ado". When no
    /// provider connection is found, an empty array comes back.
    /// </summary>
    public static DataTypeRow[] GetTypeInfoList(string provider) {
      if (StringUtil.QL(provider)) {
        provider = "ado";
      }
      ProviderConnection reader = ConnectionSettings2.FindConnection(provider);
      if (reader == null) {
        return new DataTypeRow[0];
      }
      ItemList<DataTypeRow> types = new ItemList<DataTypeRow>();
      while (reader.J()) {
        string nullableText = reader.y(6);
        string sizeText = reader.y(11);
        string precisionText = reader.y(10);
        string enabledText = reader.y(8);
        // Rows whose column 8 does not pass StringUtil.Z are left out of the result.
        if (StringUtil.Z(enabledText, false)) {
          bool nullable = false;
          if (!StringUtil.QL(nullableText)) {
            // Each parse sits in its own try with an empty catch, so a malformed cell keeps the
            // default and does not drop the row or abort the list.
            try {
              nullable = StringUtil.yc(nullableText, false);
            }
            catch (Exception) {
            }
          }
          // Size stays 255 when column 11 is missing or cannot be parsed.
          int size = 255;
          if (!StringUtil.QL(sizeText)) {
            try {
              size = StringUtil.P(sizeText, 255);
            }
            catch (Exception) {
            }
          }
          // Precision starts at 65535 and keeps that value when column 10 holds nothing.
          int precision = 65535;
          if (!StringUtil.QL(precisionText)) {
            try {
              precision = StringUtil.P(precisionText, 255);
            }
            catch (Exception) {
            }
          }
          // The constructor takes columns 0, 7, 1, 2, 3, 5, 4, 15, 16 and 17 as read, in that
          // order, followed by the three parsed values.
          types.Add(new DataTypeRow(reader.y(0), reader.y(7), reader.y(1), reader.y(2), reader.y(3), reader.y(5), reader.y(4), reader.y(15), reader.y(16), reader.y(17), nullable, size, precision));
        }
      }
      // The result is ordered by the DataTypeRow.S comparison before it is turned into an array.
      types.Sort(new Comparison<DataTypeRow>(DataTypeRow.S));
      return types.ToTypedArray(typeof(DataTypeRow));
    }

    /// <summary>
    /// Providers with several catalogs, or a real database, ask the metadata chain directly.
    /// Otherwise the only catalog is GetCatalogName(), or none at all when ReturnCatalog is false.
    /// In that case catalogs from user-defined views are added after the default.
    /// </summary>
    public EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
      if (GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs, false) || this.PropertyBag.IsRealDb()) {
        return this.GetMetadataAccess().GetCatalogs();
      }
      Options.Load(this);
      if (!Options.ReturnCatalog) {
        return new EvdeFen.Sql.CatalogInfo[0];
      }
      EvdeFen.Sql.CatalogInfo[] defaults = new EvdeFen.Sql.CatalogInfo[] { new EvdeFen.Sql.CatalogInfo(GetCatalogName(), null) };
      EvdeFen.Sql.CatalogInfo[] viewCatalogs = null;
      // The views layer is only built when this is not a real database and a user-defined views
      // path exists.
      if (!(this.PropertyBag.IsRealDb() || StringUtil.QL(GetUserDefinedViewsPath()))) {
        ViewAwareDataAccess views = new ViewAwareDataAccess(this, null);
        // An object placed under UserDefinedViewsStore is added as a view store before the JSON
        // file store, so it comes first among the sources.
        if (ReadConnectionProperty("UserDefinedViewsStore") != null) {
          object store = ReadConnectionProperty("UserDefinedViewsStore");
          views.AddViewStore(new ObjectViewStore(this, store));
        }
        views.AddViewStore(JsonViewStore.GetOrCreate(this, GetUserDefinedViewsPath()));
        // HasSources is false when neither store yields views; the default catalog is then
        // returned alone.
        if (views.HasSources()) {
          viewCatalogs = views.DefaultCatalogs();
        }
      }
      if (viewCatalogs == null) {
        return defaults;
      }
      // The default catalog stays first. A view catalog is appended only when catalogs.F gives -1
      // for its name, so one that repeats the default is not listed twice.
      CatalogList catalogs = new CatalogList(defaults);
      foreach (EvdeFen.Sql.CatalogInfo catalog in viewCatalogs) {
        if (catalogs.F(catalog.GetCatalogName()) == -1) {
          catalogs.h(catalog);
        }
      }
      return catalogs.X();
    }

    /// <summary>
    /// Without SupportMetaQueryFilter, a blank catalog argument is replaced by the connection's
    /// catalog. Multi-schema providers and real databases query the chain and may narrow the result
    /// by BrowsableSchemas. Other providers report one synthetic schema, with user-defined view
    /// schemas appended.
    /// </summary>
    public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
      string catalogFilter = catalog;
      if (!this.IsOptionEnabled(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter)) {
        if (StringUtil.QL(catalogFilter) && !StringUtil.QL(GetCatalogName())) {
          catalogFilter = GetCatalogName();
        }
      }
      if (GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas, false) || this.PropertyBag.IsRealDb()) {
        EvdeFen.Sql.SchemaInfo[] schemas = this.GetMetadataAccess().GetSchemas(catalogFilter);
        if (StringUtil.QL(Options.BrowsableSchemas)) {
          return schemas;
        }
        // BrowsableSchemas is a comma list, and a schema is kept when StringUtil.yr matches its
        // name against an entry.
        string[] browsable = StringUtil.ye(Options.BrowsableSchemas, ",");
        SchemaList filtered = new SchemaList();
        foreach (EvdeFen.Sql.SchemaInfo schema in schemas) {
          foreach (string name in browsable) {
            if (StringUtil.yr(name, schema.GetSchemaName())) {
              filtered.h(schema);
            }
          }
        }
        return filtered.O();
      }
      Options.Load(this);
      bool multipleSchemas = GetBoolOption(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, false);
      // The default schema name is the literal "AzureDevOps" unless AllowMultipleSchemas is on, in
      // which case the connection's schema name is used. With UpperCaseIdentifiers it then passes
      // through StringUtil.TB.
      string defaultSchema = multipleSchemas ? GetSchemaName() : "AzureDevOps";
      defaultSchema = Options.UpperCaseIdentifiers ? StringUtil.TB(defaultSchema) : defaultSchema;
      // ReturnCatalog and ReturnSchema null out the matching part. For example,
      // ReturnCatalog=false with ReturnSchema=true gives SchemaInfo(null, "AzureDevOps", null).
      EvdeFen.Sql.SchemaInfo[] defaults = new EvdeFen.Sql.SchemaInfo[] { new EvdeFen.Sql.SchemaInfo(Options.ReturnCatalog ? catalogFilter : null, Options.ReturnSchema ? defaultSchema : null, null) };
      EvdeFen.Sql.SchemaInfo[] viewSchemas = null;
      if (!(this.PropertyBag.IsRealDb() || StringUtil.QL(GetUserDefinedViewsPath()))) {
        ViewAwareDataAccess views = new ViewAwareDataAccess(this, null);
        if (ReadConnectionProperty("UserDefinedViewsStore") != null) {
          object store = ReadConnectionProperty("UserDefinedViewsStore");
          views.AddViewStore(new ObjectViewStore(this, store));
        }
        views.AddViewStore(JsonViewStore.GetOrCreate(this, GetUserDefinedViewsPath()));
        if (views.HasSources()) {
          viewSchemas = views.DefaultSchemas();
        }
      }
      if (viewSchemas == null) {
        return defaults;
      }
      // Defaults come first. A view schema is appended only when list.X gives -1 for its catalog
      // and schema pair.
      SchemaList list = new SchemaList(defaults);
      foreach (EvdeFen.Sql.SchemaInfo schema in viewSchemas) {
        if (list.X(schema.GetCatalogName(), schema.GetSchemaName()) == -1) {
          list.h(schema);
        }
      }
      return list.O();
    }

    /// <summary>
    /// Uses fixed options: a=true adds no 1001 filter in QueryTableInfosFiltered, n=false skips the
    /// tables.F call, and R=false skips schema expansion unless the G path applies. The table types
    /// come from the table-type extension.
    /// </summary>
    public virtual EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table) {
      ExpansionOptions options = new ExpansionOptions();
      options.R = false;
      options.a = true;
      options.n = false;
      options.e = false;
      EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
      return QueryTableInfosFiltered(catalog, schema, table, types.GetTableTypes(), options);
    }

    /// <summary>
    /// Identical to GetTables except that the view types of the extension are requested.
    /// </summary>
    public virtual EvdeFen.Sql.TableInfo[] GetViews(string catalog, string schema, string table) {
      ExpansionOptions options = new ExpansionOptions();
      options.R = false;
      options.a = true;
      options.n = false;
      options.e = false;
      EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
      return QueryTableInfosFiltered(catalog, schema, table, types.GetViewTypes(), options);
    }

    /// <summary>
    /// With b and R true, QueryColumnInfos adds neither the 1001 nor the 1002 filter. With k false,
    /// no per-table expansion happens when the table name is not exact.
    /// </summary>
    public virtual EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
      IndexCollection options = new IndexCollection();
      options.k = false;
      options.b = true;
      options.R = true;
      options.o = false;
      return QueryColumnInfos(catalog, schema, table, options);
    }

    public virtual EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog, string schema, string table) {
      IndexQueryOptions options = new IndexQueryOptions();
      options.I = false;
      options.X = false;
      options.M = false;
      options.e = false;
      return QueryIndexInfos(catalog, schema, table, options);
    }

    /// <summary>
    /// Uses default PrimaryKeyQueryOptions, so the expansion and filter flags keep whatever
    /// PrimaryKeyQueryOptions initialises them to.
    /// </summary>
    public virtual EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
      PrimaryKeyQueryOptions options = new PrimaryKeyQueryOptions();
      return QueryPrimaryKeyInfos(catalog, schema, table, options);
    }

    /// <summary>
    /// With m true, no 1001 filter is added. With s false, the source is asked once instead of once
    /// per expanded schema. With t false, the procedures.F call is skipped.
    /// </summary>
    public virtual EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
      ProcedureQueryOptions options = new ProcedureQueryOptions();
      options.s = false;
      options.m = true;
      options.t = false;
      options.V = false;
      return this.QueryProcedureInfos(catalog, schema, procedure, options);
    }

    public virtual EvdeFen.Sql.SpParameterInfo[] GetProcedureParametersWithReturn(string catalog, string schema, string procedure) {
      ProcedureParameterQueryOptions options = new ProcedureParameterQueryOptions();
      options.F = false;
      options.Y = true;
      options.I = true;
      options.H = false;
      return this.QueryProcedureParamInfos(catalog, schema, procedure, options);
    }

    /// <summary>
    /// Differs from GetProcedureParametersWithReturn only in I=false, which adds the Direction "6"
    /// filter; it is added only if IsClientSideFilter accepts it.
    /// </summary>
    public virtual EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
      ProcedureParameterQueryOptions options = new ProcedureParameterQueryOptions();
      options.F = false;
      options.Y = true;
      options.I = false;
      options.H = false;
      return this.QueryProcedureParamInfos(catalog, schema, procedure, options);
    }

    public TableInfoCollection QueryTables(string catalog, string schema, string table) {
      return QueryTablesInternal(catalog, schema, table, false);
    }

    /// <summary>
    /// R follows ExpandCatalogSchemas (default true), so tables are gathered per schema from
    /// ExpandSchemas. a carries includeHidden, and n follows the shared SortTables setting (default
    /// true). Any failure becomes a "ConnectionException".
    /// </summary>
    public TableInfoCollection QueryTablesInternal(string catalog, string schema, string table, bool includeHidden) {
      ExpansionOptions options = new ExpansionOptions();
      options.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
      options.a = includeHidden;
      options.n = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SortTables, true);
      try {
        EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
        return new TableInfoCollection(QueryTableInfosFiltered(catalog, schema, table, types.GetTableTypes(), options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public TableInfoCollection QueryViews(string catalog, string schema, string table) {
      return QueryViewsInternal(catalog, schema, table, false);
    }

    /// <summary>
    /// Mirror of QueryTablesInternal that requests the extension's view types.
    /// </summary>
    public TableInfoCollection QueryViewsInternal(string catalog, string schema, string table, bool includeHidden) {
      ExpansionOptions options = new ExpansionOptions();
      options.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
      options.a = includeHidden;
      options.n = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SortTables, true);
      try {
        EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
        return new TableInfoCollection(QueryTableInfosFiltered(catalog, schema, table, types.GetViewTypes(), options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// Public callers always exclude hidden procedures; includeHidden=false makes
    /// QueryProcedureInfos add the 1001 filter.
    /// </summary>
    public ProcedureDescriptor QueryProcedures(string catalog, string schema, string procedure) {
      return this.QueryProceduresInternal(catalog, schema, procedure, false);
    }

    /// <summary>
    /// F=true lets QueryProcedureParamInfos expand over every matching procedure when no exact name
    /// is given. Y=false leaves hidden procedures out of that expansion, and I=true skips the
    /// Direction "6" filter.
    /// </summary>
    public ParameterInfoList QueryProcedureParameters(string catalog, string schema, string procedure) {
      ProcedureParameterQueryOptions options = new ProcedureParameterQueryOptions();
      options.F = true;
      options.Y = false;
      options.I = true;
      try {
        return new ParameterInfoList(this.QueryProcedureParamInfos(catalog, schema, procedure, options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// Same as QueryProcedureParameters except I=false, which adds the Direction "6" filter.
    /// </summary>
    public ParameterInfoList QueryProcedureParameterDetails(string catalog, string schema, string procedure) {
      ProcedureParameterQueryOptions options = new ProcedureParameterQueryOptions();
      options.F = true;
      options.Y = false;
      options.I = false;
      try {
        return new ParameterInfoList(this.QueryProcedureParamInfos(catalog, schema, procedure, options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// Public column listing always includes hidden columns (R=true).
    /// </summary>
    public ColumnGroup QueryColumns(string catalog, string schema, string table) {
      return this.QueryColumnsInternal(catalog, schema, table, true);
    }

    /// <summary>
    /// The table name goes through TypeNameMapper.G first. k=true turns on per-table expansion for
    /// non-exact names, b=false adds the 1001 filter, and includeHidden=false adds the 1002 filter.
    /// </summary>
    public ColumnGroup QueryColumnsInternal(string catalog, string schema, string table, bool includeHidden) {
      table = table != null ? TypeNameMapper.G(table) : table;
      IndexCollection options = new IndexCollection();
      options.k = true;
      options.b = false;
      options.R = includeHidden;
      try {
        return new ColumnGroup(QueryColumnInfos(catalog, schema, table, options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// Built once and not cleared by ResetConnectionState, so it lives across reopen.
    /// </summary>
    public DataSource GetQueryCache() {
      if (queryCache == null) {
        queryCache = new DataSource(this);
      }
      return queryCache;
    }

    /// <summary>
    /// Refuses to build cache access unless a cache driver and a cache connection string are
    /// configured. It then fills a settings dictionary from connection properties and from the
    /// options parsed out of the full connection string, and asks the factory for write or read
    /// access.
    /// </summary>
    public IDataAccessor CreateCacheDataAccess(bool forWrite) {
      if (cacheFactory == null) {
        cacheFactory = new CacheAccessFactory(this);
      }
      string driver = GetCacheProvider().v();
      if (StringUtil.QL(driver)) {
        throw MessageFormatter.I("CacheException", "No driver for the cache database was configured. Set this with the CacheDriver property.", new object[0]);
      }
      string cacheConnection = GetCacheProvider().E();
      if (StringUtil.QL(cacheConnection)) {
        throw MessageFormatter.I("CacheException", "The connection string to the cache was not configured. Set this with the CacheConnection property.", new object[0]);
      }
      // Keys are stored in lower case by SetCacheOption. A property that is not set returns null
      // from GetConnectionProperty, which removes that key instead of storing it.
      ObjectDictionary settings = new ObjectDictionary();
      AliasContext metadataOptions = this.GetMetadataOptions();
      // string.Concat on one object returns its ToString text, or "" for null, so options built
      // this way are never null and never removed.
      SetCacheOption(settings, "storegmtdatetime", string.Concat((object)metadataOptions.F));
      SetCacheOption(settings, "datetimestringformat", GetConnectionProperty("DateTimeStringFormat"));
      SetCacheOption(settings, "booleanasbit", GetConnectionProperty("BooleanAsBit"));
      SetCacheOption(settings, "ignoretypeerrors", GetConnectionProperty("ignoretypeerrors"));
      SetCacheOption(settings, "verbosity", GetConnectionProperty("Verbosity"));
      SetCacheOption(settings, "providername", driver);
      SetCacheOption(settings, "connectionstring", cacheConnection);
      SetCacheOption(settings, "commandtimeout", string.Concat((object)metadataOptions.E));
      SetCacheOption(settings, "tablenamemaxsize", string.Concat((object)metadataOptions.bxc));
      SetCacheOption(settings, "replaceinvaliddateswithnull", string.Concat((object)metadataOptions.bxe));
      SetCacheOption(settings, "bytespercharacter", string.Concat((object)metadataOptions.V));
      SetCacheOption(settings, "userconnectionid", this.GetUserConnectionId());
      SetCacheOption(settings, "storevalueascaesensitive", string.Concat((object)GetBoolOption(EvdeFen.Sql.DbOptions.CaseSensitive, false)));
      if (metadataOptions.Z) {
        SetCacheOption(settings, "storeslowercaseidentifiers", string.Concat((object)metadataOptions.bxi));
      }
      if (metadataOptions.I) {
        SetCacheOption(settings, "storesuppercaseidentifiers", string.Concat((object)metadataOptions.bxh));
      }
      SetCacheOption(settings, "schema", this.GetCacheSchema());
      if (forWrite) {
        return cacheFactory.CreateWriteAccess(driver, settings);
      }
      return cacheFactory.CreateReadAccess(driver, settings);
    }

    /// <summary>
    /// A null statement gives an empty map. Otherwise CollectStatementViews fills the map with
    /// lower-case table names, aliases and WITH names, each tied to its column group.
    /// </summary>
    public CacheDictionary<string, ColumnGroup> GetStatementViews(EvdeFen.Sql.SqlStatement statement) {
      if (statement == null) {
        return new CacheDictionary<string, ColumnGroup>();
      }
      CacheDictionary<string, ColumnGroup> views = new CacheDictionary<string, ColumnGroup>();
      this.CollectStatementViews(statement, views);
      return views;
    }

    /// <summary>
    /// Built once. ResetConnectionState calls k on it but keeps the same instance.
    /// </summary>
    public IMetadataProvider GetSchemaCache() {
      if (schemaCache == null) {
        schemaCache = new IMetadataProvider(this);
      }
      return schemaCache;
    }

    public ItemList<string> ListConnectionPropertyNames() {
      return FilterPropertyNames((string)null);
    }

    /// <summary>
    /// A null prefix lists every key. With a prefix, keys that fail StringUtil.oK(key, prefix,
    /// true) are skipped; a null key is always listed.
    /// </summary>
    public ItemList<string> FilterPropertyNames(string prefix) {
      ItemList<string> names = new ItemList<string>();
      Enumerator2 keys = connectionProperties.E();
      while (keys.Ur()) {
        string key = (string)keys.UY();
        if (prefix != null && key != null && !StringUtil.oK(key, prefix, true)) {
          continue;
        }
        names.Add(key);
      }
      return names;
    }

    /// <summary>
    /// Properties can change only while closed, except names starting with "_", which are accepted
    /// at any time. A "_modify_" prefix is stripped before storing, so "_modify_timeout" stores
    /// "timeout" even on an open connection.
    /// </summary>
    public void SetConnectionProperty(string name, string value) {
      if (!this.IsOpen() || name == null || name.StartsWith("_")) {
        if (name.StartsWith("_modify_")) {
          name = name.Substring("_modify_".Length);
        }
        StoreConnectionProperty(name, (object)value);
      }
    }

    /// <summary>
    /// Only string values come back. Object values such as a UserDefinedViewsStore or CustomizedLog
    /// object read as null here, and ReadConnectionProperty returns them.
    /// </summary>
    public string GetConnectionProperty(string name) {
      object value = ReadConnectionProperty(name);
      if (value is string) {
        return (string)value;
      }
      return null;
    }

    /// <summary>
    /// Stored keys win over the virtual names below. Unlike StoreConnectionProperty, this lookup
    /// does not strip whitespace from the key.
    /// </summary>
    public object ReadConnectionProperty(string name) {
      string key = StringUtil.Tf(name);
      if (connectionProperties.ContainsKey((object)key)) {
        return connectionProperties.P(key);
      }
      // "_userconnection" gives the per-instance id assigned in the constructor when no stored
      // property of that name exists.
      if (StringUtil.yF("_userconnection", name)) {
        return this.userConnectionId;
      }
      if (StringUtil.yF("_defaultlocation", name)) {
        string location = GetConnectionProperty("Location");
        if (location != null && location.Length > 0) {
          if (location.StartsWith("file://")) {
            location = StringUtil.L(location);
          }
        }
        else {
          try {
            location = new FileAccessor(GetCacheDirectory()).d();
          }
          catch (Exception) {
          }
        }
        return location;
      }
      return null;
    }

    /// <summary>
    /// Only a DataAccessException from the parse falls back to defaultValue; any other exception
    /// reaches the caller.
    /// </summary>
    public bool GetBoolConnectionProperty(string name, bool defaultValue) {
      try {
        return StringUtil.yc(GetConnectionProperty(name), defaultValue);
      }
      catch (DataAccessException) {
        return defaultValue;
      }
    }

    /// <summary>
    /// Same fallback rule as GetBoolConnectionProperty, for integer values.
    /// </summary>
    public int GetIntConnectionProperty(string name, int defaultValue) {
      try {
        return StringUtil.P(GetConnectionProperty(name), defaultValue);
      }
      catch (DataAccessException) {
        return defaultValue;
      }
    }

    public void SetSuspended(bool suspended) {
      isSuspended = suspended;
    }

    public bool IsSuspended() {
      return isSuspended;
    }

    public void SetLogEventSink(LogEventSink sink) {
      logEventSink = sink;
      if (logger is nV) {
        ((nV)logger).L(sink);
      }
      else {
        ConfigureLogger();
      }
    }

    /// <summary>
    /// GetLogger may create the logger lazily. The template indexes the array: {0} the connection
    /// id, {1} the message, {2} the module and {3} the sub-module. Every exception is swallowed, so
    /// logging never interrupts the caller.
    /// </summary>
    public void LogMessage(string message, int level, string module, string subModule) {
      try {
        EvdeFen.Sql.ILogger log = GetLogger();
        if (log != null) {
          log.Log(level, "", "[{0}|Q-Id]\t[{2}|{3}] {1}", new string[] { this.userConnectionId, message, module, subModule }, module, subModule);
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Uses the fixed "[MDUL|SbMDUL]" tag in place of module and sub-module; otherwise it works
    /// like LogMessage, including swallowing errors.
    /// </summary>
    public void LogMessageSimple(string message, int level) {
      try {
        EvdeFen.Sql.ILogger log = GetLogger();
        if (log != null) {
          log.Log(level, "", "[{0}|Q-Id]\t[MDUL|SbMDUL] {1}", new string[] { this.userConnectionId, message });
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// The exception goes straight to the logger; failures inside logging are swallowed.
    /// </summary>
    public void LogException(Exception error, int level) {
      try {
        EvdeFen.Sql.ILogger log = GetLogger();
        if (log != null) {
          log.LogException(level, "", error);
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Forwards to the base data access. A null access, which is possible when creation failed,
    /// surfaces as a wrapped "ConnectionException" like any other failure here.
    /// </summary>
    public bool GetAutoCommit() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        return access.GetAutoCommit();
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// Same forwarding and wrapping pattern as GetAutoCommit, and it is used by the transaction
    /// methods below as well.
    /// </summary>
    public void SetAutoCommit(bool autoCommit) {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        access.SetAutoCommit(autoCommit);
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public void StartTransaction() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        access.BeginTransaction();
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public void CommitChanges() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        access.CommitTransaction();
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public void RollbackChanges() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        access.RollbackTransaction();
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// The level is passed through as an integer, and its meaning is left to the data access.
    /// </summary>
    public void SetIsolation(int level) {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      try {
        access.SetIsolationLevel(level);
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    public DataSettings GetConnectionProperties() {
      return this.PropertyBag;
    }

    /// <summary>
    /// While closed, every call builds a new dialect through CreateDialect; after open, the dialect
    /// chosen during InitializeConnection is reused.
    /// </summary>
    public EvdeFen.Sql.Dialect GetDialect() {
      if (isOpen) {
        return this.dialect;
      }
      return CreateDialect();
    }

    /// <summary>
    /// A creation failure is logged at level 1 and null is returned. Because the field stays null,
    /// the next call tries again.
    /// </summary>
    public virtual EvdeFen.Sql.IDataAccess GetDataAccess() {
      if (dataAccess == null) {
        try {
          dataAccess = this.CreateDataAccess();
        }
        catch (Exception ex) {
          LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
        }
      }
      return dataAccess;
    }

    /// <summary>
    /// The "supportenhancedsql" property takes precedence over the SupportEnhancedSql option, which
    /// defaults to true. True selects DataAccessOptions.EnhancedQuery.
    /// </summary>
    public virtual EvdeFen.Sql.IDataAccess CreateDataAccess() {
      EvdeFen.Sql.DataAccessOptions options;
      if (GetBoolConnectionProperty("supportenhancedsql", GetBoolOption(EvdeFen.Sql.DbOptions.SupportEnhancedSql, true))) {
        options = EvdeFen.Sql.DataAccessOptions.EnhancedQuery;
      }
      else {
        options = EvdeFen.Sql.DataAccessOptions.Default;
      }
      return this.CreateDataAccessInstance(options);
    }

    /// <summary>
    /// Builds a new view-aware wrapper on every call. Nothing is cached, and the base access from
    /// GetDataAccess is shared.
    /// </summary>
    public EvdeFen.Sql.IDataAccess CreateFilteredDataAccess() {
      EvdeFen.Sql.IDataAccess access = GetDataAccess();
      if (!(this.PropertyBag.IsRealDb() || StringUtil.QL(GetUserDefinedViewsPath()))) {
        access = new ViewAwareDataAccess(this, access);
        if (ReadConnectionProperty("UserDefinedViewsStore") != null) {
          object store = ReadConnectionProperty("UserDefinedViewsStore");
          ((ViewAwareDataAccess)access).AddViewStore(new ObjectViewStore(this, store));
        }
        ((ViewAwareDataAccess)access).AddViewStore(JsonViewStore.GetOrCreate(this, GetUserDefinedViewsPath()));
      }
      return access;
    }

    /// <summary>
    /// A type set as the PropertyBag input type takes priority. Its first public constructor with
    /// one parameter whose type is IDataConnection or implements it receives this connection;
    /// without one, Activator needs a public parameterless constructor. With no type set,
    /// AzureDevOpsSettings builds the access.
    /// </summary>
    public EvdeFen.Sql.IDataAccess CreateDataAccessInstance(EvdeFen.Sql.DataAccessOptions options) {
      Type accessType = this.GetConnectionProperties().GetInputType();
      if (accessType != null) {
        foreach (ConstructorInfo constructor in accessType.GetConstructors()) {
          ParameterInfo[] parameters = constructor.GetParameters();
          if (parameters.Length == 1 && typeof(EvdeFen.Sql.IDataConnection).IsAssignableFrom(parameters[0].ParameterType)) {
            return (EvdeFen.Sql.IDataAccess)constructor.Invoke(new object[] { this });
          }
        }
        return (EvdeFen.Sql.IDataAccess)Activator.CreateInstance(accessType);
      }
      return AzureDevOpsSettings.CreateDataAccess(this, options);
    }

    public string GetUserConnectionId() {
      return this.userConnectionId;
    }

    /// <summary>
    /// Each call makes a new resolver that receives the connection's own resolver as its second
    /// argument.
    /// </summary>
    public SqlFunctionResolver CreateFunctionRegistry() {
      return new SqlFunctionResolver((DataConnection)this, functionResolver);
    }

    /// <summary>
    /// A null statement gets the shared resolver; a real statement gets its own copy through
    /// CloneForStatement.
    /// </summary>
    public EvdeFen.Sql.IFunctionResolver GetFunctionResolver(EvdeFen.Sql.SqlStatement statement) {
      if (statement == null) {
        return functionResolver;
      }
      return functionResolver.CloneForStatement(statement);
    }

    /// <summary>
    /// The default builder is an ID instance for this connection, kept until reset.
    /// </summary>
    public virtual ColumnTypeResolver GetMetadataBuilder() {
      if (MetadataBuilder == null) {
        MetadataBuilder = new ID(this);
      }
      return MetadataBuilder;
    }

    /// <summary>
    /// The extension from LoadExtensions is used when present, otherwise a TableTypeProvider. The
    /// first result is cached, and ResetConnectionState does not clear it.
    /// </summary>
    public EvdeFen.Sql.ITableTypeExtension GetTableTypeExtension() {
      if (tableTypeExtension == null) {
        tableTypeExtension = (EvdeFen.Sql.ITableTypeExtension)GetExtensionInstance(typeof(EvdeFen.Sql.ITableTypeExtension));
        if (tableTypeExtension == null) {
          tableTypeExtension = new TableTypeProvider();
        }
      }
      return tableTypeExtension;
    }

    /// <summary>
    /// Builds a FileLogger at the current verbosity only when no logger exists and a logFactory has
    /// been set.
    /// </summary>
    public EvdeFen.Sql.ILogger GetLogger() {
      if (logger == null && logFactory != null) {
        logger = new FileLogger(logFactory, this.GetLogVerbosity());
      }
      return logger;
    }

    /// <summary>
    /// Built with the PropertyBag culture set from ClientCulture at open, and cleared on reset.
    /// </summary>
    public ConnectionSettings3 GetNumericFormatter() {
      if (numericFormatter == null) {
        numericFormatter = ConnectionSettings3.c(this);
        numericFormatter.yG(this.PropertyBag.GetCulture());
      }
      return numericFormatter;
    }

    /// <summary>
    /// Uses the fallback culture from the "culture" property or the CultureName option, and is
    /// cleared on reset.
    /// </summary>
    public ConnectionSettings3 GetDateFormatter() {
      if (dateFormatter == null) {
        dateFormatter = ConnectionSettings3.y(this);
        dateFormatter.yG(this.PropertyBag.GetFallbackCulture());
      }
      return dateFormatter;
    }

    public Zc GetProfile() {
      return profile;
    }

    public void RegisterFunction(EvdeFen.Sql.IFunction function) {
      functionResolver.AddConnectionFunction(function);
    }

    /// <summary>
    /// A QueryEvaluation option type is created through Activator. Without one, the shared
    /// NewGeneralEvaluation setting chooses between the two built-in evaluators. Every evaluator
    /// receives this connection before it is returned.
    /// </summary>
    public EvdeFen.Sql.IQueryEvaluation CreateQueryEvaluator() {
      Type evaluatorType = (Type)GetDbOption(EvdeFen.Sql.DbOptions.QueryEvaluation);
      EvdeFen.Sql.IQueryEvaluation evaluator = evaluatorType == null ? null : (EvdeFen.Sql.IQueryEvaluation)Activator.CreateInstance(evaluatorType);
      if (evaluator == null) {
        if (AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.NewGeneralEvaluation, false)) {
          evaluator = new SqlExecutorBaseAlt();
        }
        else {
          evaluator = new QueryEvaluator();
        }
      }
      evaluator.SetConnection(this);
      return evaluator;
    }

    /// <summary>
    /// Returns null when the PseudoTableProvider option holds no type. Otherwise the instance is
    /// created and receives this connection.
    /// </summary>
    private Zy CreatePseudoTableProvider() {
      Type providerType = (Type)GetDbOption(EvdeFen.Sql.DbOptions.PseudoTableProvider);
      Zy provider = providerType == null ? null : (Zy)Activator.CreateInstance(providerType);
      if (providerType != null) {
        provider.SetConnection(this);
      }
      return provider;
    }

    public ISyncFilter GetCallbackHandler() {
      return callbackHandler;
    }

    public void SetCallbackHandler(ISyncFilter handler) {
      callbackHandler = handler;
    }

    public void SetDataLocation(string location) {
      dataLocation = location;
    }

    public string GetApplicationName() {
      return applicationName;
    }

    public void SetApplicationName(string name) {
      applicationName = name;
    }

    public void SetSchemaFilter(SchemaProviderBase filter) {
      schemaFilter = filter;
    }

    public SchemaProviderBase GetSchemaFilter() {
      return schemaFilter;
    }

    /// <summary>
    /// Created with the logger current at the first call. ResetConnectionState calls ClearAll on it
    /// but keeps the instance.
    /// </summary>
    public StateStore GetFileStore() {
      if (fileStore == null) {
        fileStore = new SynchronizedCache(GetLogger());
      }
      return fileStore;
    }

    /// <summary>
    /// The datetime format falls back to the SqlValue default; the date and time formats fall back
    /// to null. The result is cached and not reset on close.
    /// </summary>
    public EvdeFen.Sql.SourceDataTimeFormats GetSourceTimeFormats() {
      if (sourceTimeFormats == null) {
        string dateTimeFormat = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.SourceDatetimeStringFormat, EvdeFen.Sql.SqlValue.DEFAULTDATETIMEFORMATS.DateTimeFormat);
        string dateFormat = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.SourceDateStringFormat, null);
        string timeFormat = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.SourceTimeStringFormat, null);
        sourceTimeFormats = new EvdeFen.Sql.SourceDataTimeFormats(dateTimeFormat, dateFormat, timeFormat);
      }
      return sourceTimeFormats;
    }

    public EvdeFen.Sql.FormulaEvaluationContext GetFormulaContext() {
      if (formulaContext == null) {
        formulaContext = new ContextSettings(this, null, null);
      }
      return formulaContext;
    }

    public EvdeFen.Sql.NormalizationOption GetNormalizationOption() {
      string[] options = (string[])GetDbOption(EvdeFen.Sql.DbOptions.NormalizationOptions);
      return EvdeFen.Sql.NormalizationOption.BuildNormalizationOption(options);
    }

    public EvdeFen.Sql.IFormulaBuilder GetFormulaBuilder() {
      return FormulaBuilder.p;
    }

    internal DevOpsConnection.ConnectionSettings LoadSettings() {
      Options.Load(this);
      return Options;
    }

    public ISessionInfo GetCacheProvider() {
      return CacheProvider;
    }

    /// <summary>
    /// Starts from a clone of the SQLite rebuild options. The quote pattern is replaced only when
    /// both quote options are set: "[" and "]" give "[{0}]".
    /// </summary>
    internal EvdeFen.Sql.RebuildOptions GetRebuildOptions() {
      if (rebuildOptions == null) {
        rebuildOptions = EvdeFen.Sql.RebuildOptions.SQLite.Clone();
        string openQuote = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.IdentifierOpenQuote, null);
        string closeQuote = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.IdentifierCloseQuote, null);
        if (openQuote != null && closeQuote != null) {
          rebuildOptions.SetIdentifierQuotePattern(openQuote + "{0}" + closeQuote);
        }
      }
      return rebuildOptions;
    }

    /// <summary>
    /// Any exception from kMy.k, including a missing Timeout property, leaves the default of 15.
    /// </summary>
    internal int GetTimeoutSeconds() {
      int timeout = 15;
      try {
        timeout = kMy.k(GetConnectionProperty("Timeout"));
      }
      catch (Exception) {
      }
      return timeout;
    }

    /// <summary>
    /// A missing Location gives "". A "file" scheme is first passed through StringUtil.L, and then
    /// every value goes through StringUtil.Ka; a null result becomes "".
    /// </summary>
    public string GetLocation() {
      string location = GetConnectionProperty("Location");
      if (StringUtil.QL(location)) {
        return "";
      }
      string scheme = StringUtil.Ku(location);
      if (StringUtil.yr("file", scheme)) {
        location = StringUtil.L(location);
      }
      location = StringUtil.Ka(location);
      return location == null ? "" : location;
    }

    /// <summary>
    /// An explicit UserDefinedViews property wins. Otherwise the path is built by StringUtil.X from
    /// the location and "UserDefinedViews.json". Because null also means not yet computed, a
    /// connection without a location recomputes on each call; a found path is cached until reset.
    /// </summary>
    public string GetUserDefinedViewsPath() {
      if (userDefinedViewsPath == null) {
        userDefinedViewsPath = GetConnectionProperty("UserDefinedViews");
        if (StringUtil.QL(userDefinedViewsPath)) {
          string location = this.GetLocation();
          if (StringUtil.QL(location)) {
            userDefinedViewsPath = null;
          }
          else {
            userDefinedViewsPath = StringUtil.X(location, "UserDefinedViews.json");
          }
        }
      }
      return userDefinedViewsPath;
    }

    public bool IsQueryPassthroughEnabled() {
      Options.Load(this);
      // Each of these three getters loads Options and uses a fixed default when the property is
      // missing or unparsable: false for passthrough, 1 for log verbosity, false for offline.
      return Options.QueryPassthroughEnabled.HasValue ? Options.QueryPassthroughEnabled.Value : false;
    }

    public int GetLogVerbosity() {
      Options.Load(this);
      return Options.LogVerbosity.HasValue ? Options.LogVerbosity.Value : 1;
    }

    public bool IsOffline() {
      Options.Load(this);
      return Options.IsOffline.HasValue ? Options.IsOffline.Value : false;
    }

    public ITypeMapper GetCapabilityChecker() {
      return new ITypeMapper(this);
    }

    /// <summary>
    /// Supports exactly five extension types and returns null for any other type, and for every
    /// type before LoadExtensions has run.
    /// </summary>
    public object GetExtensionInstance(Type type) {
      if (extensions == null) {
        return null;
      }
      if (type == typeof(EvdeFen.Sql.IDataTypeExtension)) {
        return extensions.DataTypeExtension;
      }
      if (type == typeof(EvdeFen.Sql.IProviderOptionsExtension)) {
        return extensions.ProviderOptions;
      }
      if (type == typeof(EvdeFen.Sql.IFunctionResolver)) {
        return extensions.FunctionResolverExtension;
      }
      if (type == typeof(BulkInfoColumnsExtension)) {
        return extensions.BulkInfoColumns;
      }
      if (type == typeof(EvdeFen.Sql.ITableTypeExtension)) {
        return extensions.TableTypeExtension;
      }
      return null;
    }

    /// <summary>
    /// Path chosen by two properties: with cachemetadata on and UseNewMetadataCache off, each eL or
    /// OM layer in the metadata chain gets its refresh call; otherwise sU is called on the cache
    /// found by GetMetadataCache, if there is one.
    /// </summary>
    public void RefreshMetadataCache() {
      if (GetBoolConnectionProperty("cachemetadata", false) && !GetBoolConnectionProperty("UseNewMetadataCache", true)) {
        for (EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess(); access != null; access = access.GetNext()) {
          if (access is eL) {
            ((eL)access).h();
          }
          else if (access is OM) {
            ((OM)access).k();
          }
        }
      }
      else {
        OW cache = this.GetMetadataCache();
        if (cache != null) {
          cache.sU();
        }
      }
    }

    /// <summary>
    /// A blank catalog or schema falls back to the connection's own value. The older cache layers
    /// get column and index entries removed for the table. An exception from GetNext ends the walk
    /// quietly instead of failing the call.
    /// </summary>
    public void InvalidateTableMetadata(string catalog, string schema, string table) {
      string catalogValue = StringUtil.QL(catalog) ? GetCatalogName() : catalog;
      string schemaValue = StringUtil.QL(schema) ? GetSchemaName() : schema;
      if (GetBoolConnectionProperty("cachemetadata", false) && !GetBoolConnectionProperty("UseNewMetadataCache", true)) {
        EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
        while (access != null) {
          if (access is eL) {
            ((eL)access).R(CacheKind.Columns, catalogValue, schemaValue, table);
            ((eL)access).R(CacheKind.Indexes, catalogValue, schemaValue, table);
          }
          else if (access is OM) {
            ((OM)access).m("sys_tablecolumns", catalogValue, schemaValue, table);
            ((OM)access).m("sys_indexes", catalogValue, schemaValue, table);
          }
          try {
            access = access.GetNext();
          }
          catch (Exception) {
            access = null;
          }
        }
      }
      else {
        OW cache = this.GetMetadataCache();
        if (cache != null) {
          cache.He(new EvdeFen.Sql.SqlTable(catalogValue, schemaValue, table));
        }
      }
    }

    /// <summary>
    /// Returns the cache of the first MetadataCacheContext layer in the chain, or null when the
    /// chain has none.
    /// </summary>
    public OW GetMetadataCache() {
      for (EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess(); access != null; access = access.GetNext()) {
        if (access is MetadataCacheContext) {
          return ((MetadataCacheContext)access).GetMetaCache();
        }
      }
      return null;
    }

    public EvdeFen.Sql.IDataTypeExtension GetDataTypeExtension() {
      return extensions == null ? null : extensions.DataTypeExtension;
    }

    public BulkInfoColumnsExtension GetBulkInfoColumns() {
      return extensions == null ? null : extensions.BulkInfoColumns;
    }

    public WO GetCustomCapabilities() {
      return extensions == null ? null : extensions.CustomCapabilities;
    }

    /// <summary>
    /// Without SupportsMultipleSchemas the plain location is used. Otherwise a schema other than
    /// "AzureDevOps", by StringHelper.n, is combined with the location through StringUtil.b.
    /// </summary>
    internal string GetCacheLocation() {
      if (!this.IsOptionEnabled(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas)) {
        return this.GetLocation();
      }
      string schema = GetSchemaName();
      if (schema != null && !StringHelper.n(schema, "AzureDevOps")) {
        return StringUtil.b(this.GetLocation(), schema, false);
      }
      return this.GetLocation();
    }

    /// <summary>
    /// Returns "" unless AllowMultipleSchemas is on. Then the "schema" property wins; failing that,
    /// the "profile" property is used. A profile name passing the ".apip" StringUtil.oo check goes
    /// through StringUtil.P and has ".apip" replaced with "", with the raw name kept if that
    /// throws.
    /// </summary>
    internal string GetProfileSchema() {
      if (!this.IsOptionEnabled(EvdeFen.Sql.DbOptions.AllowMultipleSchemas)) {
        return "";
      }
      string schema = GetConnectionProperty("schema");
      if (!(schema != null && schema.Length > 0)) {
        string profileName = GetConnectionProperty("profile");
        if (StringUtil.oo(profileName, ".apip", true)) {
          try {
            schema = StringUtil.om(StringUtil.P(profileName), ".apip", "");
          }
          catch (Exception) {
            schema = profileName;
          }
        }
        else {
          schema = profileName;
        }
      }
      return schema;
    }

    internal string GetLogFile() {
      Options.Load(this);
      return Options.LogFile == null ? "" : Options.LogFile;
    }

    public string GetLogModules() {
      Options.Load(this);
      return Options.LogModules == null ? "" : Options.LogModules;
    }

    internal bool IsUpperCaseIdentifiers() {
      return GetBoolConnectionProperty("UpperCaseIdentifiers", false);
    }

    /// <summary>
    /// Applied in a fixed order, "other" then "applicationsettings" then "profilesettings", so for
    /// the same key the later source is stored last.
    /// </summary>
    internal void ApplyStoredSettings() {
      if (connectionProperties.ContainsKey((object)"other")) {
        ApplyConnectionString((string)connectionProperties.P("other"));
      }
      if (connectionProperties.ContainsKey((object)"applicationsettings")) {
        ApplyConnectionString((string)connectionProperties.P("applicationsettings"));
      }
      if (connectionProperties.ContainsKey((object)"profilesettings")) {
        ApplyConnectionString((string)connectionProperties.P("profilesettings"));
      }
    }

    /// <summary>
    /// The text is parsed by ColumnLister.X, and every pair goes through StoreConnectionProperty,
    /// so the same key normalization and catalog/user/password mapping apply.
    /// </summary>
    internal void ApplyConnectionString(string text) {
      ObjectDictionary values = ColumnLister.X(text);
      Enumerator2 keys = values.X();
      while (keys.Ur()) {
        string key = (string)keys.UY();
        StoreConnectionProperty(key, (object)(string)values.T((object)key));
      }
    }

    internal string GetInstanceTag() {
      return instanceTag;
    }

    /// <summary>
    /// Writes a line only when the variable, read through ColumnLister.I, passes the StringUtil.QL
    /// check.
    /// </summary>
    public void LogEnvironmentVariable(string name) {
      string value = ColumnLister.I(name, (string)null, (EvdeFen.Sql.ILogger)null);
      if (!StringUtil.QL(value)) {
        LogMessage(MessageFormatter2.F("Environment Variable: {0}={1}", new object[] { name, value }), 1, "INFO", "Connec");
      }
    }

    /// <summary>
    /// Flags 8193 are 8192 | 1: names sorted and non-string values skipped, with nothing masked.
    /// GetMetadataOptions parses this unmasked text.
    /// </summary>
    public string GetFullConnectionString() {
      DevOpsConnection.ConnectionStringBuilder builder = new DevOpsConnection.ConnectionStringBuilder(this);
      builder.SetFlags(8193);
      return builder.Build2();
    }

    public string GetMaskedConnectionString() {
      return BuildConnectionString((string)null);
    }

    /// <summary>
    /// With HideConnectionStringInLog, only a fixed placeholder is logged. Base flags 8449 are 8192
    /// | 256 | 1: sorted, "_" names skipped, non-strings skipped. MaskSensitiveConnectionProperties
    /// (default true) adds 32 and 16 to mask passwords and secrets, and 1024 and 4096 to drop
    /// license and hidden properties, giving 13617.
    /// </summary>
    public string BuildConnectionString(string connectionString) {
      if (GetBoolConnectionProperty("HideConnectionStringInLog", false)) {
        return "***connection string masked***";
      }
      bool mask = GetBoolConnectionProperty("MaskSensitiveConnectionProperties", true);
      int flags = 8449;
      if (mask) {
        flags |= 32;
        flags |= 16;
        flags |= 1024;
        flags |= 4096;
      }
      DevOpsConnection.ConnectionStringBuilder builder;
      if (connectionString == null) {
        builder = new DevOpsConnection.ConnectionStringBuilder(this);
      }
      else {
        builder = new DevOpsConnection.ConnectionStringBuilder(this, connectionString);
      }
      builder.SetFlags(flags);
      return builder.Build2();
    }

    /// <summary>
    /// Flags 2817 are 2048 | 512 | 256 | 1: sorted, and internal, logging/cache and token
    /// properties skipped. When initiateoauth matches "OFF", every name from GetEmptyProperties is
    /// passed to ExcludeProperty.
    /// </summary>
    public string BuildOAuthConnectionString() {
      DevOpsConnection.ConnectionStringBuilder builder = new DevOpsConnection.ConnectionStringBuilder(this);
      builder.SetFlags(2817);
      if (StringUtil.yr("OFF", GetConnectionProperty("initiateoauth"))) {
        foreach (string property in ConnectionSettings2.GetEmptyProperties()) {
          builder.ExcludeProperty(property);
        }
      }
      return builder.Build2();
    }

    public string GetCacheDirectory() {
      return CacheProvider.y();
    }

    /// <summary>
    /// Tables are added first, then views, both with includeHidden and with sorting off; any
    /// failure is wrapped as "ConnectionException".
    /// </summary>
    public TableInfoCollection QueryTablesAndViews(string catalog, string schema, string table, bool includeHidden) {
      ExpansionOptions options = new ExpansionOptions();
      options.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
      options.a = includeHidden;
      options.n = false;
      try {
        TableInfoCollection tables = new TableInfoCollection();
        tables.u(QueryTableInfos(catalog, schema, table, options));
        tables.u(this.QueryViewInfos(catalog, schema, table, options));
        return tables;
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// When a provider-options extension is loaded it answers every option, even with null; the
    /// shared options are read only when no such extension exists.
    /// </summary>
    public object GetDbOption(EvdeFen.Sql.DbOptions option) {
      if (extensions != null) {
        EvdeFen.Sql.IProviderOptionsExtension providerOptions = extensions.ProviderOptions;
        if (providerOptions != null) {
          return providerOptions.GetConfig(option);
        }
      }
      return AzureDevOpsSettings.sharedOptions.GetConfigAsObject(option);
    }

    public string GetStringOption(EvdeFen.Sql.DbOptions option) {
      return GetStringOptionOrDefault(option, "");
    }

    /// <summary>
    /// A string comes back as is, and a string array is joined by StringUtil.ox with ","; any other
    /// type, null included, gives defaultValue.
    /// </summary>
    public string GetStringOptionOrDefault(EvdeFen.Sql.DbOptions option, string defaultValue) {
      object value = GetDbOption(option);
      if (value is string) {
        return (string)value;
      }
      if (value is string[]) {
        return StringUtil.ox(",", (string[])value, true);
      }
      return defaultValue;
    }

    /// <summary>
    /// Never returns null: a missing or non-array option gives an empty array.
    /// </summary>
    public string[] GetStringArrayOption(EvdeFen.Sql.DbOptions option) {
      return GetStringArrayOptionOrDefault(option, new string[0]);
    }

    public string[] GetStringArrayOptionOrDefault(EvdeFen.Sql.DbOptions option, string[] defaultValue) {
      object value = GetDbOption(option);
      if (value is string[]) {
        return (string[])value;
      }
      return defaultValue;
    }

    public bool IsOptionEnabled(EvdeFen.Sql.DbOptions option) {
      return GetBoolOption(option, false);
    }

    /// <summary>
    /// Matches the exact runtime type only, so an option stored as the string "true" still returns
    /// defaultValue.
    /// </summary>
    public bool GetBoolOption(EvdeFen.Sql.DbOptions option, bool defaultValue) {
      object value = GetDbOption(option);
      if (value is bool) {
        return (bool)value;
      }
      return defaultValue;
    }

    public int GetIntOption(EvdeFen.Sql.DbOptions option, int defaultValue) {
      object value = GetDbOption(option);
      if (value is int) {
        return (int)value;
      }
      return defaultValue;
    }

    public object GetRawOption(EvdeFen.Sql.DbOptions option) {
      return GetDbOption(option);
    }

    /// <summary>
    /// Only null falls back to defaultValue; a value of any type is returned as is.
    /// </summary>
    public object GetOptionOrDefault(EvdeFen.Sql.DbOptions option, object defaultValue) {
      object value = GetDbOption(option);
      if (value == null) {
        return defaultValue;
      }
      return value;
    }

    /// <summary>
    /// Double-checked initialisation: the map is built once under featureLock, and concurrent
    /// callers see either null or the finished map. Lookups use the name exactly as given.
    /// </summary>
    public bool IsFeatureEnabled(string feature) {
      if (supportedOperations == null) {
        lock (featureLock) {
          if (supportedOperations == null) {
            CacheDictionary<string, bool> operations = new CacheDictionary<string, bool>();
            string[] names = StringUtil.D(ConnectionSettings2.GetSupportedOperations(), true, ",", true);
            if (names != null) {
              foreach (string name in names) {
                operations.c(name, true);
              }
            }
            supportedOperations = operations;
          }
        }
      }
      return supportedOperations.ContainsKey((object)feature);
    }

    public DevOpsConnection AsConnection() {
      return this;
    }

    /// <summary>
    /// Read-only connections refuse batch work. BatchOperationMode "General" always uses
    /// BatchOperationManager. Otherwise the statement kind is matched against GetBulkOperations: an
    /// insert with "BULK_INSERT" in the list gets ycy, while an update without "BULK_UPDATE" gets
    /// yFM.
    /// </summary>
    public EvdeFen.Sql.IBatchOperationMgr CreateBatchOperationManager(EvdeFen.Sql.SqlStatement statement) {
      if (GetBoolConnectionProperty("readonly", false)) {
        throw MessageFormatter.I("ExecuteException", "The read-only data source supports only SELECT queries.", new object[0]);
      }
      EvdeFen.Sql.IBatchOperationMgr manager;
      if (StringUtil.yr("General", this.GetStringOption(EvdeFen.Sql.DbOptions.BatchOperationMode))) {
        manager = new BatchOperationManager(this);
      }
      else {
        string[] operations = this.GetBulkOperations(statement);
        bool bulk = false;
        if (operations != null && operations.Length > 0) {
          if (statement is EvdeFen.Sql.SqlInsertStatement) {
            if (StringUtil.yk(operations, "BULK_INSERT")) {
              bulk = true;
            }
          }
          else if (statement is EvdeFen.Sql.SqlUpdateStatement) {
            if (StringUtil.yk(operations, "BULK_UPDATE")) {
              bulk = true;
            }
          }
          else if (statement is EvdeFen.Sql.SqlDeleteStatement) {
            if (StringUtil.yk(operations, "BULK_DELETE")) {
              bulk = true;
            }
          }
          else if (statement is EvdeFen.Sql.SqlUpsertStatement) {
            if (StringUtil.yk(operations, "BULK_UPSERT")) {
              bulk = true;
            }
          }
        }
        if (bulk) {
          manager = new ycy(this);
        }
        else {
          manager = new yFM(this);
        }
      }
      // A manager that is a ycc gets BatchHelper.T values for slots 1 and 2.
      if (manager is ycc) {
        ((ycc)manager).pN(1, BatchHelper.T(this, 1));
        ((ycc)manager).pN(2, BatchHelper.T(this, 2));
      }
      return manager;
    }

    /// <summary>
    /// With custom capabilities, the answer comes from capabilities.VC for the statement's table. A
    /// blank catalog or schema is read from the property named by the CatalogProperty or
    /// SchemaProperty option, and without a statement table the result is null. Without custom
    /// capabilities, the four bulk names come from IsFeatureEnabled.
    /// </summary>
    public string[] GetBulkOperations(EvdeFen.Sql.SqlStatement statement) {
      string[] operations = null;
      WO capabilities = this.GetCustomCapabilities();
      if (capabilities != null) {
        if (statement != null && statement.GetTable() != null) {
          EvdeFen.Sql.SqlTable table = statement.GetTable();
          string catalog = table.GetCatalog();
          if (StringUtil.QL(catalog)) {
            string catalogProperty = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.CatalogProperty, null);
            if (!StringUtil.QL(catalogProperty)) {
              catalog = GetConnectionProperty(catalogProperty);
            }
          }
          string schema = table.GetSchema();
          if (StringUtil.QL(schema)) {
            string schemaProperty = GetStringOptionOrDefault(EvdeFen.Sql.DbOptions.SchemaProperty, null);
            if (!StringUtil.QL(schemaProperty)) {
              schema = GetConnectionProperty(schemaProperty);
            }
          }
          operations = capabilities.VC(catalog, schema, table.GetName());
        }
      }
      else {
        ItemList<string> list = new ItemList<string>();
        if (IsFeatureEnabled("bulkinsert")) {
          list.Add("BULK_INSERT");
        }
        if (IsFeatureEnabled("bulkupdate")) {
          list.Add("BULK_UPDATE");
        }
        if (IsFeatureEnabled("bulkdelete")) {
          list.Add("BULK_DELETE");
        }
        if (IsFeatureEnabled("bulkupsert")) {
          list.Add("BULK_UPSERT");
        }
        operations = list.ToArray();
      }
      return operations;
    }

    public uint GetCapabilityMask() {
      return capabilityMask;
    }

    /// <summary>
    /// True when any requested bit is allowed: mask 0b0110 with flags 0b0011 shares bit 0b0010, so
    /// the result is true.
    /// </summary>
    public bool HasCapability(uint flags) {
      return (capabilityMask & flags) != 0u;
    }

    /// <summary>
    /// Each comma-separated entry is mapped to a flag by ColumnLister.QB, which gets
    /// ProviderFeature.H as its second argument, and every entry must pass HasCapability. The first
    /// failing entry throws a "CheckConstraint" error naming operationName.
    /// </summary>
    public void CheckOperationAllowed(string operations, string operationName) {
      if (operations != null) {
        foreach (string operation in StringUtil.ye(operations, ",")) {
          uint flag = ColumnLister.QB(operation, ProviderFeature.H);
          if (!this.HasCapability(flag)) {
            throw MessageFormatter.I("CheckConstraint", "The provider does not allow the \"{0}\" operation.", new object[] { operationName });
          }
        }
      }
    }

    /// <summary>
    /// The fixed list applies normally. With query passthrough on, the shared SQLKeywords setting
    /// replaces it, and the list is used only as that setting's default.
    /// </summary>
    internal string GetReservedKeywords() {
      string keywords = "ALTER, AND, ANY, ASC, AUTO_INCREMENT, AUTOINCREMENT, BETWEEN, BY, CACHE, CALL, CASE, CHECKCACHE, CREATE, COLLATE, COMMIT, CONSTRAINT, CROSS, CURRENT, CURRENT_DATE, CURRENT_TIMESTAMP, CURRENT_TIME, DEFAULT, DELETE, DESC, DISTINCT, DROP, EACH, ELSE, END, EXCEPT, EXISTS, FIRST, FOLLOWING, FROM, FALSE, GETDELETED, GROUP, HAVING, IF, INNER, INSERT, INTERSECT, IS, IN, INNER, INTERSECT, INTERVAL, INTO, JOIN, KILL, LAST, LIMIT, LIKE, LOADMEMORYQUERY, MERGE, METAQUERY, MINUS, NOT, NATURAL, NULL, NULLS, ON, OFFSET, OR, ORDER, OUTER, OUTPUT, OVER, PARTITION, PRECEDING, PRIMARY, RANGE, REPLICATE, RESET, ROWS, SELECT, SOME, THEN, TRUE, UNBOUNDED, UNION, UNIQUE, UPSERT, VALUES, WHEN, WHERE, WITH";
      if (IsQueryPassthroughEnabled()) {
        keywords = AzureDevOpsSettings.sharedOptions.GetConfigAsString(EvdeFen.Sql.DbOptions.SQLKeywords, keywords);
      }
      return keywords;
    }

    /// <summary>
    /// Only active when ShowAPICallColumn is true. The columns come from sys_extensionColumns.rsd
    /// and are cached once rows exist; while the result is null, each call reads the file again.
    /// </summary>
    internal ColumnGroup GetApiCallColumns() {
      if (GetBoolConnectionProperty("ShowAPICallColumn", false)) {
        if (apiCallColumns == null) {
          CacheSession session = new CacheSession(this, null);
          CacheEntry entry = session.k("sys_extensionColumns.rsd");
          if (entry != null) {
            ItemList<DataRow2> rows = session.X(entry);
            if (rows.GetCount() > 0) {
              apiCallColumns = TypeNameMapper.J(rows, this);
            }
          }
        }
      }
      return apiCallColumns;
    }

    /// <summary>
    /// Same as QueryColumnsInternal but without the table-name mapping, with per-table expansion
    /// off and with the two hidden filters set separately.
    /// </summary>
    internal ColumnGroup QueryColumnsWithFlags(string catalog, string schema, string table, bool includeHiddenTables, bool includeHiddenColumns) {
      IndexCollection options = new IndexCollection();
      options.k = false;
      options.b = includeHiddenTables;
      options.R = includeHiddenColumns;
      try {
        return new ColumnGroup(QueryColumnInfos(catalog, schema, table, options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    internal ProcedureDescriptor QueryProceduresInternal(string catalog, string schema, string procedure, bool includeHidden) {
      ProcedureQueryOptions options = new ProcedureQueryOptions();
      options.s = false;
      options.m = includeHidden;
      // Sorting follows the shared SortProcedures setting, default true; failures are wrapped as
      // "ConnectionException".
      options.t = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SortProcedures, true);
      try {
        return new ProcedureDescriptor(this.QueryProcedureInfos(catalog, schema, procedure, options));
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
    }

    /// <summary>
    /// A blank cachecatalog or cacheschema is reported as null, so SetCacheOption drops the
    /// "schema" key instead of storing an empty one.
    /// </summary>
    protected internal string GetCacheCatalog() {
      string catalog = GetConnectionProperty("cachecatalog");
      return StringUtil.QL(catalog) ? null : catalog;
    }

    protected internal string GetCacheSchema() {
      string schema = GetConnectionProperty("cacheschema");
      return StringUtil.QL(schema) ? null : schema;
    }

    /// <summary>
    /// Called only for an open connection. It clears shared caches and the cache factory, closes
    /// the metadata chain, and then drops the per-open state. Options is not invalidated here; it
    /// reloads after the next StoreConnectionProperty on a non-underscore key.
    /// </summary>
    internal void ResetConnectionState() {
      // The license call with argument 3 runs only when the capability checker's c result is false
      // and a license exists.
      if (!GetCapabilityChecker().c()) {
        LicenseInfo license = ConnectionSettings2.GetLicense();
        if (license != null) {
          license.F(this, 3);
        }
      }
      IMetadataProvider cache = GetSchemaCache();
      cache.k();
      CacheProvider.c();
      if (fileStore != null) {
        fileStore.ClearAll();
      }
      if (metadataAccess is EvdeFen.Sql.ISupportClose) {
        ((EvdeFen.Sql.ISupportClose)metadataAccess).Close();
      }
      if (cacheFactory != null) {
        cacheFactory.Reset();
      }
      if (profile != null) {
        profile.gD();
      }
      yXW.a(this);
      // A new dictionary, so every property has to be supplied again before the next open.
      connectionProperties = new CacheDictionary<string, object>();
      isOpen = false;
      dataAccess = null;
      metadataAccess = null;
      numericFormatter = null;
      dateFormatter = null;
      cacheFactory = null;
      capabilityMask = uint.MaxValue;
      MetadataBuilder = null;
      catalogName = null;
      schemaName = null;
      userDefinedViewsPath = null;
      hiddenProperties = null;
    }

    public virtual ICommandBuilder CreateQueryFactory() {
      return new ExecutorFactory();
    }

    /// <summary>
    /// Locations whose scheme matches "http" are left untouched and are not stored again. For a
    /// location equal to the DefaultLocation property, after StringUtil.Ka, a StringUtil.v failure
    /// clears it to "". The result is stored back as Location before the cache directory is
    /// handled.
    /// </summary>
    internal void ResolveLocation() {
      string location = this.GetLocation();
      string scheme = StringUtil.Ku(location);
      if (StringUtil.yr("http", scheme)) {
        return;
      }
      bool isDefault = false;
      string defaultLocation = ConnectionSettings2.GetConnectionProperty("DefaultLocation");
      defaultLocation = StringUtil.Ka(defaultLocation);
      if (!StringUtil.QL(location) && location.Equals(defaultLocation)) {
        isDefault = true;
      }
      if (isDefault && !StringUtil.TT(location)) {
        try {
          StringUtil.v(defaultLocation);
        }
        catch (Exception) {
          location = "";
        }
      }
      StoreConnectionProperty("Location", (object)location);
      string cacheLocation = this.GetCacheLocation();
      // The cache location is used instead of the location only when AllowMultipleSchemas is on
      // and StringUtil.yX does not match the two values.
      bool useCacheLocation = this.IsOptionEnabled(EvdeFen.Sql.DbOptions.AllowMultipleSchemas) && !StringUtil.yX(cacheLocation, location);
      if (!StringUtil.QL(location)) {
        string directory = StringUtil.Te(useCacheLocation ? cacheLocation : location);
        if (!StringUtil.TT(directory)) {
          // The StringUtil.v call on the directory is made only for the default location.
          if (isDefault) {
            StringUtil.v(directory);
          }
        }
      }
    }

    /// <summary>
    /// Opening fails when query passthrough is on and the views path passes the StringUtil.TT
    /// check.
    /// </summary>
    internal void ValidatePassthroughConfig() {
      string path = GetUserDefinedViewsPath();
      if (path != null && StringUtil.TT(path) && IsQueryPassthroughEnabled()) {
        throw MessageFormatter.I("UserDefinedViews", "QueryPassthrough cannot be set when the User Defined Views file exists: {0}", new object[] { path });
      }
    }

    /// <summary>
    /// Order matters: extensions come first because GetDbOption consults the provider-options
    /// extension, and stored settings, cultures, location and runtime settings must exist before
    /// the token store, dialect, permissions and logger read them. The data access must exist
    /// before the transport connects and before catalogs and schemas are resolved. isOpen is set
    /// last, so any exception leaves the connection closed.
    /// </summary>
    private void InitializeConnection() {
      LoadExtensions();
      this.ApplyStoredSettings();
      if (GetBoolConnectionProperty("EnableFIPSMode", false)) {
        ConnectionSettings2.ApplyFipsSetting();
      }
      this.PropertyBag.SetCulture(this.GetClientCulture());
      this.PropertyBag.SetFallbackCulture(GetFallbackCultureSetting());
      // Runs before ValidatePassthroughConfig so that the views path, which is derived from
      // Location and then cached, sees the stored location.
      this.ResolveLocation();
      ValidatePassthroughConfig();
      this.LoadRuntimeSettings();
      // Runs after runtime settings, and it only fills names not already present, so explicit
      // values win over the defaults from sys_connect.rsd.
      this.LoadDynamicProperties();
      if (tokenStoreFactory != null) {
        string context = GetConnectionProperty("TokenStoreContext");
        if (StringUtil.QL(context)) {
          context = GetExternalTokenContext();
        }
        tokenStore = tokenStoreFactory.R(context);
      }
      else {
        tokenStore = CreateDefaultTokenStore();
      }
      CacheProvider.k();
      functionResolver.LoadOptions();
      this.dialect = CreateDialect();
      // Permissions are read before ConfigureLogger, and LoadPermissions may refuse a log file
      // target.
      this.LoadPermissions();
      LoadValueModes();
      ConfigureLogger();
      this.ConfigureFileUtil();
      this.EnsureDataAccess();
      // TransportConnectOnOpen defaults to true. When it is false, no Connect call happens during
      // open.
      if (GetBoolConnectionProperty("TransportConnectOnOpen", true)) {
        this.ConnectTransport();
      }
      // Runs while isOpen is still false, so the GetCatalogs and GetSchemas calls inside it see
      // pre-open defaults.
      ResolveDefaultCatalogAndSchema();
      this.ApplyCustomFunctionSetting();
      this.LoadProfile();
      isOpen = true;
    }

    /// <summary>
    /// The key is StringUtil.Tf of the name with all whitespace removed. A null value stores
    /// nothing and keeps any earlier value, but still invalidates Options. Keys starting with "_"
    /// leave Options untouched.
    /// </summary>
    public void StoreConnectionProperty(string name, object value) {
      string key = StringUtil.Tf(name);
      key = whitespacePattern.Replace(key, string.Empty);
      if (value != null) {
        string catalogProperty = AzureDevOpsSettings.sharedOptions.GetConfigAsString(EvdeFen.Sql.DbOptions.CatalogProperty);
        string schemaProperty = AzureDevOpsSettings.sharedOptions.GetConfigAsString(EvdeFen.Sql.DbOptions.SchemaProperty);
        // A key equal to the CatalogProperty option also stores the value under "catalog", and
        // likewise for the SchemaProperty option and "schema". Storing under the key itself still
        // happens below.
        if (!StringUtil.QL(catalogProperty) && StringUtil.yr(key, catalogProperty)) {
          connectionProperties.c("catalog", value);
        }
        else if (!StringUtil.QL(schemaProperty) && StringUtil.yr(key, schemaProperty)) {
          connectionProperties.c("schema", value);
        }
        // These checks use the raw name and ordinal string.Equals, so "User" takes the general
        // branch while "user" and "uid" are mirrored under "user". An empty string for these four
        // names is ignored and does not overwrite anything.
        if (name.Equals("uid") || name.Equals("user")) {
          if (!"".Equals(value)) {
            connectionProperties.c("user", value);
            connectionProperties.c(name, value);
          }
        }
        else if (name.Equals("pwd") || name.Equals("password")) {
          if (!"".Equals(value)) {
            connectionProperties.c("password", value);
            connectionProperties.c(name, value);
          }
        }
        else {
          connectionProperties.c(key, value);
        }
      }
      if (!key.StartsWith("_")) {
        Options.Invalidate();
      }
    }

    /// <summary>
    /// Compares the name through StringUtil.yr against each entry from
    /// ConnectionSettings2.GetSecretProperties; the password and token checks below follow the same
    /// pattern with their own lists.
    /// </summary>
    public virtual bool IsSecretProperty(string name) {
      foreach (string property in ConnectionSettings2.GetSecretProperties()) {
        if (StringUtil.yr(name, property)) {
          return true;
        }
      }
      return false;
    }

    public virtual bool IsPasswordProperty(string name) {
      foreach (string property in ConnectionSettings2.GetPasswordProperties()) {
        if (StringUtil.yr(name, property)) {
          return true;
        }
      }
      return false;
    }

    public virtual bool IsTokenProperty(string name) {
      foreach (string property in ConnectionSettings2.GetTokenProperties()) {
        if (StringUtil.yr(name, property)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// HideProperties always counts as hidden, whatever it contains. The list is parsed once per
    /// open, and membership is checked with StringUtil.yM.
    /// </summary>
    public virtual bool IsHiddenProperty(string name) {
      if (StringUtil.yr("HideProperties", name)) {
        return true;
      }
      if (hiddenProperties == null) {
        string hidden = GetConnectionProperty("HideProperties");
        if (StringUtil.QL(hidden)) {
          hiddenProperties = new string[0];
        }
        else {
          hiddenProperties = StringUtil.ye(hidden, ",");
        }
      }
      return StringUtil.yM(hiddenProperties, name) > -1;
    }

    public virtual bool IsEmptyProperty(string name) {
      foreach (string property in ConnectionSettings2.GetEmptyProperties()) {
        if (StringUtil.yr(name, property)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A fixed set of logging and cache names, plus any name in the CacheKeyProperties option, is
    /// recognized; ConnectionStringBuilder uses this test for bit 512.
    /// </summary>
    public virtual bool IsLoggingOrCacheProperty(string name) {
      if (StringUtil.yr("Logfile", name) || StringUtil.yr("LogPrefix", name) || StringUtil.yr("Verbosity", name) || StringUtil.yr("schemacacheduration", name) || StringUtil.yr("HideProperties", name) || StringUtil.yr("CustomizedLog", name) || StringUtil.yr("Other", name)) {
        return true;
      }
      string[] keyProperties = this.GetStringArrayOption(EvdeFen.Sql.DbOptions.CacheKeyProperties);
      for (int index = 0; keyProperties != null && index < keyProperties.Length; index++) {
        if (StringUtil.yr(name, keyProperties[index])) {
          return true;
        }
      }
      return false;
    }

    public virtual bool IsLicenseProperty(string name) {
      return StringUtil.yr("rtk", name) || StringUtil.yr("oemkey", name);
    }

    /// <summary>
    /// Null and empty names are never internal; only a leading underscore counts.
    /// </summary>
    public bool IsInternalProperty(string name) {
      return name != null && name.Length >= 1 && name[0] == '_';
    }

    /// <summary>
    /// Returns 0 for any name in the extension's table types and 1 for everything else, so an
    /// unknown type is handled in the view branch of QueryTableInfosFiltered.
    /// </summary>
    public int GetTableTypeKind(string tableType) {
      EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
      foreach (string type in types.GetTableTypes()) {
        if (StringUtil.yr(type, tableType)) {
          return 0;
        }
      }
      return 1;
    }

    /// <summary>
    /// For single-catalog providers with no catalog set, the first catalog from GetCatalogs is
    /// stored. With no DefaultCatalog and ReturnCatalog true, that is GetCatalogName() resolved
    /// before open, the "EvdeFen" fallback. The schema follows the same rule, and both names are
    /// then resolved with resolved=true and cached.
    /// </summary>
    private void ResolveDefaultCatalogAndSchema() {
      if (GetConnectionProperty("catalog") == null && !GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs, false)) {
        EvdeFen.Sql.CatalogInfo[] catalogs = GetCatalogs();
        if (catalogs != null && catalogs.Length > 0) {
          StoreConnectionProperty("catalog", (object)catalogs[0].GetCatalogName());
        }
      }
      if (GetConnectionProperty("schema") == null && !GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas, false)) {
        EvdeFen.Sql.SchemaInfo[] schemas = GetSchemas(GetCatalogName());
        if (schemas != null && schemas.Length > 0) {
          StoreConnectionProperty("schema", (object)schemas[0].GetSchemaName());
        }
      }
      catalogName = this.ResolveCatalogName(true);
      schemaName = ResolveSchemaName(true);
    }

    private void ConfigureLogger() {
      try {
        logger = null;
        string logFile = this.GetLogFile();
        string logModules = this.GetLogModules();
        int verbosity = this.GetLogVerbosity();
        if (StringUtil.QL(logFile) && logEventSink != null) {
          logFile = "SINKEVENT://" + this.GetInstanceTag();
        }
        object customLog = ReadConnectionProperty("CustomizedLog");
        if (customLog != null && !(customLog is string)) {
          logFile = "CUSTOM://";
        }
        if (logFile != null && logFile.Length > 0) {
          // With a sink, the target is written back as "logfile", and "verbosity" gets the
          // Verbosity property through StringUtil.P with 3 as its second argument.
          if (logEventSink != null) {
            StoreConnectionProperty("logfile", (object)logFile);
            int level = StringUtil.P(GetConnectionProperty("Verbosity"), 3);
            StoreConnectionProperty("verbosity", (object)StringUtil.Tz(level));
          }
          kX builder = kX.S(logFile, verbosity, GetMaxLogFileSize(), this.GetMaxLogFileCount());
          builder.k("AzureDevOps");
          if (logEventSink != null) {
            builder.c(logEventSink);
          }
          if (customLog != null && !(customLog is string)) {
            builder.u(new CustomLogTarget(customLog));
          }
          builder.P(logModules);
          string prefix = GetConnectionProperty("LogPrefix");
          if (!StringUtil.QL(prefix)) {
            builder.M(prefix);
          }
          string target = builder.j();
          logger = new nV(target, verbosity);
        }
        // Logfile is stored again only when it differs from the current property; the whole block
        // is skipped when logFile is null.
        if (logFile != null && !logFile.Equals(GetConnectionProperty("Logfile"))) {
          StoreConnectionProperty("Logfile", (object)logFile);
        }
      }
      catch (Exception) {
      }
    }

    /// <summary>
    /// Stores a Pr built from OAuthEncryptKey and EncryptTempFiles under "fileutil" in the file
    /// store.
    /// </summary>
    private void ConfigureFileUtil() {
      bool encrypt = GetBoolConnectionProperty("EncryptTempFiles", false);
      string key = GetConnectionProperty("OAuthEncryptKey");
      this.GetFileStore().Put("fileutil", new Pr(key, encrypt));
    }

    /// <summary>
    /// Used to place relative log file paths: the Location when it passes the StringUtil.QL check,
    /// otherwise the process's current directory.
    /// </summary>
    private string GetWorkingDirectory() {
      string location = this.GetLocation();
      if (StringUtil.QL(location)) {
        return Directory.GetCurrentDirectory();
      }
      return location;
    }

    /// <summary>
    /// A missing ClientCulture becomes "Current" before ConnectionSettings3.yW maps it.
    /// </summary>
    private CultureInfo GetClientCulture() {
      string culture = GetConnectionProperty("ClientCulture");
      if (StringUtil.QL(culture)) {
        culture = "Current";
      }
      return ConnectionSettings3.yW(culture);
    }

    private CultureInfo GetFallbackCultureSetting() {
      string culture = GetConnectionProperty("culture");
      if (StringUtil.QL(culture)) {
        culture = this.GetStringOption(EvdeFen.Sql.DbOptions.CultureName);
      }
      return ConnectionSettings3.yO(culture);
    }

    private string GetMaxLogFileSize() {
      return GetConnectionProperty("maxlogfilesize");
    }

    private int GetMaxLogFileCount() {
      return GetIntConnectionProperty("maxlogfilecount", -1);
    }

    /// <summary>
    /// The file named by "runtimesettings" must exist, or opening fails. Its text is trimmed at
    /// both ends, and line breaks become ";" so each line is one pair: "a=1\r\nb=2" becomes
    /// "a=1;b=2". A lone "\r" is not converted.
    /// </summary>
    private void LoadRuntimeSettings() {
      string path = (string)connectionProperties.P("runtimesettings");
      if (path != null && path.Length > 0) {
        FileAccessor file = new FileAccessor(path);
        if (!file.I()) {
          throw MessageFormatter.I("ConnectionException", "Loading runtime settings failed. The file specified does not exist. File: {0}.", new object[] { path });
        }
        string content = LocalFiles.Read(ColumnLister.dT(this), path, 2);
        int start = 0;
        while (start < content.Length && char.IsWhiteSpace(content[start])) {
          start++;
        }
        int end = content.Length - 1;
        while (end > start && char.IsWhiteSpace(content[end])) {
          end--;
        }
        content = StringHelper.u(content, start, end + 1).Replace("\r\n", "\n").Replace("\n", ";");
        ObjectDictionary values = ColumnLister.X(content);
        Enumerator2 keys = values.X();
        while (keys.Ur()) {
          string key = (string)keys.UY();
          StoreConnectionProperty(key, (object)(string)values.T((object)key));
        }
      }
    }

    /// <summary>
    /// Runs only when the HasDynamicProperty option is set. Each name is lower-cased and passed
    /// through StringUtil.on with the pattern \s+ and an empty replacement. Names already present
    /// are skipped, and new ones get their info:default value, or "" when there is none. Options is
    /// invalidated once at the end.
    /// </summary>
    private void LoadDynamicProperties() {
      if (GetBoolOption(EvdeFen.Sql.DbOptions.HasDynamicProperty, false)) {
        ItemList<DataRow2> rows = this.QueryDynamicProperties();
        ItemEnumerator<DataRow2> iterator = rows.GetIterator();
        try {
          while (iterator.MoveNext()) {
            DataRow2 row = iterator.get_Current();
            string name = row.Dz("info:name");
            if (name != null) {
              name = StringUtil.on(name.ToLower(), "\\s+", "");
              if (!connectionProperties.ContainsKey((object)name)) {
                string defaultValue = row.Dz("info:default");
                connectionProperties.c(name, defaultValue == null ? "" : defaultValue);
              }
            }
          }
        }
        finally {
          if (iterator != null) {
            ((IDisposable)iterator).Dispose();
          }
        }
        Options.Invalidate();
      }
    }

    /// <summary>
    /// A DataAccessException while reading sys_connect.rsd gives an empty list. Rows whose
    /// info:type matches "SUMMARY" are left out.
    /// </summary>
    internal ItemList<DataRow2> QueryDynamicProperties() {
      ItemList<DataRow2> rows;
      try {
        ColumnMetadataReader reader = new ColumnMetadataReader(this, null);
        rows = reader.T("sys_connect.rsd", true);
      }
      catch (DataAccessException) {
        rows = null;
      }
      ItemList<DataRow2> properties = new ItemList<DataRow2>();
      if (rows != null) {
        ItemEnumerator<DataRow2> iterator = rows.GetIterator();
        try {
          while (iterator.MoveNext()) {
            DataRow2 row = iterator.get_Current();
            string type = row.Dz("info:type");
            if (!StringUtil.yr("SUMMARY", type)) {
              properties.Add(row);
            }
          }
        }
        finally {
          if (iterator != null) {
            ((IDisposable)iterator).Dispose();
          }
        }
      }
      return properties;
    }

    /// <summary>
    /// Unlike GetDataAccess, a failure to create or connect the access is not swallowed: it is
    /// logged at level 0 and rethrown, with non-DataAccessException errors wrapped under an empty
    /// code. Success is logged at level 4 with the elapsed Clock.T difference.
    /// </summary>
    private void ConnectTransport() {
      SqlTextBuilder message = new SqlTextBuilder();
      message.Uj("Executed connect: ");
      long start = Clock.T();
      try {
        if (dataAccess == null) {
          dataAccess = this.CreateDataAccess();
        }
        dataAccess.Connect();
      }
      catch (Exception ex) {
        message.Uj(" Error: " + StringUtil.LD(ex));
        LogMessage(message.ToString(), 0, "INFO", "Connec");
        LogException(ex, 0);
        if (ex is DataAccessException) {
          throw;
        }
        throw new DataAccessException("", ErrorFormatter.y(ex), ex);
      }
      long end = Clock.T();
      message.Uj(string.Concat((object)"Success: (", (object)(end - start), (object)" ms)"));
      LogMessage(message.ToString(), 4, "INFO", "Connec");
    }

    /// <summary>
    /// Errors are logged and then swallowed so that closing continues into ResetConnectionState;
    /// success is logged at level 4 with the elapsed time.
    /// </summary>
    private void DisconnectTransport() {
      SqlTextBuilder message = new SqlTextBuilder();
      message.Uj("Executed sys_disconnect: ");
      long start = Clock.T();
      try {
        EvdeFen.Sql.IDataAccess access = GetDataAccess();
        access.Disconnect();
      }
      catch (Exception ex) {
        message.Uj(" Error: " + StringUtil.LD(ex));
        LogMessage(message.ToString(), 0, "INFO", "Connec");
        LogException(ex, 0);
        return;
      }
      long end = Clock.T();
      message.Uj(string.Concat((object)"Success: (", (object)(end - start), (object)" ms)"));
      LogMessage(message.ToString(), 4, "INFO", "Connec");
    }

    private void ApplyCustomFunctionSetting() {
      // Calls SetFallbackEnabled with allowcustomfunctions, which defaults to false.
      functionResolver.SetFallbackEnabled(GetBoolConnectionProperty("allowcustomfunctions", false));
    }

    /// <summary>
    /// Same lazy creation as GetDataAccess. A failure only logs, so opening continues and
    /// ConnectTransport tries again.
    /// </summary>
    private void EnsureDataAccess() {
      if (dataAccess == null) {
        try {
          dataAccess = this.CreateDataAccess();
        }
        catch (Exception ex) {
          LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
        }
      }
    }

    /// <summary>
    /// Tried in order: the PropertyBag output type, then the Dialect option as an instance or the
    /// string "MySQL", then the parser's registered dialect. A failing constructor is logged and
    /// skipped; other option strings are ignored.
    /// </summary>
    private EvdeFen.Sql.Dialect CreateDialect() {
      EvdeFen.Sql.Dialect result = null;
      try {
        Type dialectType = this.GetConnectionProperties().GetOutputType();
        if (dialectType != null) {
          result = (EvdeFen.Sql.Dialect)Activator.CreateInstance(dialectType);
        }
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      if (result == null) {
        object option = GetRawOption(EvdeFen.Sql.DbOptions.Dialect);
        if (option is EvdeFen.Sql.Dialect) {
          result = (EvdeFen.Sql.Dialect)option;
        }
        else if (option is string) {
          if (StringUtil.yr("MySQL", (string)option)) {
            result = new EvdeFen.Sql.MySQLDialect();
          }
        }
      }
      if (result == null) {
        result = EvdeFen.Sql.SqlParser.GetRegisteredDialect();
      }
      return result;
    }

    /// <summary>
    /// Each extension is loaded in its own try, so one failure leaves only that slot null. The set
    /// starts empty, so the first lookup reads the shared options; once ProviderOptions is
    /// assigned, every later GetRawOption in this method is answered by that extension.
    /// </summary>
    private void LoadExtensions() {
      extensions = new DevOpsConnection.ExtensionSet();
      Type extensionType;
      try {
        // A non-Type option value makes the cast throw, and the error is logged like any other
        // failure here.
        extensionType = (Type)GetRawOption(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass);
        EvdeFen.Sql.IProviderOptionsExtension providerOptions = extensionType == null ? null : (EvdeFen.Sql.IProviderOptionsExtension)Activator.CreateInstance(extensionType);
        if (providerOptions != null) {
          AttachConnection(providerOptions);
          providerOptions.Initialize();
        }
        extensions.ProviderOptions = providerOptions;
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      try {
        extensionType = (Type)GetRawOption(EvdeFen.Sql.DbOptions.DataTypeExtensionClass);
        EvdeFen.Sql.IDataTypeExtension dataTypes = extensionType == null ? null : (EvdeFen.Sql.IDataTypeExtension)Activator.CreateInstance(extensionType);
        if (dataTypes != null) {
          AttachConnection(dataTypes);
        }
        extensions.DataTypeExtension = dataTypes;
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      try {
        extensionType = (Type)GetRawOption(EvdeFen.Sql.DbOptions.FunctionResolverExtension);
        EvdeFen.Sql.IFunctionResolver resolver = extensionType == null ? null : (EvdeFen.Sql.IFunctionResolver)Activator.CreateInstance(extensionType);
        // AttachConnection ignores null, so a missing resolver type just stores null.
        AttachConnection(resolver);
        extensions.FunctionResolverExtension = resolver;
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      try {
        // The bulk-columns and capabilities options are tested with "is Type" first, so any other
        // value leaves the slot untouched and raises no error.
        object option = GetRawOption(EvdeFen.Sql.DbOptions.ExternalBulkInfoColumns);
        if (option is Type) {
          extensionType = (Type)option;
          BulkInfoColumnsExtension bulkColumns = extensionType == null ? null : (BulkInfoColumnsExtension)Activator.CreateInstance(extensionType);
          AttachConnection(bulkColumns);
          extensions.BulkInfoColumns = bulkColumns;
        }
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      try {
        object option = GetRawOption(EvdeFen.Sql.DbOptions.CustomizedCapabilities);
        if (option is Type) {
          extensionType = (Type)option;
          WO capabilities = extensionType == null ? null : (WO)Activator.CreateInstance(extensionType);
          AttachConnection(capabilities);
          extensions.CustomCapabilities = capabilities;
        }
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
      try {
        extensionType = (Type)GetRawOption(EvdeFen.Sql.DbOptions.CustomizedTableTypeExtension);
        EvdeFen.Sql.ITableTypeExtension tableTypes = extensionType == null ? null : (EvdeFen.Sql.ITableTypeExtension)Activator.CreateInstance(extensionType);
        if (tableTypes != null) {
          AttachConnection(tableTypes);
        }
        extensions.TableTypeExtension = tableTypes;
      }
      catch (Exception ex) {
        LogMessage(StringUtil.LD(ex), 1, "INFO", "Connec");
      }
    }

    /// <summary>
    /// Each mode changes only when its property exists; otherwise the field initializer value
    /// stays.
    /// </summary>
    private void LoadValueModes() {
      if (connectionProperties.ContainsKey((object)"emptyvaluemode")) {
        emptyValueMode = ValueMode.ForEmptyValues((string)connectionProperties.P("emptyvaluemode"));
      }
      if (connectionProperties.ContainsKey((object)"nullvaluemode")) {
        nullValueMode = ValueMode.ForNullValues((string)connectionProperties.P("nullvaluemode"));
      }
    }

    /// <summary>
    /// Runs only when no profile exists. A "profile" property that passes the ".APIP" StringUtil.oo
    /// check builds a ZJ; otherwise a Location that passes the same check does.
    /// </summary>
    private void LoadProfile() {
      if (profile == null) {
        string profileName = GetConnectionProperty("profile");
        if (StringUtil.oo(profileName, ".APIP", true)) {
          profile = new ZJ(profileName);
        }
        else {
          string location = this.GetLocation();
          if (StringUtil.oo(location, ".APIP", true)) {
            profile = new ZJ(location);
          }
        }
      }
    }

    /// <summary>
    /// Starts from ProviderFeature.H and applies each comma-separated ProviderPermissions name in
    /// order. A leading "-" clears that name's ColumnLister.QB bits and any other name sets them:
    /// with mask 7, "-x" where x maps to 4 leaves 3. Names that map to 0 change nothing.
    /// </summary>
    private void LoadPermissions() {
      string permissions = GetConnectionProperty("ProviderPermissions");
      uint mask = ProviderFeature.H;
      if (!StringUtil.QL(permissions)) {
        ConnectionStringReader reader = new ConnectionStringReader(permissions);
        reader.T(',');
        reader.d(true);
        ConnectionStringPair pair;
        while ((pair = reader.d()) != null) {
          string name = StringUtil.Tf(pair.s);
          bool grant = true;
          if (name.IndexOf('-') == 0) {
            grant = false;
            name = StringHelper.w(name, 1);
          }
          uint flag = ColumnLister.QB(name, 0u);
          if (grant) {
            mask |= flag;
          }
          else {
            mask &= ~flag;
          }
        }
      }
      capabilityMask = mask;
      string logFile = this.GetLogFile();
      // Opening fails when the ProviderFeature.q bit is missing, a log file is set, and kX.E
      // returns 1 for it.
      if ((capabilityMask & ProviderFeature.q) == 0u && !StringUtil.QL(logFile)) {
        int target = kX.E(logFile);
        if (target == 1) {
          throw MessageFormatter.I("EvdeFenConnection", "The provider does not allow the \"{0}\" operation.", new object[] { "Write to logfile" });
        }
      }
    }

    /// <summary>
    /// The resolved flag is true once the connection has opened. Before that, a missing catalog
    /// falls back to DefaultCatalog. If that is not set either, providers with a single catalog use
    /// "EvdeFen". Empty always becomes "", and UpperCaseIdentifiers upper-cases the result.
    /// </summary>
    private string ResolveCatalogName(bool resolved) {
      string catalog;
      // When the CatalogProperty option names another property, the catalog is read from that
      // property instead of "catalog".
      string catalogProperty = this.GetStringOption(EvdeFen.Sql.DbOptions.CatalogProperty);
      if (StringUtil.QL(catalogProperty)) {
        catalog = GetConnectionProperty("catalog");
      }
      else {
        catalog = GetConnectionProperty(catalogProperty);
      }
      // After open (resolved=true), a missing catalog skips both fallbacks and becomes "".
      if (!resolved && catalog == null) {
        string defaultCatalog = this.GetStringOption(EvdeFen.Sql.DbOptions.DefaultCatalog);
        if (!StringUtil.QL(defaultCatalog)) {
          catalog = defaultCatalog;
        }
        else if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs, false)) {
          catalog = "EvdeFen";
        }
      }
      if (StringUtil.QL(catalog)) {
        catalog = "";
      }
      if (this.IsUpperCaseIdentifiers() && catalog != null) {
        catalog = catalog.ToUpper();
      }
      return catalog;
    }

    /// <summary>
    /// The profile schema from GetProfileSchema wins. Otherwise the property named by the shared
    /// SchemaProperty setting, or "schema", is used. Before open a null becomes "AzureDevOps";
    /// after open null stays null, and unlike the catalog an empty value is not changed to "".
    /// </summary>
    private string ResolveSchemaName(bool resolved) {
      string schema = this.GetProfileSchema();
      if (!(schema != null && schema.Length > 0)) {
        string schemaProperty = AzureDevOpsSettings.sharedOptions.GetConfigAsString(EvdeFen.Sql.DbOptions.SchemaProperty);
        if (StringUtil.QL(schemaProperty)) {
          schema = GetConnectionProperty("schema");
        }
        else {
          schema = GetConnectionProperty(schemaProperty);
        }
      }
      if (!resolved && schema == null) {
        schema = "AzureDevOps";
      }
      if (this.IsUpperCaseIdentifiers() && schema != null) {
        schema = schema.ToUpper();
      }
      return schema;
    }

    /// <summary>
    /// Takes each group's columns in map order. A name and alias pair that the merged group already
    /// reports through b raises "The column name [..] already exists."
    /// </summary>
    private ColumnGroup MergeColumnGroups(CacheDictionary<string, ColumnGroup> groups) {
      ColumnGroup merged = new ColumnGroup();
      Enumerator2 keys = groups.E();
      while (keys.Ur()) {
        string key = keys.UY().ToString();
        ColumnGroup group = groups.P(key);
        for (int index = 0; index < group.y(); index++) {
          EvdeFen.Sql.ColumnInfo column = group.h(index);
          if (merged.b(column.GetColumnName(), column.GetColumnAlias())) {
            throw new ErrorFormatter(MessageFormatter.F("The column name [{0}] already exists.", new object[] { column.GetColumnName() }));
          }
          merged.h(column);
        }
      }
      return merged;
    }

    /// <summary>
    /// Builds the output columns of one SELECT from the collected view map. An unqualified wildcard
    /// takes the main table's group, or the merge of all groups when that table is unknown.
    /// Constants get a type from their formula. Other columns are looked up in their table's group,
    /// and a column not found is left out without error.
    /// </summary>
    private ColumnGroup BuildStatementColumns(EvdeFen.Sql.SqlStatement statement, CacheDictionary<string, ColumnGroup> views) {
      ColumnGroup columns = new ColumnGroup();
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selected = statement.GetColumns();
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = selected.GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn column = enumerator.Current;
          if (column is EvdeFen.Sql.SqlWildcardColumn) {
            EvdeFen.Sql.SqlTable table = column.GetTable();
            if (table == null) {
              string key = statement.GetTable().GetValidName().ToLower();
              if (views.ContainsKey((object)key)) {
                columns = views.P(key);
              }
              else {
                columns = this.MergeColumnGroups(views);
              }
            }
            else if (views.ContainsKey((object)table.GetValidName().ToLower())) {
              columns = views.P(table.GetValidName().ToLower());
            }
          }
          else if (column is EvdeFen.Sql.SqlConstantColumn) {
            // The type of a constant comes from its built formula, evaluated against a fresh
            // ContextSettings; the column gets ordinal 0, the select alias and no table names.
            EvdeFen.Sql.IFormula formula = GetFormulaBuilder().Build(column);
            ContextSettings context = new ContextSettings(this, null, null);
            EvdeFen.Sql.ResultDataType resultType = formula.GetResultDataType(context);
            EvdeFen.Sql.ColumnInfo info = new EvdeFen.Sql.ColumnInfo(0, (string)null, (string)null, (string)null, column.GetAlias(), resultType.DataType, 0, resultType.ColumnSize, resultType.Precision, resultType.Scale, false, false, false, false, false, false, false, (string)null, (string)null, (IList<string>)null);
            columns.h(info);
          }
          else {
            EvdeFen.Sql.SqlTable table = column.GetTable();
            if (table == null) {
              string key = statement.GetTable() == null ? null : statement.GetTable().GetValidName().ToLower();
              if (key != null && views.ContainsKey((object)key)) {
                ColumnGroup group = views.P(key);
                if (group.b(column.GetColumnName(), column.GetAlias())) {
                  columns.h(group.w(column.GetColumnName(), column.GetAlias()));
                }
              }
            }
            else {
              // Qualified columns use the statement's resolved table name as the key and its
              // resolved column name for the lookup, so aliases in the query reach the real
              // table's group.
              string key = statement.GetResolvedTableName(table.GetValidName()).ToLower();
              if (views.ContainsKey((object)key)) {
                ColumnGroup group = views.P(key);
                if (group.b(statement.GetResolvedColumn(table.GetName(), column.GetColumnName()).GetColumnName(), column.GetAlias())) {
                  columns.h(group.w(statement.GetResolvedColumn(table.GetName(), column.GetColumnName()).GetColumnName(), column.GetAlias()));
                }
              }
            }
          }
        }
      }
      finally {
        if (enumerator != null) {
          ((IDisposable)enumerator).Dispose();
        }
      }
      return columns;
    }

    /// <summary>
    /// Walks the statement and fills the map: union sides first, then WITH queries, each registered
    /// under its lower-cased name before the main tables. Because CollectTableColumns skips keys
    /// already present, a table reference with a WITH name uses the WITH columns. A statement
    /// counts as joined when it has more than one FROM table or any join.
    /// </summary>
    private void CollectStatementViews(EvdeFen.Sql.SqlStatement statement, CacheDictionary<string, ColumnGroup> views) {
      if (statement is EvdeFen.Sql.SqlSelectUnionStatement) {
        EvdeFen.Sql.SqlSelectUnionStatement union = (EvdeFen.Sql.SqlSelectUnionStatement)statement;
        this.CollectStatementViews((EvdeFen.Sql.SqlStatement)union.GetLeft(), views);
        this.CollectStatementViews((EvdeFen.Sql.SqlStatement)union.GetRight(), views);
      }
      if (statement.GetWithClause() != null) {
        EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlTable> withTables = statement.GetWithClause().GetEnumerator();
        try {
          while (withTables.MoveNext()) {
            EvdeFen.Sql.SqlTable table = withTables.Current;
            if (table.GetQuery() != null) {
              this.CollectStatementViews((EvdeFen.Sql.SqlStatement)table.GetQuery(), views);
              views.c(table.GetValidName().ToLower(), BuildStatementColumns((EvdeFen.Sql.SqlStatement)table.GetQuery(), views));
            }
          }
        }
        finally {
          if (withTables != null) {
            ((IDisposable)withTables).Dispose();
          }
        }
      }
      bool joined = false;
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlJoin> joins = null;
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> tables = null;
      if (statement is EvdeFen.Sql.SqlQueryStatement) {
        joins = ((EvdeFen.Sql.SqlQueryStatement)statement).GetJoins();
        if (statement is EvdeFen.Sql.SqlSelectStatement) {
          tables = ((EvdeFen.Sql.SqlSelectStatement)statement).GetTables();
        }
      }
      if (!((tables == null || tables.Size() <= 1) && (joins == null || !(joins.Size() > 0)))) {
        joined = true;
      }
      if (joins != null) {
        EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlJoin> joinEnumerator = joins.GetEnumerator();
        try {
          while (joinEnumerator.MoveNext()) {
            EvdeFen.Sql.SqlJoin join = joinEnumerator.Current;
            if (join.GetTable() != null) {
              CollectTableColumns(join.GetTable(), views, joined);
            }
          }
        }
        finally {
          if (joinEnumerator != null) {
            ((IDisposable)joinEnumerator).Dispose();
          }
        }
      }
      if (tables != null) {
        EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlTable> tableEnumerator = tables.GetEnumerator();
        try {
          while (tableEnumerator.MoveNext()) {
            CollectTableColumns(tableEnumerator.Current, views, joined);
          }
        }
        finally {
          if (tableEnumerator != null) {
            ((IDisposable)tableEnumerator).Dispose();
          }
        }
      }
      if (statement.GetTable() != null) {
        CollectTableColumns(statement.GetTable(), views, joined);
      }
      // The MERGE source table is always collected with joined=false, so its columns keep their
      // original attributes.
      if (statement is EvdeFen.Sql.SqlMergeStatement && ((EvdeFen.Sql.SqlMergeStatement)statement).GetSourceTable() != null) {
        CollectTableColumns(((EvdeFen.Sql.SqlMergeStatement)statement).GetSourceTable(), views, false);
      }
    }

    /// <summary>
    /// A subquery table is collected first and registered under its name, so the lookup below finds
    /// that key and skips it. Nested joins and join partners are followed recursively. A plain
    /// named table, with no table-valued function, gets its column metadata once, passed through
    /// the group's P with the PseudoColumns property; when joined, NormalizeJoinedColumns rewrites
    /// it.
    /// </summary>
    private void CollectTableColumns(EvdeFen.Sql.SqlTable table, CacheDictionary<string, ColumnGroup> views, bool joined) {
      if (table.GetQuery() != null) {
        this.CollectStatementViews((EvdeFen.Sql.SqlStatement)table.GetQuery(), views);
        views.c(table.GetValidName().ToLower(), BuildStatementColumns((EvdeFen.Sql.SqlStatement)table.GetQuery(), views));
      }
      if (table.GetNestedJoin() != null) {
        EvdeFen.Sql.SqlTable nested = table.GetNestedJoin();
        if (nested != null) {
          CollectTableColumns(nested, views, joined);
        }
      }
      else {
        if (table.GetJoin() != null) {
          EvdeFen.Sql.SqlTable joinedTable = table.GetJoin().GetTable();
          if (joinedTable != null) {
            CollectTableColumns(joinedTable, views, joined);
          }
        }
        if (table.GetTableValueFunction() == null && !StringUtil.QL(table.GetName())) {
          string key = table.GetValidName().ToLower();
          if (!views.ContainsKey((object)key)) {
            string pseudoColumns = GetConnectionProperty("PseudoColumns");
            IndexCollection options = new IndexCollection();
            // k=true allows per-table expansion, b=false adds the 1001 filter, R=true keeps hidden
            // columns, and l adds the API call columns when ShowAPICallColumn is on.
            options.k = true;
            options.b = false;
            options.R = true;
            if (GetBoolConnectionProperty("ShowAPICallColumn", false)) {
              options.l = true;
            }
            ColumnGroup columns = new ColumnGroup(QueryColumnInfos(table.GetCatalog(), table.GetSchema(), table.GetName(), options)).P(table.GetName(), false, pseudoColumns);
            if (joined) {
              columns = NormalizeJoinedColumns(columns);
            }
            views.c(key, columns);
          }
        }
      }
    }

    /// <summary>
    /// Only targets that implement ISupportConnection get this connection; null and other objects
    /// pass without error.
    /// </summary>
    private void AttachConnection(object target) {
      if (target is EvdeFen.Sql.ISupportConnection) {
        ((EvdeFen.Sql.ISupportConnection)target).SetConnection(this);
      }
    }

    internal EvdeFen.Sql.TableInfo[] QueryTableInfos(string catalog, string schema, string table, ExpansionOptions options) {
      EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
      return QueryTableInfosFiltered(catalog, schema, table, types.GetTableTypes(), options);
    }

    /// <summary>
    /// Without SupportMetaQueryFilter, the arguments go straight to the chain. Otherwise the
    /// requested types split into full types, fetched with only Kind 1 values and with every
    /// non-zero pattern handed to tables.T, and filtered types, fetched per schema or once with
    /// client-side patterns. For example, types {TABLE} with QueryFullMetadata {"Views"} send TABLE
    /// to filteredTypes and VIEW to fullTypes.
    /// </summary>
    internal EvdeFen.Sql.TableInfo[] QueryTableInfosFiltered(string catalog, string schema, string table, string[] tableTypes, ExpansionOptions options) {
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      TableInfoCollection tables = new TableInfoCollection();
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.e);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.e);
      MetadataFilter tablePattern = MetadataFilter.FromArgument(table, "TableName", options.e);
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        tables.u(access.GetTables(catalog, schema, table, tableTypes));
      }
      else {
        string[] fullMetadata = (string[])GetDbOption(EvdeFen.Sql.DbOptions.QueryFullMetadata);
        bool fullTables = IndexOfIgnoreCase(fullMetadata, "Tables") > -1;
        bool fullViews = IndexOfIgnoreCase(fullMetadata, "Views") > -1;
        ItemList<string> fullTypes = new ItemList<string>();
        ItemList<string> filteredTypes = new ItemList<string>();
        if (tableTypes == null) {
          EvdeFen.Sql.ITableTypeExtension typeExtension = GetTableTypeExtension();
          if (fullTables) {
            StringUtil.GD(fullTypes, typeExtension.GetTableTypes());
          }
          else {
            StringUtil.GD(filteredTypes, typeExtension.GetTableTypes());
          }
          if (fullViews) {
            StringUtil.GD(fullTypes, typeExtension.GetViewTypes());
          }
          else {
            StringUtil.GD(filteredTypes, typeExtension.GetViewTypes());
          }
        }
        else {
          foreach (string type in tableTypes) {
            int kind = this.GetTableTypeKind(type);
            if (kind == 0) {
              if (fullTables) {
                fullTypes.Add(type);
              }
              else {
                filteredTypes.Add(type);
              }
            }
            else if (kind == 1) {
              if (fullViews) {
                fullTypes.Add(type);
              }
              else {
                filteredTypes.Add(type);
              }
            }
          }
        }
        // Only Kind 1 patterns send their value to the source; any other kind passes null there.
        string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
        string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
        string tableValue = tablePattern.Kind == 1 ? tablePattern.Value : null;
        if (fullTypes.GetCount() > 0) {
          tables.u(access.GetTables(catalogValue, schemaValue, tableValue, fullTypes.ToArray()));
          if (catalogPattern.Kind != 0) {
            filters.Add(catalogPattern);
          }
          if (schemaPattern.Kind != 0) {
            filters.Add(schemaPattern);
          }
          if (tablePattern.Kind != 0) {
            filters.Add(tablePattern);
          }
          if (filters.GetCount() > 0) {
            tables.T(filters);
          }
        }
        if (filteredTypes.GetCount() > 0) {
          // Cleared so that patterns already used for the full-type rows are not added twice;
          // tables.T still receives every row collected so far.
          filters.Clear();
          CacheSettings cacheSettings = MetadataCacheContext.CreateCacheSettings(this);
          // The table value stays only when the metadata cache applies, meaning not a real
          // database or ForceMetadataCache, and cache flag c or G is set. Otherwise it is dropped
          // to null.
          if (!((!this.PropertyBag.IsRealDb() || GetBoolConnectionProperty("ForceMetadataCache", false)) && (cacheSettings.c || cacheSettings.G))) {
            tableValue = null;
          }
          bool exactFilter = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.SupportsMetadataTableExactFilter, false);
          bool pseudoTables = AzureDevOpsSettings.sharedOptions.GetConfigAsObject(EvdeFen.Sql.DbOptions.PseudoTableProvider) != null;
          // An exact-filter provider, or a pseudo-table provider, always sends a Kind 1 table
          // value to the source.
          if (exactFilter || pseudoTables) {
            tableValue = tablePattern.Kind == 1 ? tablePattern.Value : null;
          }
          string[] types = filteredTypes.ToArray();
          // With R, or with G and BrowsableSchemas set, the source is asked once per schema from
          // ExpandSchemas; otherwise once with the Kind 1 values.
          if ((options.G && !StringUtil.QL(Options.BrowsableSchemas)) || options.R) {
            foreach (EvdeFen.Sql.SchemaInfo schemaInfo in this.ExpandSchemas(catalog, schema)) {
              tables.u(access.GetTables(schemaInfo.GetCatalogName(), schemaInfo.GetSchemaName(), tableValue, types));
            }
          }
          else {
            tables.u(access.GetTables(catalogValue, schemaValue, tableValue, types));
          }
          // Only patterns of kind 2, 3, 4 or 6 are added for catalog and schema here.
          if (IsClientSideFilter(catalogPattern)) {
            filters.Add(catalogPattern);
          }
          if (IsClientSideFilter(schemaPattern)) {
            filters.Add(schemaPattern);
          }
          // The table pattern is always added, unless the provider filters exactly and a table
          // value was actually sent.
          if (!(exactFilter && tableValue != null)) {
            filters.Add(tablePattern);
          }
          if (filters.GetCount() > 0) {
            tables.T(filters);
          }
        }
      }
      // When a is false, a 1001 filter on TableName is applied to the whole result.
      if (!options.a) {
        filters.Clear();
        filters.Add(new MetadataFilter(1001, null, null, "TableName"));
        tables.T(filters);
      }
      if (options.n) {
        tables.F();
      }
      return tables.GetAllTables();
    }

    internal EvdeFen.Sql.TableInfo[] QueryViewInfos(string catalog, string schema, string table, ExpansionOptions options) {
      EvdeFen.Sql.ITableTypeExtension types = GetTableTypeExtension();
      return QueryTableInfosFiltered(catalog, schema, table, types.GetViewTypes(), options);
    }

    /// <summary>
    /// yyX serves names accepted by TypeNameMapper.y; the metadata chain serves everything else.
    /// The branches mirror the table logic. Without an exact table, with k set and
    /// ExpandCatalogSchemas on, columns are read per table and view; a failure there becomes a
    /// MetadataQueryException("Columns"). A named table that ends with no columns throws.
    /// </summary>
    internal EvdeFen.Sql.ColumnInfo[] QueryColumnInfos(string catalog, string schema, string table, IndexCollection options) {
      EvdeFen.Sql.IDataAccess access;
      if (TypeNameMapper.y(catalog, schema, table)) {
        access = new yyX(this);
      }
      else {
        access = this.GetMetadataAccess();
      }
      ColumnGroup columns = new ColumnGroup();
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.o);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.o);
      MetadataFilter tablePattern = MetadataFilter.FromArgument(table, "TableName", options.o);
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        columns.u(access.GetColumns(catalog, schema, table));
      }
      else if (access is yyX) {
        columns.u(access.GetColumns(catalogPattern.Value, schemaPattern.Value, tablePattern.Value));
      }
      else if (IndexOfIgnoreCase((string[])GetDbOption(EvdeFen.Sql.DbOptions.QueryFullMetadata), "Columns") > -1) {
        columns.u(access.GetColumns(catalogPattern.Value, schemaPattern.Value, tablePattern.Value));
        if (catalogPattern.Kind != 0) {
          filters.Add(catalogPattern);
        }
        if (schemaPattern.Kind != 0) {
          filters.Add(schemaPattern);
        }
        if (tablePattern.Kind != 0) {
          filters.Add(tablePattern);
        }
      }
      else {
        string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
        string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
        string tableValue = tablePattern.Kind == 1 ? tablePattern.Value : null;
        if (tableValue == null && options.k && GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true)) {
          ExpansionOptions expansion = new ExpansionOptions();
          expansion.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
          expansion.a = options.b;
          expansion.n = false;
          expansion.e = true;
          EvdeFen.Sql.TableInfo[] tableInfos = QueryTableInfos(catalog, schema, table, expansion);
          EvdeFen.Sql.TableInfo[] viewInfos = this.QueryViewInfos(catalog, schema, table, expansion);
          int tableCount = tableInfos == null ? 0 : tableInfos.Length;
          int viewCount = viewInfos == null ? 0 : viewInfos.Length;
          for (int index = 0; index < tableCount + viewCount; index++) {
            // Tables and views are walked as one list: with 2 tables and 1 view, index 2 reads
            // viewInfos[0].
            EvdeFen.Sql.TableInfo info = index < tableCount ? tableInfos[index] : viewInfos[index - tableCount];
            try {
              columns.u(access.GetColumns(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName()));
            }
            catch (Exception ex) {
              throw new MetadataQueryException("Columns", StringUtil.LD(ex), ex);
            }
          }
        }
        else {
          columns.u(access.GetColumns(catalogValue, schemaValue, tableValue));
          if (IsClientSideFilter(catalogPattern)) {
            filters.Add(catalogPattern);
          }
          if (IsClientSideFilter(schemaPattern)) {
            filters.Add(schemaPattern);
          }
          if (IsClientSideFilter(tablePattern)) {
            filters.Add(tablePattern);
          }
        }
      }
      // b false adds the 1001 filter and R false adds the 1002 filter; both are passed to
      // columns.T together with any pattern filters.
      if (!options.b) {
        filters.Add(new MetadataFilter(1001, null, null, "TableName"));
      }
      if (!options.R) {
        filters.Add(new MetadataFilter(1002, null, null, "TableName"));
      }
      columns.T(filters);
      // Extra API call columns follow the last column and take its catalog, schema, table and
      // alias. Ordinals start at the last column's ordinal and are post-incremented, so with 7 the
      // extras get 7, 8 and so on.
      if (!(access is yyX) && options.l && columns.y() > 0) {
        ColumnGroup extraColumns = this.GetApiCallColumns();
        if (extraColumns != null) {
          EvdeFen.Sql.ColumnInfo last = columns.h(columns.y() - 1);
          int ordinal = last.GetOrdinal();
          for (int index = 0; index < extraColumns.y(); index++) {
            EvdeFen.Sql.ColumnInfo extra = extraColumns.h(index);
            if (StringUtil.QL(extra.GetTableName()) || (!StringUtil.QL(table) && StringUtil.yr(table, extra.GetColumnName()))) {
              columns.h(EvdeFen.Sql.ColumnInfo.CreateFrom(extra, ordinal++, last.GetCatalogName(), last.GetSchemaName(), last.GetTableName(), last.GetTableAlias(), extra.GetColumnName(), extra.GetColumnAlias(), extra.GetDataType(), extra.GetBinaryDataType(), extra.GetColumnSize(), extra.GetPrecision(), extra.GetScale(), extra.GetIsDbGenerated(), extra.GetIsOwnedByDB(), extra.GetIsHidden(), extra.GetIsNullable(), extra.GetIsReadonly(), extra.GetIsKey(), extra.GetIsAutoIncrement(), extra.GetDescription(), extra.GetReference()));
            }
          }
        }
      }
      if (table != null && columns.y() <= 0) {
        throw MessageFormatter.I("ConnectionException", "Unable to retrieve columns for table [{0}].", new object[] { table == null ? "<NULL>" : table });
      }
      return columns.T();
    }

    /// <summary>
    /// Source keys win. When the source returns null, key columns from QueryColumnInfos are turned
    /// into keys. Names accepted by TypeNameMapper.y get an empty array at once.
    /// </summary>
    internal EvdeFen.Sql.PrimaryKeyInfo[] QueryPrimaryKeyInfos(string catalog, string schema, string table, PrimaryKeyQueryOptions options) {
      if (TypeNameMapper.y(catalog, schema, table)) {
        return new EvdeFen.Sql.PrimaryKeyInfo[0];
      }
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      PrimaryKeyMap keys = new PrimaryKeyMap();
      ColumnGroup columns = new ColumnGroup();
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.h);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.h);
      MetadataFilter tablePattern = MetadataFilter.FromArgument(table, "TableName", options.h);
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        keys.u(access.GetPrimaryKeys(catalog, schema, table));
      }
      else {
        string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
        string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
        string tableValue = tablePattern.Kind == 1 ? tablePattern.Value : null;
        if (options.d && GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true)) {
          ExpansionOptions expansion = new ExpansionOptions();
          expansion.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
          expansion.a = options.T;
          expansion.n = false;
          expansion.e = true;
          EvdeFen.Sql.TableInfo[] tableInfos = QueryTableInfos(catalog, schema, table, expansion);
          EvdeFen.Sql.TableInfo[] viewInfos = this.QueryViewInfos(catalog, schema, table, expansion);
          int tableCount = tableInfos == null ? 0 : tableInfos.Length;
          int viewCount = viewInfos == null ? 0 : viewInfos.Length;
          for (int index = 0; index < tableCount + viewCount; index++) {
            EvdeFen.Sql.TableInfo info = index < tableCount ? tableInfos[index] : viewInfos[index - tableCount];
            try {
              EvdeFen.Sql.PrimaryKeyInfo[] found = access.GetPrimaryKeys(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
              if (found != null) {
                keys.u(found);
              }
              else {
                IndexCollection columnOptions = new IndexCollection();
                columnOptions.k = options.d;
                columnOptions.o = options.h;
                columnOptions.b = options.T;
                columnOptions.R = options.l;
                columns.u(QueryColumnInfos(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), columnOptions));
              }
            }
            catch (Exception ex) {
              throw new MetadataQueryException("PrimaryKeys", StringUtil.LD(ex), ex);
            }
          }
        }
        else {
          EvdeFen.Sql.PrimaryKeyInfo[] found = access.GetPrimaryKeys(catalogValue, schemaValue, tableValue);
          if (found != null) {
            keys.u(found);
          }
          else {
            IndexCollection columnOptions = new IndexCollection();
            columnOptions.k = options.d;
            columnOptions.o = options.h;
            columnOptions.b = options.T;
            columnOptions.R = options.l;
            columns.u(QueryColumnInfos(catalogValue, schemaValue, tableValue, columnOptions));
          }
          if (IsClientSideFilter(catalogPattern)) {
            filters.Add(catalogPattern);
          }
          if (IsClientSideFilter(schemaPattern)) {
            filters.Add(schemaPattern);
          }
          if (IsClientSideFilter(tablePattern)) {
            filters.Add(tablePattern);
          }
        }
      }
      // When the source gave any keys, they go through the collected filters and are returned, and
      // the column path below is not used.
      if (keys != null && ((ColumnInfoMap<EvdeFen.Sql.PrimaryKeyInfo>)keys).y() > 0) {
        keys.T(filters);
        return keys.y();
      }
      string defaultCatalog = GetCatalogName();
      string defaultSchema = GetSchemaName();
      SqlTextBuilder keyName = new SqlTextBuilder();
      short sequence = 1;
      // Each key column becomes one key. Its name is the PrimaryKeyName extra info, or
      // catalog_schema_table_PRIMARYKEY from the defaults: C, S, T with key columns Id and Ver
      // give two "C_S_T_PRIMARYKEY" entries with sequence 1 and 2. The sequence keeps counting
      // across tables.
      for (int index = 0; index < columns.y(); index++) {
        EvdeFen.Sql.ColumnInfo column = columns.R(index);
        if (column.GetIsKey()) {
          string keyCatalog = column.GetCatalogName();
          if (keyCatalog == null) {
            keyCatalog = defaultCatalog;
          }
          string keySchema = column.GetSchemaName();
          if (keySchema == null) {
            keySchema = defaultSchema;
          }
          string primaryKeyName = column.GetExtraInfo("PrimaryKeyName");
          keyName.a(0);
          if (StringUtil.QL(primaryKeyName)) {
            if (keyCatalog != null) {
              keyName.Uj(keyCatalog).Uj("_");
            }
            if (keySchema != null) {
              keyName.Uj(keySchema).Uj("_");
            }
            keyName.Uj(column.GetTableName()).Uj("_PRIMARYKEY");
          }
          else {
            keyName.Uj(primaryKeyName);
          }
          keys.h(new EvdeFen.Sql.PrimaryKeyInfo(sequence, keyName.ToString(), keyCatalog, keySchema, column.GetTableName(), column.GetColumnName(), null));
          sequence++;
        }
      }
      keys.T(filters);
      return keys.y();
    }

    /// <summary>
    /// The source answer wins when it is not null. For kind 2, references from every table in the
    /// catalog and schema are gathered and kept when they point at this table's key columns. Any
    /// other kind reads the references on this table's own columns.
    /// </summary>
    internal EvdeFen.Sql.ForeignKeyInfo[] QueryForeignKeyInfos(string catalog, string schema, string table, int kind) {
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      EvdeFen.Sql.ForeignKeyInfo[] keys = access.GetForeignKeys(catalog, schema, table, kind);
      if (keys != null) {
        return keys;
      }
      if (2 == kind) {
        EvdeFen.Sql.ColumnInfo[] keyColumns = this.GetKeyColumns(catalog, schema, table);
        EvdeFen.Sql.TableInfo[] allTables = GetTables(catalog, schema, null);
        ForeignKeyMap references = new ForeignKeyMap();
        foreach (EvdeFen.Sql.TableInfo info in allTables) {
          references.u(BuildForeignKeysFromReferences(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName()));
        }
        EvdeFen.Sql.ForeignKeyInfo[] candidates = references.R();
        ForeignKeyMap matches = new ForeignKeyMap();
        foreach (EvdeFen.Sql.ColumnInfo column in keyColumns) {
          foreach (EvdeFen.Sql.ForeignKeyInfo candidate in candidates) {
            if (StringUtil.yr(column.GetColumnName(), candidate.GetPkColumnName()) && StringUtil.yr(column.GetTableName(), candidate.GetPkTableName())) {
              matches.h(candidate);
            }
          }
        }
        return matches.R();
      }
      return BuildForeignKeysFromReferences(catalog, schema, table);
    }

    /// <summary>
    /// Same structure as the table query. In the filtered branch procedureValue stays null, so the
    /// procedure name is never sent to the source and the procedure pattern is always applied
    /// afterwards. With m false, a 1001 filter on ProcedureName is added.
    /// </summary>
    internal EvdeFen.Sql.SpInfo[] QueryProcedureInfos(string catalog, string schema, string procedure, ProcedureQueryOptions options) {
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.V);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.V);
      MetadataFilter procedurePattern = MetadataFilter.FromArgument(procedure, "ProcedureName", options.V);
      ProcedureDescriptor procedures = new ProcedureDescriptor();
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        procedures.u(access.GetProcedures(catalog, schema, procedure));
      }
      else if (IndexOfIgnoreCase((string[])GetDbOption(EvdeFen.Sql.DbOptions.QueryFullMetadata), "Procedures") > -1) {
        procedures.u(access.GetProcedures(null, null, null));
        if (catalogPattern.Kind != 0) {
          filters.Add(catalogPattern);
        }
        if (schemaPattern.Kind != 0) {
          filters.Add(schemaPattern);
        }
        if (procedurePattern.Kind != 0) {
          filters.Add(procedurePattern);
        }
      }
      else {
        string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
        string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
        string procedureValue = null;
        if (options.s) {
          foreach (EvdeFen.Sql.SchemaInfo schemaInfo in this.ExpandSchemas(catalog, schema)) {
            procedures.u(access.GetProcedures(schemaInfo.GetCatalogName(), schemaInfo.GetSchemaName(), procedureValue));
          }
        }
        else {
          procedures.u(access.GetProcedures(catalogValue, schemaValue, procedureValue));
        }
        if (IsClientSideFilter(catalogPattern)) {
          filters.Add(catalogPattern);
        }
        if (IsClientSideFilter(schemaPattern)) {
          filters.Add(schemaPattern);
        }
        filters.Add(procedurePattern);
      }
      if (!options.m) {
        filters.Add(new MetadataFilter(1001, null, null, "ProcedureName"));
      }
      procedures.T(filters);
      if (options.t) {
        procedures.F();
      }
      return procedures.L();
    }

    /// <summary>
    /// Mirrors the procedure query. When no exact procedure name is given and F with
    /// ExpandCatalogSchemas is on, parameters are read per procedure found by QueryProcedureInfos;
    /// hidden procedures are included according to Y.
    /// </summary>
    internal EvdeFen.Sql.SpParameterInfo[] QueryProcedureParamInfos(string catalog, string schema, string procedure, ProcedureParameterQueryOptions options) {
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.H);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.H);
      MetadataFilter procedurePattern = MetadataFilter.FromArgument(procedure, "ProcedureName", options.H);
      ParameterInfoList parameters = new ParameterInfoList();
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        parameters.u(access.GetProcedureParameters(catalog, schema, procedure));
      }
      else if (IndexOfIgnoreCase((string[])GetDbOption(EvdeFen.Sql.DbOptions.QueryFullMetadata), "SPParameters") > -1) {
        parameters.u(access.GetProcedureParameters(null, null, null));
        if (catalogPattern.Kind != 0) {
          filters.Add(catalogPattern);
        }
        if (schemaPattern.Kind != 0) {
          filters.Add(schemaPattern);
        }
        if (procedurePattern.Kind != 0) {
          filters.Add(procedurePattern);
        }
      }
      else {
        string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
        string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
        string procedureValue = procedurePattern.Kind == 1 ? procedurePattern.Value : null;
        if (procedureValue == null && options.F && GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true)) {
          ProcedureQueryOptions procedureOptions = new ProcedureQueryOptions();
          procedureOptions.s = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
          procedureOptions.m = options.Y;
          procedureOptions.t = false;
          EvdeFen.Sql.SpInfo[] procedureInfos = this.QueryProcedureInfos(catalogValue, schemaValue, procedureValue, procedureOptions);
          if (procedureInfos != null) {
            foreach (EvdeFen.Sql.SpInfo info in procedureInfos) {
              parameters.u(access.GetProcedureParameters(info.GetCatalogName(), info.GetSchemaName(), info.GetProcedureName()));
            }
          }
        }
        else {
          parameters.u(access.GetProcedureParameters(catalogValue, schemaValue, procedureValue));
        }
        if (IsClientSideFilter(catalogPattern)) {
          filters.Add(catalogPattern);
        }
        if (IsClientSideFilter(schemaPattern)) {
          filters.Add(schemaPattern);
        }
        if (IsClientSideFilter(procedurePattern)) {
          filters.Add(procedurePattern);
        }
      }
      if (!options.I) {
        MetadataFilter returnFilter = new MetadataFilter(6, "6", null, "Direction");
        if (IsClientSideFilter(returnFilter)) {
          filters.Add(returnFilter);
        }
      }
      // These two Direction filters on "5" and "3" are added on every path, whatever the options.
      filters.Add(new MetadataFilter(6, "5", null, "Direction"));
      filters.Add(new MetadataFilter(6, "3", null, "Direction"));
      parameters.T(filters);
      return parameters.ToArray();
    }

    internal EvdeFen.Sql.IndexInfo[] QueryIndexInfos(string catalog, string schema, string table, IndexQueryOptions options) {
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", options.e);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", options.e);
      MetadataFilter tablePattern = MetadataFilter.FromArgument(table, "TableName", options.e);
      string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
      string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
      string tableValue = tablePattern.Kind == 1 ? tablePattern.Value : null;
      eA indexes = new eA();
      ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
      EvdeFen.Sql.IDataAccess access = this.GetMetadataAccess();
      EvdeFen.Sql.IndexInfo[] found;
      if (!GetBoolOption(EvdeFen.Sql.DbOptions.SupportMetaQueryFilter, false)) {
        found = access.GetIndexes(catalog, schema, table);
        if (found == null) {
          found = ColumnLister.w(this, catalog, schema, table);
        }
        indexes.u(found);
      }
      else {
        if (tableValue == null && options.I) {
          ExpansionOptions expansion = new ExpansionOptions();
          expansion.R = GetBoolOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
          expansion.a = options.X;
          expansion.n = false;
          expansion.e = true;
          EvdeFen.Sql.TableInfo[] tableInfos = QueryTableInfos(catalog, schema, table, expansion);
          EvdeFen.Sql.TableInfo[] viewInfos = this.QueryViewInfos(catalog, schema, table, expansion);
          int tableCount = tableInfos == null ? 0 : tableInfos.Length;
          int viewCount = viewInfos == null ? 0 : viewInfos.Length;
          for (int index = 0; index < tableCount + viewCount; index++) {
            EvdeFen.Sql.TableInfo info = index < tableCount ? tableInfos[index] : viewInfos[index - tableCount];
            found = access.GetIndexes(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
            if (found == null) {
              found = ColumnLister.w(this, info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
            }
            indexes.u(found);
          }
        }
        else {
          found = access.GetIndexes(catalogValue, schemaValue, tableValue);
          if (found == null) {
            found = ColumnLister.w(this, catalogValue, schemaValue, tableValue);
          }
          indexes.u(found);
        }
        if (IsClientSideFilter(catalogPattern)) {
          filters.Add(catalogPattern);
        }
        if (IsClientSideFilter(schemaPattern)) {
          filters.Add(schemaPattern);
        }
        if (IsClientSideFilter(tablePattern)) {
          filters.Add(tablePattern);
        }
      }
      indexes.T(filters);
      if (options.M) {
        indexes.F();
      }
      return indexes.G();
    }

    /// <summary>
    /// Turns a catalog and schema argument into a list of SchemaInfo to query. Missing values come
    /// from the catalog or schema properties on multi-value providers, or from GetCatalogName and
    /// GetSchemaName otherwise. On a single-catalog, single-schema provider with no arguments, the
    /// result is the one pair of connection names, plus user-defined view schemas.
    /// </summary>
    private EvdeFen.Sql.SchemaInfo[] ExpandSchemas(string catalog, string schema) {
      MetadataFilter catalogPattern = MetadataFilter.FromArgument(catalog, "CatalogName", true);
      MetadataFilter schemaPattern = MetadataFilter.FromArgument(schema, "SchemaName", true);
      string catalogValue = catalogPattern.Kind == 1 ? catalogPattern.Value : null;
      string schemaValue = schemaPattern.Kind == 1 ? schemaPattern.Value : null;
      EvdeFen.Sql.CatalogInfo[] catalogs = null;
      SchemaList schemas = new SchemaList();
      bool multipleCatalogs = GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs, false);
      bool multipleSchemas = GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas, false);
      if (catalogValue == null) {
        if (multipleCatalogs) {
          // GetStringOption returns "" when CatalogProperty is not set, so the lookup then uses an
          // empty property name before falling back to "catalog".
          if (!StringUtil.QL(GetConnectionProperty(this.GetStringOption(EvdeFen.Sql.DbOptions.CatalogProperty)))) {
            catalogValue = GetConnectionProperty(this.GetStringOption(EvdeFen.Sql.DbOptions.CatalogProperty));
          }
          else if (!StringUtil.QL(GetConnectionProperty("catalog"))) {
            catalogValue = GetConnectionProperty("catalog");
          }
        }
        else {
          catalogValue = GetCatalogName();
        }
      }
      if (schemaValue == null) {
        if (multipleSchemas) {
          if (!StringUtil.QL(GetConnectionProperty(this.GetStringOption(EvdeFen.Sql.DbOptions.SchemaProperty)))) {
            schemaValue = GetConnectionProperty(this.GetStringOption(EvdeFen.Sql.DbOptions.SchemaProperty));
          }
          else if (!StringUtil.QL(GetConnectionProperty("schema"))) {
            schemaValue = GetConnectionProperty("schema");
          }
        }
        else {
          schemaValue = GetSchemaName();
        }
      }
      try {
        if (multipleCatalogs && multipleSchemas) {
          if (catalogValue != null) {
            catalogs = new EvdeFen.Sql.CatalogInfo[] { new EvdeFen.Sql.CatalogInfo(catalogValue, null) };
          }
          else {
            catalogs = GetCatalogs();
          }
          if (catalogs != null && catalogs.Length > 0) {
            if (schemaValue == null) {
              foreach (EvdeFen.Sql.CatalogInfo catalogInfo in catalogs) {
                EvdeFen.Sql.SchemaInfo[] found = GetSchemas(catalogInfo.GetCatalogName());
                if (found != null) {
                  foreach (EvdeFen.Sql.SchemaInfo info in found) {
                    schemas.h(info);
                  }
                }
              }
            }
            else {
              foreach (EvdeFen.Sql.CatalogInfo catalogInfo in catalogs) {
                schemas.h(new EvdeFen.Sql.SchemaInfo(catalogInfo.GetCatalogName(), schemaValue, null));
              }
            }
          }
        }
        else if (multipleCatalogs && !multipleSchemas) {
          if (catalogValue == null) {
            catalogs = GetCatalogs();
            for (int index = 0; catalogs != null && index < catalogs.Length; index++) {
              schemas.h(new EvdeFen.Sql.SchemaInfo(catalogs[index].GetCatalogName(), schemaValue, null));
            }
          }
          else {
            schemas.h(new EvdeFen.Sql.SchemaInfo(catalogValue, schemaValue, null));
          }
        }
        else if (!multipleCatalogs && multipleSchemas) {
          if (schemaValue == null) {
            EvdeFen.Sql.SchemaInfo[] found = GetSchemas(null);
            if (found != null) {
              foreach (EvdeFen.Sql.SchemaInfo info in found) {
                schemas.h(info);
              }
            }
          }
          else {
            schemas.h(new EvdeFen.Sql.SchemaInfo(catalogValue, schemaValue, null));
          }
        }
        else {
          schemas.h(new EvdeFen.Sql.SchemaInfo(catalogValue, schemaValue, null));
        }
        // Pattern filters are used only when the schemas were listed from the source; an explicit
        // or default schema name needs none.
        if (schemaValue == null) {
          ItemList<MetadataFilter> filters = new ItemList<MetadataFilter>();
          if (catalogPattern.Kind != 0) {
            filters.Add(catalogPattern);
          }
          if (schemaPattern.Kind != 0) {
            filters.Add(schemaPattern);
          }
          if (filters.GetCount() > 0) {
            schemas.T(filters);
          }
        }
        if (!(this.PropertyBag.IsRealDb() || StringUtil.QL(GetUserDefinedViewsPath()))) {
          ViewAwareDataAccess views = new ViewAwareDataAccess(this, null);
          if (ReadConnectionProperty("UserDefinedViewsStore") != null) {
            object store = ReadConnectionProperty("UserDefinedViewsStore");
            views.AddViewStore(new ObjectViewStore(this, store));
          }
          views.AddViewStore(JsonViewStore.GetOrCreate(this, GetUserDefinedViewsPath()));
          if (views.HasSources()) {
            foreach (EvdeFen.Sql.SchemaInfo info in views.DefaultSchemas()) {
              if (schemas.X(info.GetCatalogName(), info.GetSchemaName()) == -1) {
                schemas.h(info);
              }
            }
          }
        }
      }
      catch (Exception ex) {
        throw new DataAccessException("ConnectionException", ErrorFormatter.y(ex), ex);
      }
      return schemas.O();
    }

    /// <summary>
    /// Built once per open. The order is: base access, then LoggingDataAccess, then optional cache
    /// layers, a pseudo-table layer and a view layer, each wrapping the one before. With
    /// cachemetadata off, caching flags on and a views path set, the chain is
    /// ViewAware(MetadataCacheContext(Logging(base))).
    /// </summary>
    private EvdeFen.Sql.IDataAccess GetMetadataAccess() {
      if (metadataAccess == null) {
        EvdeFen.Sql.IDataAccess access = GetDataAccess();
        access = new DevOpsConnection.LoggingDataAccess(access, this);
        // Real databases skip every layer beyond logging unless ForceMetadataCache is set.
        if (!(this.PropertyBag.IsRealDb() && !GetBoolConnectionProperty("ForceMetadataCache", false))) {
          CacheSettings cacheSettings = MetadataCacheContext.CreateCacheSettings(this);
          if (GetBoolConnectionProperty("cachemetadata", false)) {
            if (GetBoolConnectionProperty("UseNewMetadataCache", true)) {
              if (this.HasMetadataCaching(cacheSettings)) {
                access = new MetadataCacheContext(this, access);
                try {
                  // The new cache connects at once. A failure is logged with its own text under
                  // META/Schema and rethrown as a plain Exception holding the cause.
                  access.Connect();
                }
                catch (Exception ex) {
                  string message = StringUtil.LD(ex);
                  LogMessage(message, 1, "META", "Schema");
                  throw new Exception(message, ex);
                }
              }
            }
            else {
              // The older path adds an OM layer and then, when any cache flag is set, an eL layer
              // around it.
              if (GetBoolConnectionProperty("cachemetadata", false)) {
                access = new OM(this, access);
              }
              if (this.HasMetadataCaching(cacheSettings)) {
                access = new eL(this, access);
              }
            }
          }
          else if (this.HasMetadataCaching(cacheSettings)) {
            access = new MetadataCacheContext(this, access);
            try {
              access.Connect();
            }
            catch (Exception ex) {
              // Without cachemetadata, a failed cache connect is reported with a fixed message and
              // not with the cause's text.
              string message = "Unable to connect to the caching database.";
              LogMessage(message, 1, "META", "Schema");
              throw new Exception(message, ex);
            }
          }
          Zy pseudoTables = CreatePseudoTableProvider();
          if (pseudoTables != null) {
            access = new yrG(this, access, pseudoTables);
          }
          if (!StringUtil.QL(GetUserDefinedViewsPath())) {
            access = new ViewAwareDataAccess(this, access);
            if (ReadConnectionProperty("UserDefinedViewsStore") != null) {
              object store = ReadConnectionProperty("UserDefinedViewsStore");
              ((ViewAwareDataAccess)access).AddViewStore(new ObjectViewStore(this, store));
            }
            ((ViewAwareDataAccess)access).AddViewStore(JsonViewStore.GetOrCreate(this, GetUserDefinedViewsPath()));
          }
        }
        metadataAccess = access;
      }
      return metadataAccess;
    }

    /// <summary>
    /// Reads every column, hidden ones included, and keeps those whose GetIsKey is true.
    /// </summary>
    private EvdeFen.Sql.ColumnInfo[] GetKeyColumns(string catalog, string schema, string table) {
      ColumnGroup all = this.QueryColumnsInternal(catalog, schema, table, true);
      ColumnGroup keys = new ColumnGroup();
      foreach (EvdeFen.Sql.ColumnInfo column in all.T()) {
        if (column.GetIsKey()) {
          keys.h(column);
        }
      }
      return keys.T();
    }

    /// <summary>
    /// One dictionary is shared by all ColumnLister.Wj calls for this table. A table without
    /// references returns TypeNameMapper.m instead of a new array.
    /// </summary>
    private EvdeFen.Sql.ForeignKeyInfo[] BuildForeignKeysFromReferences(string catalog, string schema, string table) {
      ColumnGroup columns = this.QueryColumnsInternal(catalog, schema, table, true);
      ForeignKeyMap keys = null;
      ObjectDictionary cache = new ObjectDictionary();
      for (int index = 0; index < columns.y(); index++) {
        EvdeFen.Sql.ColumnInfo column = columns.h(index);
        if (!StringUtil.QL(column.GetReference())) {
          if (keys == null) {
            keys = new ForeignKeyMap();
          }
          keys.u(ColumnLister.Wj(column, cache));
        }
      }
      if (keys == null) {
        return TypeNameMapper.m;
      }
      return keys.R();
    }

    /// <summary>
    /// Any one of the eight CacheSettings flags is enough to enable a cache layer.
    /// </summary>
    private bool HasMetadataCaching(CacheSettings settings) {
      return settings.O || settings.v || settings.H || settings.F || settings.N || settings.r || settings.c || settings.G;
    }

    /// <summary>
    /// Parses the unmasked full connection string; any parse failure gives a default AliasContext
    /// instead of an error.
    /// </summary>
    public AliasContext GetMetadataOptions() {
      try {
        return AliasContext.h(GetFullConnectionString(), null, null);
      }
      catch (Exception) {
        return new AliasContext();
      }
    }

    /// <summary>
    /// Copies each column with its position as ordinal, binary type 0, nullable true, reference
    /// null, and DbGenerated, OwnedByDB, Hidden, Readonly, Key and AutoIncrement all false. A null
    /// group gives an empty one.
    /// </summary>
    private static ColumnGroup NormalizeJoinedColumns(ColumnGroup columns) {
      ItemList<EvdeFen.Sql.ColumnInfo> normalized = new ItemList<EvdeFen.Sql.ColumnInfo>();
      if (columns != null) {
        for (int index = 0; index < columns.y(); index++) {
          EvdeFen.Sql.ColumnInfo column = columns.R(index);
          EvdeFen.Sql.ColumnInfo copy = EvdeFen.Sql.ColumnInfo.CreateFrom(column, index, column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetTableAlias(), column.GetColumnName(), column.GetColumnAlias(), column.GetDataType(), 0, column.GetColumnSize(), column.GetPrecision(), column.GetScale(), false, false, false, true, false, false, false, column.GetDescription(), (string)null);
          normalized.Add(copy);
        }
      }
      return new ColumnGroup(normalized.ToArray());
    }

    /// <summary>
    /// Keys are lower-cased, and a null value removes any existing entry instead of storing null.
    /// </summary>
    private static void SetCacheOption(ObjectDictionary settings, string name, string value) {
      string key = name.ToLower();
      if (value == null) {
        if (settings.ContainsKey((object)key)) {
          settings.Remove(key);
        }
      }
      else {
        settings.G(key, value);
      }
    }

    /// <summary>
    /// Interlocked.Increment makes ids unique across threads: the first connection in the process
    /// gets "1", the next "2".
    /// </summary>
    internal static string CreateInstanceTag() {
      return string.Concat((object)Interlocked.Increment(ref instanceCounter));
    }

    /// <summary>
    /// Returns the first index where StringUtil.yr matches, and -1 for a null array or no match.
    /// </summary>
    private static int IndexOfIgnoreCase(string[] values, string value) {
      if (values != null) {
        for (int index = 0; index < values.Length; index++) {
          if (StringUtil.yr(values[index], value)) {
            return index;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Patterns of kind 2, 3, 4 or 6 are applied after the source call; kind 1 values are sent to
    /// the source and kind 0 adds nothing.
    /// </summary>
    private static bool IsClientSideFilter(MetadataFilter pattern) {
      return pattern.Kind == 4 || pattern.Kind == 2 || pattern.Kind == 3 || pattern.Kind == 6;
    }

    /// <summary>
    /// A proxy layer that logs each metadata call at level 2 before and at level 1 after, with the
    /// row count and elapsed Clock.T time, and rethrows failures after logging them. Its results
    /// are rewritten to follow ReturnCatalog, ReturnSchema and UpperCaseIdentifiers.
    /// </summary>
    internal sealed class LoggingDataAccess : EvdeFen.Sql.ProxyIDataAccess, EvdeFen.Sql.IRelationalDataAccess {
      private DevOpsConnection owner;

      public LoggingDataAccess(EvdeFen.Sql.IDataAccess next, DevOpsConnection connection) : base(connection, next) {
        this.owner = connection;
      }

      public override EvdeFen.Sql.CatalogInfo[] GetCatalogs() {
        this.owner.LogMessage(MessageFormatter2.F("Executing catalog query", new object[0]), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.CatalogInfo[] catalogs;
        try {
          catalogs = this.GetNext().GetCatalogs();
          if (catalogs != null) {
            this.owner.Options.Load(this.owner);
            DevOpsConnection.ConnectionSettings settings = this.owner.Options;
            // ReturnCatalog=false empties the whole catalog list instead of clearing names.
            if (!settings.ReturnCatalog) {
              catalogs = new EvdeFen.Sql.CatalogInfo[0];
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  catalog query", new object[0]),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (catalogs == null) ? 0 : catalogs.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  catalog query", new object[0]),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return catalogs;
      }

      public override EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
        this.owner.LogMessage(MessageFormatter2.F("Executing schema query: [{0}]", new object[1] {
          (catalog == null) ? "<NULL>" : catalog
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.SchemaInfo[] schemas;
        try {
          schemas = this.GetNext().GetSchemas(catalog);
          if (schemas != null) {
            DevOpsConnection.ConnectionSettings settings = this.owner.LoadSettings();
            // A new array is filled only when a rewrite applies. Unchanged entries keep the same
            // object, and changed ones are rebuilt through SchemaInfo.CreateFrom.
            if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema) {
              EvdeFen.Sql.SchemaInfo[] updated = new EvdeFen.Sql.SchemaInfo[schemas.Length];
              for (int index = 0; index < schemas.Length; index++) {
                EvdeFen.Sql.SchemaInfo info = schemas[index];
                string catalogName = info.GetCatalogName();
                string schemaName = info.GetSchemaName();
                bool changed = false;
                if (!settings.ReturnCatalog && catalogName != null) {
                  catalogName = null;
                  changed = true;
                }
                if (!settings.ReturnSchema && schemaName != null) {
                  schemaName = null;
                  changed = true;
                }
                if (settings.UpperCaseIdentifiers) {
                  catalogName = StringUtil.TB(catalogName);
                  schemaName = StringUtil.TB(schemaName);
                  changed = true;
                }
                if (changed) {
                  updated[index] = EvdeFen.Sql.SchemaInfo.CreateFrom(info, catalogName, schemaName);
                }
                else {
                  updated[index] = info;
                }
              }
              schemas = updated;
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  schema query: [{0}]", new object[1] {
              (catalog == null) ? "<NULL>" : catalog
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (schemas == null) ? 0 : schemas.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  schema query: [{0}]", new object[1] {
              (catalog == null) ? "<NULL>" : catalog
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return schemas;
      }

      public override EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
        this.owner.LogMessage(MessageFormatter2.F("Executing table schema query: [{0}]", new object[1] {
          (table == null) ? "<NULL>" : table
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.TableInfo[] tables;
        try {
          // Table filtering and renaming happen in GetFilteredTables; this method adds only
          // logging and timing.
          tables = this.GetFilteredTables(catalog, schema, table, tableTypes);
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  table schema query: Table: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (tables == null) ? 0 : tables.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  table schema query: Table: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return tables;
      }

      public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
        this.owner.LogMessage(MessageFormatter2.F("Executing column schema query: [{0}]", new object[1] {
          (table == null) ? "<NULL>" : table
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.ColumnInfo[] columns;
        try {
          columns = this.GetNext().GetColumns(catalog, schema, table);
          DevOpsConnection.ConnectionSettings settings = this.owner.LoadSettings();
          // When QueryFullMetadata lists "Columns", ordinals are renumbered per table. The counter
          // restarts when table, schema or catalog differs from the previous row, so ordinals 5, 6
          // for T1 and 3 for T2 become 0, 1, 0.
          bool fullMetadata = (DevOpsConnection.IndexOfIgnoreCase(((string[])(this.owner.GetDbOption(EvdeFen.Sql.DbOptions.QueryFullMetadata))), "Columns") > -1);
          if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema || fullMetadata) {
            int ordinalCounter = 0;
            for (int index = 0; index < columns.Length; index++) {
              EvdeFen.Sql.ColumnInfo column = columns[index];
              string catalogName = column.GetCatalogName();
              string schemaName = column.GetSchemaName();
              string tableName = column.GetTableName();
              string columnName = column.GetColumnName();
              int ordinal = column.GetOrdinal();
              bool changed = false;
              if (!settings.ReturnCatalog && catalogName != null) {
                catalogName = null;
                changed = true;
              }
              if (!settings.ReturnSchema && schemaName != null) {
                schemaName = null;
                changed = true;
              }
              if (settings.UpperCaseIdentifiers) {
                catalogName = StringUtil.TB(catalogName);
                schemaName = StringUtil.TB(schemaName);
                tableName = StringUtil.TB(tableName);
                columnName = StringUtil.TB(columnName);
                changed = true;
              }
              if (fullMetadata) {
                if (index > 0) {
                  EvdeFen.Sql.ColumnInfo previous = columns[index - 1];
                  if (!(StringUtil.yr(tableName, previous.GetTableName()) && StringUtil.yr(schemaName, previous.GetSchemaName()) && StringUtil.yr(catalogName, previous.GetCatalogName()))) {
                    ordinalCounter = 0;
                  }
                }
                if (ordinal != ordinalCounter) {
                  ordinal = ordinalCounter;
                  changed = true;
                }
                ordinalCounter = ordinalCounter + 1;
              }
              if (changed) {
                // Rewritten columns take their table name as table alias and their column name as
                // column alias; the other attributes are copied.
                columns[index] = EvdeFen.Sql.ColumnInfo.CreateFrom(column, ordinal, catalogName, schemaName, tableName, tableName, columnName, columnName, column.GetDataType(), column.GetBinaryDataType(), column.GetColumnSize(), column.GetPrecision(), column.GetScale(), column.GetIsDbGenerated(), column.GetIsOwnedByDB(), column.GetIsHidden(), column.GetIsNullable(), column.GetIsReadonly(), column.GetIsKey(), column.GetIsAutoIncrement(), column.GetDescription(), column.GetReference());
              }
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  column schema query: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (columns == null) ? 0 : columns.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  column schema query: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return columns;
      }

      public override EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
        this.owner.LogMessage(MessageFormatter2.F("Executing procedure schema query: [{0}]", new object[1] {
          (procedure == null) ? "<NULL>" : procedure
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.SpInfo[] procedures;
        try {
          procedures = this.GetNext().GetProcedures(catalog, schema, procedure);
          if (procedures != null) {
            DevOpsConnection.ConnectionSettings settings = this.owner.LoadSettings();
            if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema) {
              int count = procedures.Length;
              for (int index = 0; index < count; index++) {
                EvdeFen.Sql.SpInfo info = procedures[index];
                string catalogName = info.GetCatalogName();
                string schemaName = info.GetSchemaName();
                string procedureName = info.GetProcedureName();
                bool changed = false;
                if (!settings.ReturnCatalog && catalogName != null) {
                  catalogName = null;
                  changed = true;
                }
                if (!settings.ReturnSchema && schemaName != null) {
                  schemaName = null;
                  changed = true;
                }
                if (settings.UpperCaseIdentifiers) {
                  catalogName = StringUtil.TB(catalogName);
                  schemaName = StringUtil.TB(schemaName);
                  procedureName = StringUtil.TB(procedureName);
                  changed = true;
                }
                if (changed) {
                  // Procedures are rewritten in place in the array returned by the next layer.
                  procedures[index] = EvdeFen.Sql.SpInfo.CreateFrom(info, catalogName, schemaName, procedureName, info.GetProcedureType(), info.GetIsHidden(), info.GetDescription());
                }
              }
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  procedure schema query: [{0}]", new object[1] {
              (procedure == null) ? "<NULL>" : procedure
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (procedures == null) ? 0 : procedures.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  procedure schema query: [{0}]", new object[1] {
              (procedure == null) ? "<NULL>" : procedure
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return procedures;
      }

      public override EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
        this.owner.LogMessage(MessageFormatter2.F("Executing procedure parameters schema query: [{0}]", new object[1] {
          (procedure == null) ? "<NULL>" : procedure
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.SpParameterInfo[] parameters;
        try {
          parameters = this.GetNext().GetProcedureParameters(catalog, schema, procedure);
          if (parameters != null) {
            DevOpsConnection.ConnectionSettings settings = this.owner.LoadSettings();
            if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema) {
              for (int index = 0; index < parameters.Length; index++) {
                EvdeFen.Sql.SpParameterInfo info = parameters[index];
                string catalogName = info.GetCatalogName();
                string schemaName = info.GetSchemaName();
                string procedureName = info.GetProcedureName();
                string parameterName = info.GetParameterName();
                bool changed = false;
                if (!settings.ReturnCatalog && catalogName != null) {
                  catalogName = null;
                  changed = true;
                }
                if (!settings.ReturnSchema && schemaName != null) {
                  schemaName = null;
                  changed = true;
                }
                if (settings.UpperCaseIdentifiers) {
                  catalogName = StringUtil.TB(catalogName);
                  schemaName = StringUtil.TB(schemaName);
                  procedureName = StringUtil.TB(procedureName);
                  parameterName = StringUtil.TB(parameterName);
                  changed = true;
                }
                if (changed) {
                  // Parameters are rewritten in place, keeping ordinal, id, type and size details
                  // from the original.
                  parameters[index] = EvdeFen.Sql.SpParameterInfo.CreateFrom(info, info.GetOrdinal(), info.GetId(), catalogName, schemaName, procedureName, parameterName, info.GetParamType(), info.GetDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsNullable(), info.GetIsRequired(), info.GetDataTypeName(), info.GetDescription());
                }
              }
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  procedure parameters schema query: [{0}]", new object[1] {
              (procedure == null) ? "<NULL>" : procedure
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (parameters == null) ? 0 : parameters.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  procedure parameters schema query: [{0}]", new object[1] {
              (procedure == null) ? "<NULL>" : procedure
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return parameters;
      }

      public override EvdeFen.Sql.IndexInfo[] GetIndexes(string catalog, string schema, string table) {
        this.owner.LogMessage(MessageFormatter2.F("Executing indexes schema query: [{0}]", new object[1] {
          (table == null) ? "<NULL>" : table
        }), 2, "META", "Schema");
        long start = Clock.T();
        EvdeFen.Sql.IndexInfo[] indexes;
        try {
          indexes = this.GetNext().GetIndexes(catalog, schema, table);
          if (indexes != null) {
            DevOpsConnection.ConnectionSettings settings = this.owner.LoadSettings();
            if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema) {
              for (int index = 0; index < indexes.Length; index++) {
                EvdeFen.Sql.IndexInfo info = indexes[index];
                string catalogName = info.GetCatalogName();
                string schemaName = info.GetSchemaName();
                string tableName = info.GetTableName();
                string columnName = info.GetColumnName();
                string indexName = info.GetIndexName();
                bool changed = false;
                if (!settings.ReturnCatalog && catalogName != null) {
                  catalogName = null;
                  changed = true;
                }
                if (!settings.ReturnSchema && schemaName != null) {
                  schemaName = null;
                  changed = true;
                }
                if (settings.UpperCaseIdentifiers) {
                  catalogName = StringUtil.TB(catalogName);
                  schemaName = StringUtil.TB(schemaName);
                  tableName = StringUtil.TB(tableName);
                  columnName = StringUtil.TB(columnName);
                  indexName = StringUtil.TB(indexName);
                  changed = true;
                }
                if (changed) {
                  indexes[index] = EvdeFen.Sql.IndexInfo.CreateFrom(info, catalogName, schemaName, tableName, indexName, columnName, info.GetIsUnique(), info.GetIsprimary(), info.GetType(), info.GetSortOrder(), info.GetOrdinal());
                }
              }
            }
          }
          long end = Clock.T();
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  indexes schema query: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Success: {0} results ({1} ms)", new object[2] {
              (indexes == null) ? 0 : indexes.Length,
              end - start
            })
          }), 1, "META", "Schema");
        }
        catch (UnsupportedOperationError warning) {
          this.owner.LogMessageSimple(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  indexes schema query: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Warning: {0}", new object[1] {
              StringUtil.LD(warning)
            })
          }), 2);
          throw;
        }
        catch (Exception e) {
          this.owner.LogMessage(StringUtil.GI("{0}{1}{2}", new string[3] {
            MessageFormatter2.F("Executed  indexes schema query: [{0}]", new object[1] {
              (table == null) ? "<NULL>" : table
            }),
            " ",
            MessageFormatter2.F("Error: {0}", new object[1] {
              StringUtil.LD(e)
            })
          }), 1, "META", "Schema");
          throw;
        }
        return indexes;
      }

      /// <summary>
      /// Forwards to the next layer when it implements IRelationalDataAccess, otherwise returns
      /// null; the users and catalog-change methods follow the same rule, and ChangeCatalog then
      /// does nothing.
      /// </summary>
      public EvdeFen.Sql.IResultSet GetRelationalCatalogs(string catalog) {
        EvdeFen.Sql.IResultSet result;
        if (this._next is EvdeFen.Sql.IRelationalDataAccess) {
          result = ((EvdeFen.Sql.IRelationalDataAccess)this._next).GetRelationalCatalogs(catalog);
        }
        else {
          result = null;
        }
        return result;
      }

      public EvdeFen.Sql.IResultSet GetRelationalUsers(string catalog) {
        EvdeFen.Sql.IResultSet result;
        if (this._next is EvdeFen.Sql.IRelationalDataAccess) {
          result = ((EvdeFen.Sql.IRelationalDataAccess)this._next).GetRelationalUsers(catalog);
        }
        else {
          result = null;
        }
        return result;
      }

      public void ChangeCatalog(string catalog) {
        if (this._next is EvdeFen.Sql.IRelationalDataAccess) {
          ((EvdeFen.Sql.IRelationalDataAccess)this._next).ChangeCatalog(catalog);
        }
      }

      /// <summary>
      /// Passed straight through, with no logging and no renaming.
      /// </summary>
      public override EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int kind) {
        return this.GetNext().GetForeignKeys(catalog, schema, table, kind);
      }

      /// <summary>
      /// Applies the Tables and Views properties. Without a types list both filters apply;
      /// otherwise "TABLE" selects the tables filter and "VIEW" the views filter. With Tables "A,B"
      /// and a source holding A and C, the result is A's source row plus a synthesized TABLE entry
      /// for B, and C is dropped.
      /// </summary>
      private EvdeFen.Sql.TableInfo[] GetFilteredTables(string catalog, string schema, string table, string[] tableTypes) {
        this.owner.Options.Load(this.owner);
        DevOpsConnection.ConnectionSettings settings = this.owner.Options;
        string tablesFilter = null;
        string viewsFilter = null;
        if (tableTypes == null) {
          tablesFilter = settings.TablesFilter;
          viewsFilter = settings.ViewsFilter;
        }
        else {
          if (StringUtil.yk(tableTypes, "TABLE")) {
            tablesFilter = settings.TablesFilter;
          }
          if (StringUtil.yk(tableTypes, "VIEW")) {
            viewsFilter = settings.ViewsFilter;
          }
        }
        TableInfoCollection result = new TableInfoCollection();
        EvdeFen.Sql.IDataAccess next = GetNext();
        if (!(StringUtil.QL(tablesFilter) && StringUtil.QL(viewsFilter))) {
          if (!StringUtil.QL(tablesFilter)) {
            TableInfoCollection sourceTables = new TableInfoCollection(next.GetTables(catalog, schema, table, this.owner.GetTableTypeExtension().GetTableTypes()));
            TableInfoCollection filtered = new TableInfoCollection();
            // A "*" entry adds every source row first. The loop then adds only listed names
            // missing from the source, so listed names that exist are not repeated.
            bool includeAll = this.ParseTableFilter(tablesFilter, filtered, true, catalog, schema);
            if (includeAll) {
              result.X((ColumnInfoMap<EvdeFen.Sql.TableInfo>)sourceTables);
            }
            ItemEnumerator<EvdeFen.Sql.TableInfo> iterator = filtered.X().GetIterator();
            try {
              while (iterator.MoveNext()) {
                EvdeFen.Sql.TableInfo info = iterator.get_Current();
                int position = sourceTables.IndexOfTable(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
                if (position > -1) {
                  if (!includeAll) {
                    result.h(sourceTables.R(position));
                  }
                }
                else {
                  result.h(info);
                }
              }
            } finally {
              if (iterator != null) {
                ((IDisposable)iterator).Dispose();
              }
            }
          }
          if (!StringUtil.QL(viewsFilter)) {
            TableInfoCollection sourceViews = new TableInfoCollection(next.GetTables(catalog, schema, table, this.owner.GetTableTypeExtension().GetViewTypes()));
            TableInfoCollection filtered = new TableInfoCollection();
            bool includeAll = this.ParseTableFilter(viewsFilter, filtered, false, catalog, schema);
            if (includeAll) {
              result.X((ColumnInfoMap<EvdeFen.Sql.TableInfo>)sourceViews);
            }
            ItemEnumerator<EvdeFen.Sql.TableInfo> iterator = filtered.X().GetIterator();
            try {
              while (iterator.MoveNext()) {
                EvdeFen.Sql.TableInfo info = iterator.get_Current();
                int position = sourceViews.IndexOfTable(info.GetCatalogName(), info.GetSchemaName(), info.GetTableName());
                if (position > -1) {
                  if (!includeAll) {
                    result.h(sourceViews.R(position));
                  }
                }
                else {
                  result.h(info);
                }
              }
            } finally {
              if (iterator != null) {
                ((IDisposable)iterator).Dispose();
              }
            }
          }
        }
        else {
          result.u(next.GetTables(catalog, schema, table, tableTypes));
        }
        // ReturnViewsAsTables reports every row whose type is among the view types as "TABLE".
        if (settings.UpperCaseIdentifiers || !settings.ReturnCatalog || !settings.ReturnSchema || settings.ReturnViewsAsTables) {
          int count = result.y();
          for (int index = 0; index < count; index++) {
            EvdeFen.Sql.TableInfo info = result.R(index);
            string catalogName = info.GetCatalogName();
            string schemaName = info.GetSchemaName();
            string tableName = info.GetTableName();
            string tableType = info.GetTableType();
            bool changed = false;
            if (!settings.ReturnCatalog && catalogName != null) {
              catalogName = null;
              changed = true;
            }
            if (!settings.ReturnSchema && schemaName != null) {
              schemaName = null;
              changed = true;
            }
            if (settings.UpperCaseIdentifiers) {
              catalogName = StringUtil.TB(catalogName);
              schemaName = StringUtil.TB(schemaName);
              tableName = StringUtil.TB(tableName);
              changed = true;
            }
            if (settings.ReturnViewsAsTables && StringUtil.yk(this.owner.GetTableTypeExtension().GetViewTypes(), tableType)) {
              tableType = "TABLE";
              changed = true;
            }
            if (changed) {
              EvdeFen.Sql.TableInfo updated = EvdeFen.Sql.TableInfo.CreateFrom(info, catalogName, schemaName, tableName, tableType, info.GetProperties(), info.GetRemark(), info.GetIsHidden());
              result.E(index, updated);
            }
          }
        }
        // A request for exactly ["TABLE"] with ReturnViewsAsTables also pulls in views. The
        // recursive call asks for view types, which do not match this test again.
        if (settings.ReturnViewsAsTables && tableTypes != null && (tableTypes.Length == 1 && StringUtil.yr("TABLE", tableTypes[0]))) {
          result.u(this.GetFilteredTables(catalog, schema, table, this.owner.GetTableTypeExtension().GetViewTypes()));
        }
        return result.GetAllTables();
      }

      /// <summary>
      /// Parses each comma entry, with StringUtil.E, as a possibly qualified table name. An entry
      /// is kept only when its catalog and schema do not contradict the target ones, which are the
      /// request's on multi-value providers and the connection defaults otherwise; missing
      /// qualifiers are then filled from the targets. With multiple schemas, a request schema "S1"
      /// skips "S2.T" and turns "T" into the default catalog, "S1" and "T".
      /// </summary>
      private bool ParseTableFilter(string filter, TableInfoCollection tables, bool isTable, string catalog, string schema) {
        if (StringUtil.QL(filter)) {
          return false;
        }
        bool onlyCatalogOrSchema = this.owner.GetBoolOption(EvdeFen.Sql.DbOptions.SupportsOnlyCatalogOrSchema, false);
        bool multipleCatalogs = this.owner.GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleCatalogs, false);
        bool multipleSchemas = this.owner.GetBoolOption(EvdeFen.Sql.DbOptions.SupportsMultipleSchemas, false);
        string defaultCatalog = this.owner.GetCatalogName();
        string defaultSchema = this.owner.GetSchemaName();
        string targetCatalog = (multipleCatalogs) && (!StringUtil.QL(catalog)) ? catalog : defaultCatalog;
        string targetSchema = (multipleSchemas) && (!StringUtil.QL(schema)) ? schema : defaultSchema;
        bool includeAll = false;
        string[] entries = StringUtil.E(filter, true, ',', true, true);
        foreach (string entry in entries) {
          if ((entry).Equals("*")) {
            includeAll = true;
          }
          else {
            EvdeFen.Sql.SqlTokenizer tokenizer = new EvdeFen.Sql.SqlTokenizer(entry);
            EvdeFen.Sql.SqlTable parsed = ReservedNames.S(tokenizer);
            string tableCatalog = parsed.GetCatalog();
            string tableSchema = parsed.GetSchema();
            // On providers that support only a catalog or only a schema, the single qualifier
            // counts as the catalog for multi-catalog providers and as the schema for multi-schema
            // ones.
            if ((onlyCatalogOrSchema) && (multipleCatalogs)) {
              tableCatalog = tableSchema;
              tableSchema = null;
            }
            else {
              if ((onlyCatalogOrSchema) && (multipleSchemas)) {
                tableCatalog = null;
              }
            }
            if ((multipleCatalogs) && (StringUtil.QL(tableCatalog)) && StringUtil.QL(this.owner.GetCatalogName())) {
              throw MessageFormatter.I("Core", "The catalog needs to be specified in the TABLE or VIEW property.", new object[0]);
            }
            if ((multipleSchemas) && (StringUtil.QL(tableSchema)) && StringUtil.QL(this.owner.GetSchemaName())) {
              throw MessageFormatter.I("Core", "The schema needs to be specified in the TABLE or VIEW property.", new object[0]);
            }
            if (!((tableCatalog != null) && (!StringUtil.QL(targetCatalog)) && (!StringUtil.yr(tableCatalog, targetCatalog)) || (tableSchema != null) && (!StringUtil.QL(targetSchema)) && (!StringUtil.yr(tableSchema, targetSchema)))) {
              tableCatalog = (tableCatalog == null) ? targetCatalog : tableCatalog;
              tableSchema = (tableSchema == null) ? targetSchema : tableSchema;
              string name = this.owner.Options.UpperCaseIdentifiers ? StringUtil.TB(parsed.GetName()) : parsed.GetName();
              tables.h(new EvdeFen.Sql.TableInfo(tableCatalog, tableSchema, name, isTable ? "TABLE" : "VIEW", null, null, false, null));
            }
          }
        }
        return includeAll;
      }
    }

    /// <summary>
    /// Cache of values derived from connection properties. Load fills it once, with a double check
    /// under a Monitor lock; Invalidate only clears the flag, so the next Load reads everything
    /// again. Nullable fields stay null when the property is missing or unparsable.
    /// </summary>
    protected internal sealed class ConnectionSettings {
      public bool A;
      public int? DefaultColumnSize;
      public int? DefaultDecimalPrecision;
      public int? DefaultDecimalScale;
      public int? DefaultTimestampScale;
      public int? BooleanColumnSize;
      public int? DateTimeColumnSize;
      public int? TimeColumnSize;
      public int? DateColumnSize;
      public string LogFile;
      public string LogModules;
      public int? LogVerbosity;
      public int? MaxPrecision;
      public int? MaxKeyColumnSize;
      public bool? IsOffline;
      public bool? QueryPassthroughEnabled;
      public bool? DisableTelemetry;
      public bool ReturnCatalog;
      public bool ReturnSchema;
      public bool ReturnViewsAsTables;
      public string BrowsableSchemas;
      public string TablesFilter;
      public string ViewsFilter;
      public bool UpperCaseIdentifiers;
      public bool ConvertDateTimeToGmt;
      private bool loaded;

      public ConnectionSettings() {
        this.loaded = false;
      }

      public void Load(DevOpsConnection connection) {
        if (!this.loaded) {
          bool lockTaken = false;
          try {
            Monitor.Enter(this, ref lockTaken);

            if (this.loaded) {
              return ;
            }
            this.DefaultColumnSize = this.ReadInt(connection, "defaultcolumnsize");
            this.DefaultDecimalPrecision = this.ReadInt(connection, "defaultdecimalprecision");
            this.DefaultDecimalScale = this.ReadInt(connection, "defaultdecimalscale");
            this.DefaultTimestampScale = this.ReadInt(connection, "defaulttimestampscale");
            this.BooleanColumnSize = this.ReadInt(connection, "booleancolumnsize");
            this.DateTimeColumnSize = this.ReadInt(connection, "datetimecolumnsize");
            this.DateColumnSize = this.ReadInt(connection, "datecolumnsize");
            this.TimeColumnSize = this.ReadInt(connection, "timecolumnsize");
            this.LogFile = this.ReadLogFile(connection);
            this.LogModules = this.ReadLogModules(connection);
            this.LogVerbosity = this.ReadLogVerbosity(connection);
            this.MaxPrecision = this.ReadInt(connection, "maxprecision");
            this.MaxKeyColumnSize = this.ReadInt(connection, "MaxKeyColumnSize");
            this.IsOffline = this.ReadBool(connection, "offline");
            // The passthrough property name comes from the shared QueryPassthroughAlternativeName
            // setting and defaults to "QueryPassthrough".
            this.QueryPassthroughEnabled = this.ReadBool(connection, AzureDevOpsSettings.sharedOptions.GetConfigAsString(EvdeFen.Sql.DbOptions.QueryPassthroughAlternativeName, "QueryPassthrough"));
            this.DisableTelemetry = this.ReadBool(connection, "DisableTelemetry");
            // DisableTelemetry falls back to an environment variable of the same name only when
            // the property gives no usable value.
            if (!(this.DisableTelemetry).HasValue) {
              this.DisableTelemetry = this.ReadEnvironmentBool("DisableTelemetry");
            }
            // ReturnCatalog and ReturnSchema default to true; the remaining flags default to
            // false.
            this.ReturnCatalog = connection.GetBoolConnectionProperty("ReturnCatalog", true);
            this.ReturnSchema = connection.GetBoolConnectionProperty("ReturnSchema", true);
            this.ReturnViewsAsTables = connection.GetBoolConnectionProperty("ReturnViewsAsTables", false);
            this.BrowsableSchemas = connection.GetConnectionProperty("BrowsAbleSchemas");
            this.TablesFilter = connection.GetConnectionProperty("Tables");
            this.ViewsFilter = connection.GetConnectionProperty("Views");
            this.UpperCaseIdentifiers = connection.GetBoolConnectionProperty("UpperCaseIdentifiers", false);
            this.ConvertDateTimeToGmt = connection.GetBoolConnectionProperty("convertdatetimetogmt", false);
            this.loaded = true;
          }
          finally {
            if (lockTaken) {
              Monitor.Exit(this);
            }
          }
        }
      }

      public void Invalidate() {
        this.loaded = false;
      }

      private string ReadLogModules(DevOpsConnection connection) {
        return connection.GetConnectionProperty("Logmodules");
      }

      private string ReadLogFile(DevOpsConnection connection) {
        // The EVDEFEN_LOG_FILE environment variable takes precedence over the Logfile connection
        // property.
        string logFile = ColumnLister.I("EVDEFEN_LOG_FILE", null, null);
        if (StringUtil.QL(logFile)) {
          logFile = connection.GetConnectionProperty("Logfile");
        }
        // A relative path, one that fails StringUtil.TM and has no "://", is combined through
        // StringUtil.X with the working directory, which is the Location or the current directory.
        // If that throws, the path stays as given.
        if (logFile != null && (logFile).Length > 0) {
          if (!StringUtil.TM(logFile) && (logFile).IndexOf("://") < 0) {
            try {
              logFile = StringUtil.X(connection.GetWorkingDirectory(), logFile);
            }
            catch (Exception) {
            }
          }
        }
        return logFile;
      }

      private int? ReadLogVerbosity(DevOpsConnection connection) {
        // The EVDEFEN_LOG_VERBOSITY environment variable takes precedence over the Verbosity
        // property. If the variable cannot be parsed, the property is used instead.
        string verbosity = ColumnLister.I("EVDEFEN_LOG_VERBOSITY", null, null);
        int? level;
        if (StringUtil.QL(verbosity)) {
          level = this.ReadInt(connection, "Verbosity");
        }
        else {
          try {
            level = StringUtil.P(verbosity, 0);
          }
          catch (Exception) {
            level = this.ReadInt(connection, "Verbosity");
          }
        }
        return level;
      }

      /// <summary>
      /// Returns null both for a missing value and for one whose parse throws, so callers cannot
      /// tell the two apart.
      /// </summary>
      private int? ReadInt(DevOpsConnection connection, string name) {
        string value = connection.GetConnectionProperty(name);
        int? result;
        if (!StringUtil.QL(value)) {
          try {
            result = StringUtil.P(value, 0);
          }
          catch (Exception) {
            result = default(int?);
          }
        }
        else {
          result = default(int?);
        }
        return result;
      }

      /// <summary>
      /// Same null-on-missing-or-invalid rule as ReadInt, for booleans.
      /// </summary>
      private bool? ReadBool(DevOpsConnection connection, string name) {
        string value = connection.GetConnectionProperty(name);
        bool? result;
        if (!StringUtil.QL(value)) {
          try {
            result = StringUtil.yc(value, false);
          }
          catch (Exception) {
            result = default(bool?);
          }
        }
        else {
          result = default(bool?);
        }
        return result;
      }

      /// <summary>
      /// Reads the process environment directly through Environment.GetEnvironmentVariable, with
      /// the same null-on-invalid rule.
      /// </summary>
      private bool? ReadEnvironmentBool(string name) {
        string value = Environment.GetEnvironmentVariable(name);
        bool? result;
        if (!StringUtil.QL(value)) {
          try {
            result = StringUtil.yc(value, false);
          }
          catch (Exception) {
            result = default(bool?);
          }
        }
        else {
          result = default(bool?);
        }
        return result;
      }
    }

    /// <summary>
    /// Holds the extension objects loaded at open. A slot stays null when its option is missing or
    /// its load failed.
    /// </summary>
    internal sealed class ExtensionSet {
      public EvdeFen.Sql.IProviderOptionsExtension ProviderOptions;
      public EvdeFen.Sql.IDataTypeExtension DataTypeExtension;
      public EvdeFen.Sql.IFunctionResolver FunctionResolverExtension;
      public BulkInfoColumnsExtension BulkInfoColumns;
      public WO CustomCapabilities;
      public EvdeFen.Sql.ITableTypeExtension TableTypeExtension;

      public ExtensionSet() {
      }
    }

    /// <summary>
    /// Renders a property dictionary as a connection string. The flag bits tested below are: 1 sort
    /// names; 16 and 32 mask secrets and passwords; 256, 512, 1024, 2048 and 4096 skip internal,
    /// logging/cache, license, token and hidden names; 8192 skip non-string values.
    /// </summary>
    internal sealed class ConnectionStringBuilder {
      private DevOpsConnection connection;
      private CacheDictionary<string, object> properties;
      private ItemList<string> extraProperties;
      private int flags;

      /// <summary>
      /// Uses the connection's live dictionary, not a copy, so it reflects properties as they are
      /// at Build2 time.
      /// </summary>
      public ConnectionStringBuilder(DevOpsConnection owner) {
        this.connection = owner;
        this.properties = owner.connectionProperties;
      }

      /// <summary>
      /// Parses the given text instead of using the live properties; ParseProperties keeps whatever
      /// it read before any parse error.
      /// </summary>
      public ConnectionStringBuilder(DevOpsConnection owner, string connectionString) {
        this.connection = owner;
        this.properties = this.ParseProperties(connectionString);
      }

      /// <summary>
      /// Used for nested connection strings, carrying the parent's flags but no list from
      /// ExcludeProperty.
      /// </summary>
      private ConnectionStringBuilder(DevOpsConnection owner, CacheDictionary<string, object> values, int builderFlags) {
        this.connection = owner;
        this.properties = values;
        this.flags = builderFlags;
      }

      public void SetFlags(int value) {
        this.flags = value;
      }

      /// <summary>
      /// Names added here are written by Build2 before the skip-flag tests, so they reach the
      /// output even when a skip flag matches them.
      /// </summary>
      public void ExcludeProperty(string name) {
        if (!(this.extraProperties != null)) {
          this.extraProperties = new ItemList<string>();
        }
        (this.extraProperties).Add(name);
      }

      public string Build2() {
        ConnectionStringWriter writer = new ConnectionStringWriter();
        ChangeList names = new ChangeList();
        Enumerator2 keys = this.properties.E();
        while (keys.Ur()) {
          string key = (string)(keys.UY());
          (names).Add(key);
        }
        // Bit 1 sorts the collected names; without it they follow the dictionary's enumeration
        // order.
        if ((this.flags & 1) > 0) {
          (names).Sort();
        }
        for (int index = 0; index < names.n(); index++) {
          string name = (string)((names).h(index));
          if (this.extraProperties != null) {
            ItemEnumerator<string> iterator = (this.extraProperties).GetIterator();
            try {
              while (iterator.MoveNext()) {
                string extra = iterator.get_Current();
                if (StringUtil.yr(extra, name)) {
                  this.AppendProperty(writer, name);
                }
              }
            } finally {
              if (iterator != null) {
                ((IDisposable)iterator).Dispose();
              }
            }
          }
          if ((this.flags & 256) > 0 && this.connection.IsInternalProperty(name)) {
            continue;
          }
          if ((this.flags & 512) > 0 && this.connection.IsLoggingOrCacheProperty(name)) {
            continue;
          }
          if ((this.flags & 1024) > 0 && this.connection.IsLicenseProperty(name)) {
            continue;
          }
          if ((this.flags & 2048) > 0 && this.connection.IsTokenProperty(name)) {
            continue;
          }
          if ((this.flags & 4096) > 0 && this.connection.IsHiddenProperty(name)) {
            continue;
          }
          this.AppendProperty(writer, name);
        }
        return (writer).h();
      }

      /// <summary>
      /// "connectionobject" is never written. A non-string value is skipped under bit 8192,
      /// otherwise written as its hash code. The "cacheconnection" and "other" values are parsed
      /// and rebuilt with the same flags, so masking reaches properties nested inside them.
      /// </summary>
      private void AppendProperty(ConnectionStringWriter writer, string name) {
        if ((name).Equals("connectionobject")) {
          return;
        }
        string value;
        object raw = (this.properties).P(name);
        if (!(raw is string)) {
          if ((this.flags & 8192) > 0) {
            return;
          }
          value = Convert.ToString(raw.GetHashCode());
        }
        else {
          value = (string)raw;
        }
        // Masking replaces the value with "*****", but the property name itself is still written.
        if ((this.flags & 16) > 0 && this.connection.IsSecretProperty(name)) {
          value = "*****";
        }
        if ((this.flags & 32) > 0 && this.connection.IsPasswordProperty(name)) {
          value = "*****";
        }
        if (StringUtil.yr("cacheconnection", name) || StringUtil.yr("other", name)) {
          value = new DevOpsConnection.ConnectionStringBuilder(this.connection, this.ParseProperties(value), this.flags).Build2();
        }
        (writer).R(name, value);
      }

      /// <summary>
      /// Each pair read by ConnectionStringReader is stored. A parse exception ends the loop, and
      /// the pairs read so far are kept.
      /// </summary>
      private CacheDictionary<string, object> ParseProperties(string connectionString) {
        CacheDictionary<string, object> values = new CacheDictionary<string, object>();
        try {
          ConnectionStringReader reader = new ConnectionStringReader(connectionString);
          ConnectionStringPair pair;
          while ((pair = reader.d()) != null) {
            (values).c((pair).y, (pair).e);
          }
        }
        catch (Exception) {
        }
        return values;
      }
    }
  }
}
#pragma warning restore 109
