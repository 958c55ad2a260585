/*
 * Adapts an ADO.NET DbConnection for provider subclasses. It opens the connection through a
 * provider dialect, reads GetSchema collections into metadata objects, turns parsed SQL into
 * provider text with bound parameters, and runs transactions, batches and temp-table merge steps.
 * OpenConnection fills the shared state that later calls read (dialect, rebuildOptions,
 * queryModifier, typeInfos), so query and metadata methods call EnsureConnected first. Many public
 * members hand the call to delegateAccess when it is set and then touch none of their own fields.
 * The nested BatchOperationManager gathers rows in a DataTable and pushes them through a
 * DbDataAdapter, and OnRowUpdated writes row failures into updateErrors.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using EvdeFen.Sql;
using EvdeFen.Cache;

namespace ProviderMetadata {
  /// <summary>
  /// Subclasses supply the provider name, connection string, dialect and query modifier through the
  /// abstract methods, and can override the virtual metadata, type-mapping and value hooks. The
  /// base metadata builders read GetSchema rows by column names such as TABLE_CATALOG, table_name
  /// and column_name. The class implements IBatchOperationMgr itself, but those members pass
  /// through GetBatchManager to a BatchOperationManager that is built on first use.
  /// </summary>
  internal abstract class RealDbDataAccess : IQueryCache, IConnectionSource, IDataAccess, IBatchOperationMgr {
    protected internal static readonly string FunctionToUpper = "ToUpper";
    protected internal static readonly string FunctionToLower = "ToLower";
    /// <summary>
    /// InvalidDateReplacement is the options value that ConvertParameterValue hands to ConvertValue
    /// when the replaceinvaliddateswithnull property is true; the base ConvertValue does not read
    /// options. ErrorLevel, WarningLevel and InfoLevel are the level numbers passed to the
    /// connection's logger.
    /// </summary>
    public static readonly int InvalidDateReplacement = 1;
    public static readonly int DecimalMode = 2;
    public static readonly int TruncateMode = 4;
    public static readonly int ErrorLevel = 1;
    public static readonly int WarningLevel = 2;
    public static readonly int InfoLevel = 5;
    /// <summary>
    /// MetadataCapability is tested as a bit of GetConnectionId() before the sys_tablecolumns
    /// lookup asks GetColumnNames for key names. HasCapability and HasDmlCapability test their own
    /// literal flag values inside the methods, not these fields.
    /// </summary>
    public static readonly int MetadataCapability = 1;
    public static readonly int SchemaCapability = 2;
    public static readonly int ProcedureCapability = 4;
    public static readonly int BaseFlag = 1;
    public static readonly int ExtendedFlag = 2;
    public static int DefaultTier = 1;
    public static int SecondaryTier = 2;
    public static int TertiaryTier = 3;
    /// <summary>
    /// These three flags are set from connection properties at the end of each OpenConnection.
    /// StoreValueAsCaseSensitive and UseUnicodeString are parsed with true as the fallback and
    /// StoreGmtDateTime with false.
    /// </summary>
    protected internal bool StoreGmtDateTime;
    protected internal bool StoreValueAsCaseSensitive;
    protected internal SchemaOptions statementFilter = null;
    protected internal IDataConnection dataConnection = null;
    /// <summary>
    /// OpenConnection sets this to true when it opens the connection itself. Disconnect commits a
    /// pending transaction when it is true and rolls back otherwise. ExecuteQuery records lastTable
    /// only while it is true and no transaction is open.
    /// </summary>
    protected internal bool autoCommit = false;
    /// <summary>
    /// BuildTypeInfoList builds this during OpenConnection. ExecuteMetadataQuery returns it as the
    /// sys_datatypes rows and FilterTypeInfos searches it, so both need a prior OpenConnection.
    /// </summary>
    private ColumnItem typeInfos = null;
    /// <summary>
    /// AdjustResultSet creates this through CreateLogger on first use and casts it to CacheLogger,
    /// so an override of CreateLogger must return that type.
    /// </summary>
    private IQueryCache queryCache = null;
    protected internal QueryModifier queryModifier = null;
    protected internal bool UseUnicodeString = true;
    /// <summary>
    /// Set by BeginTransaction. While it is set, it is attached to the commands that ExecuteQuery
    /// and ExecuteReaderQuery create and to the batch insert command. Commit, rollback and
    /// Disconnect set it back to null.
    /// </summary>
    private DbTransaction transaction = null;
    private IBatchOperationMgr batchManager = null;
    protected internal int connectionId = 0;
    /// <summary>
    /// A value of zero or below makes GetLimitedTable leave names untouched. A positive value sends
    /// longer table names through TruncateName.
    /// </summary>
    protected internal int maxNameLength = -1;
    /// <summary>
    /// OpenConnection replaces this with the commandtimeout property, falling back to 30. It
    /// applies to commands whose statement gives no positive timeout of its own.
    /// </summary>
    private int commandTimeout = 30;
    /// <summary>
    /// Cast to System.Data.IsolationLevel, -1 is Unspecified. BeginTransaction passes that value
    /// until SetIsolationLevel stores another one.
    /// </summary>
    private int isolationLevel = -1;
    /// <summary>
    /// When set, OpenConnection lets the hook supply the DbConnection and report whether this
    /// object owns it. Without a hook, the object creates and owns its own connection.
    /// </summary>
    private ConnectionHook connectionHook = null;
    /// <summary>
    /// OnRowUpdated appends one formatted message per failed row. ExecuteBatch clears it before
    /// running and throws its text when anything was added, and GetErrorText returns it.
    /// </summary>
    private SqlTextBuilder updateErrors = null;
    /// <summary>
    /// Running sum of RecordsAffected across RowUpdated events. It is reset to zero whenever
    /// CreateDataAdapter builds a new adapter, and each row error message quotes it.
    /// </summary>
    private int affectedCount = 0;
    /// <summary>
    /// Parsed from the connection string on the first OpenConnection and kept across reconnects,
    /// because it is only filled while null.
    /// </summary>
    private ArgumentDictionary connectionSettings = null;
    protected internal RebuildOptions rebuildOptions = null;
    protected internal ProviderTypeInfo dialect = null;
    public DbConnection Connection = null;
    /// <summary>
    /// Cached result of GetServerVersion, parsed from Connection.ServerVersion on the first
    /// request.
    /// </summary>
    private ServerVersion serverVersion = null;
    /// <summary>
    /// True when this object created the connection, or when the hook reports that it owns the
    /// connection it supplied. Disconnect and a failed Connect close the connection only in that
    /// case.
    /// </summary>
    private bool ownsConnection = false;
    /// <summary>
    /// The table of the last statement of a listed non-query type that ran in autocommit mode with
    /// no open transaction. A select that GetFromLast flags is answered with GetIdentityResult for
    /// this table.
    /// </summary>
    private SqlTable lastTable = null;
    /// <summary>
    /// When non-null, the forwarding members hand their calls to this object and leave this
    /// instance's connection, transaction and batch fields untouched.
    /// </summary>
    private RealDbDataAccess delegateAccess;
    /// <summary>
    /// Kept so that RemoveDataAdapter can detach the exact delegate that CreateDataAdapter
    /// attached.
    /// </summary>
    private RealDbDataAccess.RowUpdatedBinding rowUpdatedBinding = null;

    /// <summary>
    /// Only stores the connection description; nothing is opened until Connect or EnsureConnected
    /// runs.
    /// </summary>
    protected internal RealDbDataAccess(IDataConnection connection){
      dataConnection=connection;
    }

    protected internal abstract string GetProviderName();

    /// <summary>
    /// Called only by CreateConnectionProxy, which passes it every property of an
    /// ExtendedConnection under normalised names.
    /// </summary>
    protected internal abstract string BuildConnectionString(ConnectionProperties<string, string> properties);

    /// <summary>
    /// OpenConnection calls this with the provider name and connection string taken from the
    /// connection properties (with the cache-prefixed fallbacks) and null properties. The returned
    /// dialect later creates the DbConnection, the rebuild options and the factory name that
    /// CreateDataAdapter uses.
    /// </summary>
    protected internal abstract ProviderTypeInfo CreateDialect(string providerName, string connectionString, ConnectionProperties<string, string> properties);

    /// <summary>
    /// Called on each OpenConnection. A null result makes BuildSqlText skip the modify step.
    /// </summary>
    protected internal abstract QueryModifier CreateQueryModifier();

    /// <summary>
    /// Returns the value unchanged unless one of two cases applies. A TimeSpanValue becomes a
    /// TimeSpan built with the five-argument (days, hours, minutes, seconds, milliseconds)
    /// constructor from its five getters. For data type 17, which MapClrTypeName gives TimeSpan, a
    /// DataValueWrapper becomes a three-argument (hours, minutes, seconds) TimeSpan taken from the
    /// wrapper its y() call returns. The base version does not read options.
    /// </summary>
    protected internal virtual object ConvertValue(object value, int dataType, int options){
      object result;
      if (value is TimeSpanValue){
        TimeSpanValue span=(TimeSpanValue)value;
        result = new TimeSpan(span.o(), span.p(), span.u(), span.f(), span.Z());
      }
      else{
        if (dataType!=17 || !(value is DataValueWrapper)){
          return value;
        }

        DataValueWrapper wrapper=((DataValueWrapper)value).y();
        result = new TimeSpan(wrapper.hj(), wrapper.hf(), wrapper.he());
      }

      return result;
    }

    /// <summary>
    /// Null until OnRowUpdated has recorded at least one failed row since the last ExecuteBatch
    /// reset.
    /// </summary>
    protected internal string GetErrorText(){
      if (updateErrors==null){
        return null;
      }

      return updateErrors.ToString();
    }

    /// <summary>
    /// AddQueryParam and AddSpParam apply this to the parameter's type before binding. The base
    /// returns the type as given; providers can override it to substitute DbType values.
    /// </summary>
    protected internal virtual System.Data.DbType MapDbType(System.Data.DbType dbType){
      return dbType;
    }

    /// <summary>
    /// The base metadata builders take catalog and schema through these two hooks, so a provider
    /// whose GetSchema tables name those columns differently overrides only these.
    /// </summary>
    protected internal virtual string GetCatalogName2(ResultReader reader){
      return reader.J("TABLE_CATALOG");
    }

    protected internal virtual string GetSchemaName2(ResultReader reader){
      return reader.J("TABLE_SCHEMA");
    }

    /// <summary>
    /// ReadProcedures and ReadProcedureParameters use this to replace the caller's catalog with the
    /// row's value for each row read.
    /// </summary>
    protected internal virtual string GetProcedureCatalog(ResultReader reader){
      return reader.J("specific_catalog");
    }

    /// <summary>
    /// The integer family and number/numeric are recognised by NameEquals and get the codes
    /// MapClrTypeName gives the CLR types of those widths: numeric gives 7 like decimal, and bigint
    /// gives 12 like long. Every other name is left to SqlTypeMapper.a.
    /// </summary>
    protected internal virtual int MapSqlTypeName(string typeName){
      if (StringUtil.NameEquals(typeName, "bigint")){
        return 12;
      }

      if (StringUtil.NameEquals(typeName, "smallint")){
        return 10;
      }

      if (StringUtil.NameEquals(typeName, "tinyint")){
        return 2;
      }

      if (StringUtil.NameEquals(typeName, "number")||StringUtil.NameEquals(typeName, "numeric")){
        return 7;
      }

      return SqlTypeMapper.a(typeName);
    }

    /// <summary>
    /// Comparisons use exact type equality. Signed and unsigned types of one width therefore share
    /// a code (byte and sbyte give 2, uint and int give 11), and DateTime and DateTimeOffset both
    /// give 6. A type that is not listed, Nullable&lt;int&gt; included, falls through to 13 like
    /// object and DBNull. BuildMetaInfos calls this with the DataType column of a reader's schema
    /// table.
    /// </summary>
    protected internal virtual int MapClrTypeName(Type type){
      if (type==typeof(string)){
        return 16;
      }

      if (type==typeof(TimeSpan)){
        return 17;
      }

      if (type==typeof(sbyte)){
        return 2;
      }

      if (type==typeof(ushort)){
        return 10;
      }

      if (type==typeof(uint)){
        return 11;
      }

      if (type==typeof(ulong)){
        return 12;
      }

      if (type==typeof(bool)){
        return 3;
      }

      if (type==typeof(byte)){
        return 2;
      }

      if (type==typeof(short)){
        return 10;
      }

      if (type==typeof(int)){
        return 11;
      }

      if (type==typeof(long)){
        return 12;
      }

      if (type==typeof(float)){
        return 15;
      }

      if (type==typeof(double)){
        return 8;
      }

      if (type==typeof(decimal)){
        return 7;
      }

      if (type==typeof(DateTime)){
        return 6;
      }

      if (type==typeof(DateTimeOffset)){
        return 6;
      }

      if (type==typeof(Guid)){
        return 9;
      }

      if (type==typeof(DBNull)){
        return 13;
      }

      if (type==typeof(byte[])){
        return 1;
      }

      if (type==typeof(object)){
        return 13;
      }

      return 13;
    }

    protected internal DbTransaction GetTransaction(){
      return transaction;
    }

    /// <summary>
    /// The base version ignores both arguments and returns "true". BuildColumnInfo calls it with
    /// -99 and stores the result as the value after the isSearchable annotation.
    /// </summary>
    protected internal virtual string GetBooleanLiteral(int dataType, string typeName){
      string text="true";
      return text;
    }

    /// <summary>
    /// Fixed default patterns that providers can override; each getter returns a new literal.
    /// </summary>
    protected internal virtual string GetDateTimeFormat(){
      string result="yyyy-MM-dd HH:mm:ss.SSS";
      return result;
    }

    protected internal virtual string GetAlternateDateTimeFormat(){
      string result="MM/dd/yyyy HH:mm:ss";
      return result;
    }

    protected internal virtual string GetDateFormat(){
      string result="yyyy-MM-dd";
      return result;
    }

    protected internal virtual string GetTimeFormat(){
      string result="HH:mm:ss";
      return result;
    }

    /// <summary>
    /// ExecuteQuery passes the statement's own timeout when it is positive and commandTimeout
    /// otherwise. ExecuteReaderQuery always passes commandTimeout.
    /// </summary>
    protected internal virtual void SetCommandTimeout(DbCommand command, int timeout){
      command.CommandTimeout=timeout;
    }

    /// <summary>
    /// Maps a catalog parameter_mode string: IN gives 1, OUT gives 4, INOUT or IN/OUT gives 2, and
    /// anything else gives 0. GetParameterMode holds the same table but cannot be overridden.
    /// </summary>
    protected internal virtual int GetParameterDirection(string mode){
      if (StringUtil.NameEquals("IN", mode)){
        return 1;
      }

      if (StringUtil.NameEquals("OUT", mode)){
        return 4;
      }

      if (StringUtil.NameEquals("INOUT", mode)||StringUtil.NameEquals("IN/OUT", mode)){
        return 2;
      }

      return 0;
    }

    /// <summary>
    /// Runs only for stored-procedure commands, after the optional catalog validation has rebuilt
    /// the parameters. The base version returns the text as is.
    /// </summary>
    protected internal virtual string RewriteQueryText(string queryText, QueryParameterCollection parameters){
      string text=queryText;
      return text;
    }

    /// <summary>
    /// Returns null when a catalog filter is given and the StringUtil.EX comparison with the row's
    /// catalog fails. ReadSchemas skips null results, so the filter is applied row by row on the
    /// client.
    /// </summary>
    protected internal virtual SchemaInfo BuildSchemaInfo(ResultReader reader, string catalog){
      string text = this.GetCatalogName2(reader);
      string text2=this.GetSchemaName2(reader);
      if (catalog==null||StringUtil.EX(catalog, text)){
        return new SchemaInfo(text, text2, null);
      }

      return null;
    }

    /// <summary>
    /// Catalog and schema are read from the row. The type text is TABLE or VIEW according to
    /// isTable, matching the restriction that GetTablesOfType sent.
    /// </summary>
    protected internal virtual TableInfo BuildTableInfo(ResultReader reader, string catalog, string schema, bool isTable){
      string text = this.GetCatalogName2(reader);
      string text2=this.GetSchemaName2(reader);
      TableInfo tableInfo=new TableInfo(text, text2, reader.J("table_name"), isTable?"TABLE":"VIEW", null, null, false, null);
      return tableInfo;
    }

    /// <summary>
    /// ReadPrimaryKeyNames uses this to pick the column name from each key row; providers whose key
    /// rows name the column differently override it.
    /// </summary>
    protected internal virtual string GetColumnNameFromRow(ResultReader reader, string catalog, string schema, string table){
      string text=reader.J("column_name");
      return text;
    }

    /// <summary>
    /// Builds one column description from a Columns schema row. Catalog, schema and table come from
    /// the row, with the caller's values given to reader.W as second arguments, and the type code
    /// comes from MapSqlTypeName on data_type. keyColumns decides the key flag by name. The base
    /// GetColumnNames returns an empty list, so no column is marked as a key unless a subclass
    /// supplies names.
    /// </summary>
    protected internal virtual ColumnInfo BuildColumnInfo(ResultReader reader, ExpressionList<string> keyColumns, string catalog, string schema, string table){
      string text = reader.W("table_catalog", catalog);
      string text2=reader.W("table_schema", schema);
      string text3=reader.W("table_name", table);
      string text4=reader.J("column_name");
      int num=this.MapSqlTypeName(reader.J("data_type"));
      bool flag = reader.V("is_identity", 0) > 0;
      // The size is read by passing datetime_precision to reader.V, with the numeric_precision
      // lookup, then the character_maximum_length lookup, then 2000 nested as the successive
      // second arguments.
      int num2=reader.V("datetime_precision", reader.V("numeric_precision", reader.V("character_maximum_length", 2000)));
      string text5=this.GetBooleanLiteral(-99, reader.J("data_type"));
      // Annotations alternate keys and values: SystemDataType with the GetDataTypeName2 name for
      // the code, then isSearchable with the GetBooleanLiteral text.
      ExpressionList<string> annotations= new ExpressionList<string>();
      annotations.Add("SystemDataType");
      annotations.Add(GetDataTypeName2(num));
      annotations.Add("isSearchable");
      annotations.Add(text5);
      // Code 3 is what MapClrTypeName gives bool. Its size is forced to 1 whatever the row
      // reported, before PrecisionMapper.R receives the code and size.
      if (num ==3) {num2=1;}
      ColumnInfo result=new ColumnInfo(reader.Y("ordinal_position"), text, text2, text3, text4, num, 0, num2, PrecisionMapper.R(num, num2), reader.Y("numeric_scale"), false, true, false, StringUtil.ParseBoolean(reader.J("is_nullable"), false), reader.x("ISREADONLY"), keyColumns.Contains(text4), flag, (string)null, (string)null, (IList<string>)annotations);
      return result;
    }

    /// <summary>
    /// When the StringUtil.BH check on specific_name holds, the PROCEDURE_NAME column is read
    /// instead. The catalog comes from the caller, and ReadProcedures has already replaced it with
    /// the row's procedure catalog.
    /// </summary>
    protected internal virtual SpInfo BuildSpInfo(ResultReader reader, string catalog, string schema){
      string text=reader.J("specific_name");
      if (StringUtil.BH(text)){
        text=reader.J("PROCEDURE_NAME");
      }

      SpInfo result=new SpInfo(catalog, reader.W("specific_schema", schema), text, reader.J("routine_type"), (string)null, (IList<string>)null);
      return result;
    }

    protected internal virtual SpParameterInfo BuildSpParameterInfo(ResultReader reader, string catalog, string schema, string procedure){
      string text = reader.J("specific_name");
      if (StringUtil.BH(text)){
        text = reader.J("PROCEDURE_NAME");
      }
      string text2 = reader.W("specific_schema", schema);
      string text3=reader.J("parameter_name");
      int num = this.MapSqlTypeName(reader.J("data_type"));
      int num2=reader.V("datetime_precision", reader.V("numeric_precision", reader.V("character_maximum_length", 2000)));
      if (num ==3) {num2=1;}
      // The direction code comes from GetParameterDirection, so an OUT mode is stored as 4 and an
      // unrecognised mode as 0.
      int num3=this.GetParameterDirection(reader.J("parameter_mode"));
      int ordinal=reader.Y("ordinal_position");
      string format="[{0}].[{1}].[{2}].[@{3}]";
      string[] array=new string[4];
      array[0]=catalog;
      array[1]=text2;
      array[2]=text;
      array[3]=text3;
      SpParameterInfo result=new SpParameterInfo(ordinal, StringUtil.Format(format, array), catalog, text2, text, text3, num3, num, num2, PrecisionMapper.R(num, num2), reader.Y("numeric_scale"), false, false, GetDataTypeName2(num), null, null);
      return result;
    }

    /// <summary>
    /// The base version returns null, which makes GetIdentityResult return null even when an
    /// auto-increment column is found. Providers override it with their identity-value query.
    /// </summary>
    protected internal virtual string GetIdentitySql(string column, string catalog, string schema, string table){
      string text=null;
      return text;
    }

    /// <summary>
    /// Binds a plain query parameter. The DbType comes from MapDbType on the parameter's data type,
    /// while the value is converted with the unmapped data type; AddSpParam converts with the
    /// mapped one instead. Callers pass 1-based indexes, so an unnamed first parameter is bound as
    /// p1.
    /// </summary>
    protected internal void AddQueryParam(DbCommand command, QueryParameter parameter, int index){
      string format="Invoking addQueryParam. Name:{0}, Value:{1}";
      string[] array=new string[2];
      array[0]=parameter.GetName();
      array[1]=parameter.GetValueAsString();
      LogMessage(StringUtil.Format(format, array), InfoLevel);
      System.Data.DbType dbType=MapDbType((System.Data.DbType)parameter.GetDataType());
      object value=ConvertParameterValue(parameter, parameter.GetDataType());
      string name=parameter.GetName();
      if (StringUtil.BH(name)){
        name="p" + index;
      }

      this.AddParameter(command, index, name, (int)dbType, value, parameter.GetDirection());
    }

    /// <summary>
    /// The name is chosen in order: the caller's name, then the catalog parameter's name, then p
    /// plus the index. When the caller gave no name, the chosen one is written back into the
    /// QueryParameter. The value is converted with the mapped DbType code.
    /// </summary>
    protected internal virtual void AddSpParam(DbCommand command, QueryParameter parameter, SpParameterInfo parameterInfo, int index){
      string format="Invoking addSPParam. Name:{0}, Value:{1}";
      string[] array=new string[2];
      array[0]=parameter.GetName();
      array[1]=parameter.GetValueAsString();
      LogMessage(StringUtil.Format(format, array), InfoLevel);
      string name=parameter.GetName();
      if (StringUtil.BH(name) && parameterInfo!=null){
        name=parameterInfo.GetParameterName();
      }

      if (StringUtil.BH(name)){
        name="p" + index;
      }

      if (StringUtil.BH(parameter.GetName())){
        parameter.SetName(name);
      }

      System.Data.DbType dbType=MapDbType((System.Data.DbType)parameter.GetDataType());
      object value=ConvertParameterValue(parameter, (int)dbType);
      this.AddParameter(command, index, name, (int)dbType, value, parameter.GetDirection());
      // Size is set on the last parameter in the collection, which is the one AddParameter just
      // appended. int.MaxValue is used when no catalog entry was passed, as for RETURN_VALUE and
      // whenever the lookup gave null.
      if (parameterInfo!=null){
        command.Parameters[command.Parameters.Count - 1].Size=parameterInfo.GetColumnSize();
      }
      else{
        command.Parameters[command.Parameters.Count - 1].Size=int.MaxValue;
      }
    }

    /// <summary>
    /// Once this is set, the forwarding members return or act through this object and leave this
    /// instance's own connection, transaction and batch fields untouched.
    /// </summary>
    protected internal virtual void SetDelegateAccess(RealDbDataAccess access){
      delegateAccess=access;
    }

    protected internal virtual RealDbDataAccess GetDelegateAccess(){
      return delegateAccess;
    }

    /// <summary>
    /// On failure the error is logged, and an owned connection is closed (close errors ignored) and
    /// its field cleared before the exception is rethrown. Clearing the field lets a later
    /// EnsureConnected try again.
    /// </summary>
    public virtual void Connect(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.Connect();
        return;
      }

      try {
        this.OpenConnection(true);
      }
      catch (Exception ex){
        int level=ErrorLevel;
        string message="Opening connection is failed. Error:";
        string[] array=new string[1];
        array[0]=StringUtil.ExceptionMessage(ex);
        this.LogError(level,message,array);
        if (this.ownsConnection){
          if (this.Connection!=null){
            try {
              this.Connection.Close();
            }
            catch (Exception){
            }
            finally {
              this.Connection=null;
            }
          }
        }

        throw ex;
      }

    }

    /// <summary>
    /// Builds the connection state in a fixed order. The hook, if set, may supply the DbConnection;
    /// an ExtendedConnection is swapped for a proxy; timeout, provider and connection string are
    /// read; the dialect is created; then come the connection, settings, query modifier, rebuild
    /// options and type list. CreateRebuildOptions calls dialect.Qr(), so the dialect must exist
    /// first. Throws when a connection is already held.
    /// </summary>
    protected internal virtual void OpenConnection(bool open){
      if (Connection!=null){
        throw new Exception("The connection is opened.");
      }

      if (connectionHook!=null){
        // The holder starts with the current field, which is null at this point. After the hook's
        // r call, the holder's t and b members are copied into Connection and ownsConnection.
        ConnectionHolder holder=new ConnectionHolder(Connection);
        connectionHook.r(holder);
        Connection=holder.t;
        ownsConnection=holder.b;
      }
      else{
        ownsConnection=true;
      }

      if (dataConnection==null){
        throw CreateException("IDataConnection must be set.");
      }

      // After the swap, dataConnection is the proxy that CreateConnectionProxy returns, so the
      // property reads below see its renamed keys such as connectionstring and commandtimeout.
      if (dataConnection is ExtendedConnection){
        dataConnection=this.CreateConnectionProxy((ExtendedConnection)dataConnection);
      }

      commandTimeout=StringUtil.ToInt(this.dataConnection.GetConnectionProperty("commandtimeout"), 30);
      // providername falls back to cacheprovider, and connectionstring to cacheconnection, when
      // the StringUtil.BH check on the first value holds.
      string text=this.dataConnection.GetConnectionProperty("providername");
      if (StringUtil.BH(text)){
        text=this.dataConnection.GetConnectionProperty("cacheprovider");
      }

      string text2=this.dataConnection.GetConnectionProperty("connectionstring");
      if (StringUtil.BH(text2)){
        text2=this.dataConnection.GetConnectionProperty("cacheconnection");
      }

      dialect=this.CreateDialect(text, text2, null);
      // A non-empty global AltQueryProcessor setting goes through StringUtil.ev with ';' and the
      // result is passed to the dialect's P call.
      string connectionProperty=GlobalConfig.F.GetConfigAsString(DbOptions.AltQueryProcessor);
      if (connectionProperty.Length > 0){
        dialect.P(StringUtil.ev(connectionProperty, true, ';'));
      }

      // A null Connection here means the hook left it empty or no hook is set; a hook-supplied
      // connection is used as given and is not opened by this method.
      if (Connection==null){
        Connection=dialect.L(text2);
        // OnConnectionCreated runs before the Open call below, so an override sees the connection
        // in the state the dialect created it.
        this.OnConnectionCreated(Connection);
        // autoCommit becomes true only when this call opened the connection. A lazy open through
        // EnsureConnected also opens it, by way of Connect.
        if (open){
          if (Connection.State==System.Data.ConnectionState.Closed){
            try {
              Connection.Open();
            }
            catch (Exception ex){
              string[] args=new string[1];
              args[0]=ex.Message;
              throw new DataAccessException("EnsureConnection", StringUtil.Format("Connection open failed: {0}", args), ex);
            }
          }

          LogConnectionInfo();
          autoCommit=true;
        }
      }

      if (connectionSettings==null){
        if (StringUtil.BH(text2)){
          connectionSettings=new ArgumentDictionary();
        }
        else{
          connectionSettings=this.GetConnectionSettingsFromString(text2);
        }
      }

      // The query modifier, rebuild options, type list and the three flags are rebuilt on every
      // OpenConnection, so a reconnect picks up changed connection properties.
      queryModifier=this.CreateQueryModifier();
      rebuildOptions=this.CreateRebuildOptions();
      typeInfos=this.BuildTypeInfoList();
      StoreGmtDateTime=StringUtil.ParseBoolean(this.GetConnectionProperty("storegmtdatetime"), false);
      StoreValueAsCaseSensitive=StringUtil.ParseBoolean(this.GetConnectionProperty("storevalueascaesensitive"), true);
      UseUnicodeString=StringUtil.ParseBoolean(this.GetConnectionProperty("useunicodestring"), true);
      LogError(ErrorLevel, "The connection is open.", new string[0]);
    }

    /// <summary>
    /// Ends a pending transaction first, committing when autoCommit is true and rolling back
    /// otherwise. It then drops queued batch rows and closes and disposes an owned connection that
    /// is not already closed. The field is cleared in a finally block, so a close error still
    /// leaves the object ready for a new Connect.
    /// </summary>
    public virtual void Disconnect(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.Disconnect();
        return;
      }

      if (transaction!=null){
        if (autoCommit){
          transaction.Commit();
        }
        else {
          transaction.Rollback();
        }

        transaction=null;
      }

      if (batchManager!=null){
        batchManager.ClearBatch();
      }

      try {
        if (ownsConnection&&Connection!=null&&Connection.State!=System.Data.ConnectionState.Closed){
          Connection.Close();
          Connection.Dispose();
        }
      }
      finally {
        Connection=null;
      }

      LogError(ErrorLevel, "The connection is closed.", new string[0]);
    }

    /// <summary>
    /// Connects if needed, then uses reflection to look for a public TestConnection method on the
    /// concrete connection type and invokes it when found. A provider without such a method passes
    /// as soon as the connection is open. A TargetInvocationException is unwrapped to its inner
    /// exception so the reported message is the driver's, and any failure becomes a
    /// TestConnectionException.
    /// </summary>
    public void TestConnection(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.TestConnection();
        return;
      }

      Exception error=null;
      try {
        this.EnsureConnected();
        this.LogMessage("Invoking testConnection", InfoLevel);
        MethodInfo method = Connection.GetType().GetMethod("TestConnection");
        if (method!=null){
          method.Invoke(Connection, new object[0]);
        }

        this.LogMessage("Success testConnection. ", InfoLevel);
      }
      catch (Exception ex){
        if (ex is TargetInvocationException){
          error=ex.InnerException;
        }
        else{
          error=ex;
        }
      }

      if (error!=null){
        this.LogMessage("Error testConnection. ERROR:" + StringUtil.ExceptionMessage(error), InfoLevel);
        throw new TestConnectionException("Test Connection: " + StringUtil.ExceptionMessage(error));
      }
    }

    /// <summary>
    /// The base versions of GetCatalogs and GetSchemas return null; providers that can list
    /// catalogs or schemas override them.
    /// </summary>
    public virtual CatalogInfo[] GetCatalogs(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetCatalogs();
      }

      return null;
    }

    public virtual SchemaInfo[] GetSchemas(string catalog){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetSchemas(catalog);
      }

      return null;
    }

    /// <summary>
    /// The default types are TABLE and VIEW. Each entry in types is compared with TABLE and VIEW
    /// through StringUtil.EX and triggers one GetSchema call for that kind, so the result holds
    /// only the kinds asked for. With a table name, the combined list is scanned and the first
    /// match is returned alone, or an empty array when none matches; the name filter runs on the
    /// client.
    /// </summary>
    public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetTables(catalog, schema, table, types);
      }

      this.EnsureConnected();
      string text="Invoking getTables({0}, {1})";
      string[] array=new string[2];
      array[0]=catalog;
      array[1]=schema;
      LogMessage(StringUtil.Format(text, array), InfoLevel);
      TableInfo[] tables=new TableInfo[0];
      TableInfo[] views=new TableInfo[0];
      if (types==null){
        string[] defaultTypes=new string[2];
        defaultTypes[0]="TABLE";
        defaultTypes[1]="VIEW";
        types=defaultTypes;
      }

      for (int i=0;i<types.Length;i++){
        if (StringUtil.EX("TABLE", types[i])){
          tables=this.GetTablesOfType(catalog, schema, true);
        }

        if (StringUtil.EX("VIEW", types[i])){
          views=this.GetTablesOfType(catalog, schema, false);
        }
      }

      TableInfo[] all=this.ConcatTables(tables, views);
      if (!StringUtil.BH(table)){
        foreach (TableInfo tableInfo in all) {
          if (StringUtil.EX(tableInfo.GetTableName(), table)){
            TableInfo[] result=new TableInfo[1];
            result[0]=tableInfo;
            return result;
          }
        }

        return new TableInfo[0];
      }

      return all;
    }

    public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetColumns(catalog, schema, table);
      }

      this.EnsureConnected();
      string text="Invoking getColumns({0}, {1}, {2})";
      string[] array=new string[3];
      array[0]=catalog;
      array[1]=schema;
      array[2]=table;
      LogMessage(StringUtil.Format(text, array), InfoLevel);
      ExpressionList<string> keyColumns= this.GetColumnNames(catalog, schema, table);
      // The Columns restrictions are positional (catalog, schema, table), and a null leaves that
      // part unrestricted. Key names are fetched before the reader is built so that ReadColumns
      // can flag keys per row.
      ResultReader reader=new ResultReader(this.Connection.GetSchema("Columns", new string[3]{
        catalog,
        schema,
        table
      }));
      return this.ReadColumns(reader, keyColumns, catalog, schema, table);
    }

    /// <summary>
    /// The base versions of the primary and foreign key lookups return empty arrays rather than
    /// null.
    /// </summary>
    public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetPrimaryKeys(catalog, schema, table);
      }

      return new PrimaryKeyInfo[0];
    }

    public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetForeignKeys(catalog, schema, table, keyType);
      }

      return new ForeignKeyInfo[0];
    }

    /// <summary>
    /// Asks MetaDataCollections how many identifier parts the Indexes collection takes and sends
    /// that many trailing restrictions. Three or more gives catalog, schema and table; two gives
    /// schema and table; one gives table alone. If the collection is not listed or reports zero
    /// parts, the method returns null rather than an empty array.
    /// </summary>
    public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetIndexes(catalog, schema, table);
      }

      this.EnsureConnected();
      string text="Invoking getIndexes({0}, {1}, {2})";
      string[] array=new string[3];
      array[0]=catalog;
      array[1]=schema;
      array[2]=table;
      LogMessage(StringUtil.Format(text, array), InfoLevel);
      ResultReader reader=null;
      System.Data.DataTable schemaTable = this.Connection.GetSchema("MetaDataCollections");
      int num=-1;
      // The loop keeps scanning after a match, so a later row with the same collection name would
      // overwrite the count.
      for (int i=0;i<schemaTable.Rows.Count;i++){
        if ("Indexes".Equals((string)schemaTable.Rows[i]["CollectionName"], StringComparison.InvariantCultureIgnoreCase)){
          num=(int) schemaTable.Rows[i]["NumberOfIdentifierParts"];
        }
      }

      if (num > 0){
        string[] restrictions=null;
        if (num>=3){
          string[] array2=new string[3];
          array2[0]=catalog;
          array2[1]=schema;
          array2[2]=table;
          restrictions=array2;
        }
        else if (num==2){
          string[] array3=new string[2];
          array3[0]=schema;
          array3[1]=table;
          restrictions=array3;
        }
        else if (num==1){
          string[] array4=new string[1];
          array4[0]=table;
          restrictions=array4;
        }

        reader=new ResultReader(this.Connection.GetSchema("INDEXES", restrictions));
      }

      if (reader==null){
        LogMessage("Success getIndexes. Count: <Empty>.", InfoLevel);
        return null;
      }

      return this.ReadIndexes(reader, catalog, schema);
    }

    /// <summary>
    /// Procedures is restricted by catalog and schema only; ReadProcedures applies the name filter
    /// to each row.
    /// </summary>
    public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetProcedures(catalog, schema, procedure);
      }

      this.EnsureConnected();
      string text="Invoking getProcedures({0}, {1}, {2})";
      string[] array=new string[3];
      array[0]=catalog;
      array[1]=schema;
      array[2]=procedure;
      LogMessage(StringUtil.Format(text, array), InfoLevel);
      ResultReader reader=new ResultReader(this.Connection.GetSchema("Procedures", new string[2]{
        catalog,
        schema
      }));
      return this.ReadProcedures(reader, catalog, schema, procedure);
    }

    /// <summary>
    /// ProcedureParameters is restricted by catalog, schema and procedure name.
    /// ValidateProcedureParameters and GetStoredProcedureParameters line up positional arguments by
    /// this list's order.
    /// </summary>
    public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetProcedureParameters(catalog, schema, procedure);
      }

      this.EnsureConnected();
      string text="Invoking getProcedureParameters({0}, {1}, {2})";
      string[] array=new string[3];
      array[0]=catalog;
      array[1]=schema;
      array[2]=procedure;
      LogMessage(StringUtil.Format(text, array), InfoLevel);
      ResultReader reader=new ResultReader(this.Connection.GetSchema("ProcedureParameters", new string[3]{
        catalog,
        schema,
        procedure
      }));
      return this.ReadProcedureParameters(reader, catalog, schema, procedure);
    }

    /// <summary>
    /// Runs one statement. The text is rebuilt unless QueryPassthrough is set, sys_datatypes
    /// selects and GetFromLast selects are answered locally, and a command is prepared with
    /// transaction, timeout and parameters. Stored-procedure calls return an unexecuted
    /// StatementResultSet. The statement types listed below go through ExecuteNonQuery, and
    /// everything else through ExecuteReader.
    /// </summary>
    public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.ExecuteQuery(statement, parameters, behavior);
      }

      this.EnsureConnected();
      SQLQuery query = statement.GetQuery();
      string text=null;
      // With QueryPassthrough false (its default), the text comes from ResolveSqlText. Command
      // type 4, which also sets CommandType.StoredProcedure below, additionally gets catalog
      // validation and RewriteQueryText. Passthrough sends the parser's GetOriginal() text and
      // rejects it when the StringUtil.BH check holds.
      if (!StringUtil.ParseBoolean(this.dataConnection.GetConnectionProperty("QueryPassthrough"), false))
      {
        text = this.ResolveSqlText(query);
        if (query.GetCommandType() == 4)
        {
          if (StringUtil.ParseBoolean(this.GetConnectionProperty("validatestoredprocedureparameters"), true))
          {
            // The caller's collection is replaced by one built from the procedure's catalog
            // entries, so binding below sees catalog names and catalog order.
            parameters = this.ValidateProcedureParameters(text, parameters);
          }
          text = this.RewriteQueryText(text, parameters);
        }
      }
      else
      {
        if (StringUtil.BH(query.GetQuery().GetOriginal()))
        {
          throw ErrorFormatter2.S(this.GetProviderName(), "The query string is empty.", new object[0]);
        }
        text = query.GetQuery().GetOriginal();
      }
      // This check comes after text resolution but before a command is created, so a sys_datatypes
      // query never reaches the server and is answered from typeInfos.
      if (query.GetQuery() != null && query.GetQuery().GetSelect() != null)
      {
        SqlQueryStatement select = query.GetQuery().GetSelect();
        string tableName = select.GetTableName();
        if (this.IsSystemTable(tableName))
        {
          return this.ExecuteMetadataQuery(query.GetQuery(), parameters, behavior);
        }
        // Answered with GetIdentityResult for lastTable. With no recorded table, that is an empty
        // result set with no columns.
        if (select.GetFromLast())
        {
          return this.GetIdentityResult(this.lastTable);
        }
      }
      DbCommand command = this.Connection.CreateCommand();
      command.CommandText = text;
      if (query.GetCommandType() == 4)
      {
        command.CommandType = System.Data.CommandType.StoredProcedure;
      }
      if (this.transaction != null)
      {
        command.Transaction = this.transaction;
      }
      if (statement.GetTimeout() > 0)
      {
        this.SetCommandTimeout(command, statement.GetTimeout());
      }
      else
      {
        this.SetCommandTimeout(command, this.commandTimeout);
      }
      if (parameters != null && parameters.Size() > 0)
      {
        // Reflection sets BindByName to true on command types that expose such a public instance
        // property, so their parameters are matched by name; other providers are unaffected.
        PropertyInfo property = command.GetType().GetProperty("BindByName", BindingFlags.Instance | BindingFlags.Public);
        if (property != null)
        {
          property.SetValue(command, true, null);
        }
        // The procedure path is taken for command type 4, or when the parsed statement is a stored
        // procedure and the statement filter's G flag is false. The same test chooses
        // StatementResultSet further down.
        if (query.GetCommandType() == 4 || (query.GetQuery().IsStoredProcedure() && !this.GetStatementFilter().G))
        {
          int num = 0;
          // Entries are matched to caller parameters by name, or by position for unnamed ones.
          // The array is null only when there are no parameters, and that case never
          // reaches the loops.
          SpParameterInfo[] array = this.GetStoredProcedureParameters(query, parameters);
          // Two passes put a RETURN_VALUE parameter with direction 3 or 1 first. For caller
          // parameters [a, RETURN_VALUE, b], num numbers them RETURN_VALUE 1, a 2 and b 3, while
          // FindParameterInfo still receives each parameter's caller position i.
          for (int i = 0; i < parameters.Size(); i++)
          {
            QueryParameter queryParameter = parameters.Get(i);
            string name = queryParameter.GetName();
            if ("RETURN_VALUE".Equals(name) && (queryParameter.GetDirection() == 3 || queryParameter.GetDirection() == 1))
            {
              num++;
              this.AddSpParam(command, queryParameter, null, num);
            }
          }
          for (int i = 0; i < parameters.Size(); i++)
          {
            QueryParameter queryParameter = parameters.Get(i);
            string name = queryParameter.GetName();
            if ("RETURN_VALUE".Equals(name) && (queryParameter.GetDirection() == 3 || queryParameter.GetDirection() == 1))
            {
              continue;
            }
            num++;
            this.AddSpParam(command, queryParameter, FindParameterInfo(array, name, i), num);
          }
        }
        else
        {
          // Plain statements bind in caller order with 1-based indexes, so unnamed parameters
          // become p1, p2 and so on.
          for (int i = 0; i < parameters.Size(); i++)
          {
            this.AddQueryParam(command, parameters.Get(i), i + 1);
          }
        }
      }
      // The command is handed over unexecuted; StatementResultSet receives the command, the
      // parameter collection and this object.
      if (query.GetCommandType() == 4 || (query.GetQuery().IsStoredProcedure() && !this.GetStatementFilter().G))
      {
        return new StatementResultSet(command, parameters, this);
      }
      // These statement types run through ExecuteNonQuery and yield a NonQueryResult with the
      // affected-row count. Any other type, UNKNOWN included, goes through ExecuteReader.
      bool flag = query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.INSERT || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.DELETE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.CREATE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.ALTERTABLE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.DROP || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.REPLICATE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.CACHE || query.GetQuery().GetStatementType() == EvdeFen.Sql.StatementType.CHECKCACHE;
      if (flag)
      {
        int num2 = 0;
        // The command is disposed in the finally block whether or not execution failed. An
        // execution error is logged with the SQL text and rethrown unchanged; a dispose error is
        // only logged.
        try
        {
          num2 = command.ExecuteNonQuery();
        }
        catch (Exception ex)
        {
          string message = "Failed to execute {0}, {1}.";
          string[] array2 = new string[2];
          array2[0] = text;
          array2[1] = StringUtil.ExceptionMessage(ex);
          this.LogMessage(StringUtil.Format(message, array2), ErrorLevel);
          throw;
        }
        finally
        {
          if (command != null)
          {
            try
            {
              command.Dispose();
            }
            catch (Exception closeError)
            {
              string message2 = "Failed to close statement {0}, {1}.";
              string[] array3 = new string[2];
              array3[0] = text;
              array3[1] = StringUtil.ExceptionMessage(closeError);
              this.LogMessage(StringUtil.Format(message2, array3), ErrorLevel);
            }
            command = null;
          }
        }
        // lastTable is recorded only in autocommit mode with no open transaction, from the table
        // of the parsed statement.
        if (query.GetQuery().GetStatement() != null && this.autoCommit && this.transaction == null)
        {
          this.lastTable = statement.GetQuery().GetQuery().GetStatement().GetTable();
        }
        string message3 = "Succeed to execute {0}, RowsAffected: {1}.";
        string[] array4 = new string[2];
        array4[0] = text;
        array4[1] = num2.ToString();
        this.LogMessage(StringUtil.Format(message3, array4), InfoLevel);
        return new NonQueryResult(num2, null);
      }
      try
      {
        // The behavior integer is cast straight to CommandBehavior. On success the command is not
        // disposed here; DataReaderResultSet receives both the command and the reader, with -1 as
        // its count argument.
        DbDataReader dbDataReader = command.ExecuteReader((System.Data.CommandBehavior)behavior);
        if (dbDataReader == null)
        {
          // A provider that returns a null reader is reported as a NonQueryResult with -1 rows.
          return new NonQueryResult(-1, null);
        }
        string message4 = "Succeed to execute {0}.";
        string[] array5 = new string[1];
        array5[0] = text;
        this.LogMessage(StringUtil.Format(message4, array5), InfoLevel);
        return new DataReaderResultSet(command, dbDataReader, query.GetQuery().GetStatement(), -1, this);
      }
      catch (Exception ex)
      {
        string message5 = "Failed to execute {0}, {1}.";
        string[] array6 = new string[2];
        array6[0] = text;
        array6[1] = StringUtil.ExceptionMessage(ex);
        this.LogMessage(StringUtil.Format(message5, array6), ErrorLevel);
        // On a reader failure the command is disposed, with dispose errors logged, and then the
        // exception is rethrown.
        if (command != null)
        {
          try
          {
            command.Dispose();
          }
          catch (Exception)
          {
            string message6 = "Failed to close statement {0}, {1}.";
            string[] array7 = new string[2];
            array7[0] = text;
            array7[1] = StringUtil.ExceptionMessage(ex);
            this.LogMessage(StringUtil.Format(message6, array7), ErrorLevel);
          }
          command = null;
        }
        throw;
      }
    }

    /// <summary>
    /// Statements are built on dataConnection rather than on this object; ExecuteQuery later takes
    /// the statement back as its first argument.
    /// </summary>
    public IDataStatement CreateStatement(SQLQuery query){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.CreateStatement(query);
      }

      return new DataStatement2(dataConnection, query);
    }

    public virtual PreparedResult PrepareQuery(IDataStatement statement){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.PrepareQuery(statement);
      }

      return null;
    }

    /// <summary>
    /// Without a delegate, RestoreIndexes and DisableIndexes do nothing.
    /// </summary>
    public virtual void RestoreIndexes(SqlTable table){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.RestoreIndexes(table);
      }
    }

    public virtual void DisableIndexes(SqlTable table){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.DisableIndexes(table);
      }
    }

    /// <summary>
    /// Validates the transfer mode before passing the result set to the query cache, which is
    /// created on first use through CreateLogger. The logger's L call receives context.Q, and q()
    /// returns the requested mode. When the working context's j flag is false, mode 4 is tried
    /// first: if it passes ValidateTransferMode, L receives 4 and the requested mode is not
    /// checked. If it fails, j is set and a warning naming the forced incremental mode is logged.
    /// When j was already set, L receives 0. In both of these cases a failing requested mode
    /// throws.
    /// </summary>
    public virtual CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.AdjustResultSet(resultSet, table, context);
      }

      if (this.queryCache==null){
        this.queryCache=this.CreateLogger();
      }

      QueryContext h=context.h();
      SchemaOptions filter = this.GetStatementFilter();
      // The G flag of the context returned by context.h() is set from the filter list. A null list
      // counts as a pass; otherwise StringUtil.Er of bulkdelete (when h.m(4) holds) or of
      // bulkinsert must be above -1.
      if (h.m(4)){
        h.G=(filter.I==null || StringUtil.Er(filter.I, "bulkdelete")>-1);
      }
      else {
        h.G=(filter.I==null || StringUtil.Er(filter.I, "bulkinsert")>-1);
      }

      bool flag=false;
      ((CacheLogger)this.queryCache).L(context.Q);
      int mode=((CacheLogger)this.queryCache).q();
      if (!h.j){
        Exception ex=this.ValidateTransferMode(4, h);
        if (ex==null){
          ((CacheLogger)this.queryCache).L(4);
          flag=true;
        }
        else {
          h.j=true;
          int level=WarningLevel;
          string text="[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ";
          string format="Forced to apply the 'INCREMENTAL MODE' option. {0}";
          string[] array=new string[1];
          array[0]=StringUtil.ExceptionMessage(ex);
          this.LogWithLogger(level,text,format,array);
        }
      }
      else {
        ((CacheLogger)this.queryCache).L(0);
      }

      if (!flag){
        Exception ex2=this.ValidateTransferMode(mode, h);
        if (ex2!=null){
          throw ex2;
        }
      }

      return this.queryCache.AdjustResultSet(resultSet, table, h);
    }

    /// <summary>
    /// Returns true only when the autoCommit flag is set and no explicit transaction is open.
    /// </summary>
    public bool GetAutoCommit(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetAutoCommit();
      }

      return autoCommit && transaction==null;
    }

    /// <summary>
    /// EnsureConnected runs before the assignment because a lazy open through OpenConnection sets
    /// autoCommit to true, which would overwrite a false written before it.
    /// </summary>
    public void SetAutoCommit(bool value){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.SetAutoCommit(value);
        return;
      }

      this.EnsureConnected();
      autoCommit=value;
    }

    /// <summary>
    /// The stored isolationLevel, -1 (Unspecified) by default, is cast to
    /// System.Data.IsolationLevel. The new transaction is then attached to the commands that
    /// ExecuteQuery, ExecuteReaderQuery and the batch adapter create.
    /// </summary>
    public void BeginTransaction(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.BeginTransaction();
        return;
      }

      this.EnsureConnected();
      this.LogMessage("Invoking beginTransaction. SQL: ", InfoLevel);
      transaction=Connection.BeginTransaction((System.Data.IsolationLevel)isolationLevel);
    }

    /// <summary>
    /// Connects first even when there is nothing to commit; with no transaction the call only logs.
    /// RollbackTransaction behaves the same way.
    /// </summary>
    public void CommitTransaction(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.CommitTransaction();
        return;
      }

      this.EnsureConnected();
      this.LogMessage("Invoking commitTransaction. ", InfoLevel);
      if (transaction!=null){
        transaction.Commit();
        transaction=null;
      }
    }

    public void RollbackTransaction(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.RollbackTransaction();
        return;
      }

      this.EnsureConnected();
      this.LogMessage("Invoking rollbackTransaction. ", InfoLevel);
      if (transaction!=null){
        transaction.Rollback();
        transaction=null;
      }
    }

    /// <summary>
    /// Returns the live transaction's level when one is open, otherwise the stored value that the
    /// next BeginTransaction will use.
    /// </summary>
    public int GetIsolationLevel(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetIsolationLevel();
      }

      this.EnsureConnected();
      return transaction!=null?((int) transaction.IsolationLevel):isolationLevel;
    }

    /// <summary>
    /// Affects only the next BeginTransaction; an open transaction keeps its level.
    /// </summary>
    public void SetIsolationLevel(int level){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.SetIsolationLevel(level);
        return;
      }

      this.EnsureConnected();
      isolationLevel=level;
    }

    public void Reset(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.Reset();
      }
    }

    public void CancelQuery(IDataStatement statement){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.CancelQuery(statement);
      }
    }

    public virtual SchemaOptions GetStatementFilter(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetStatementFilter();
      }

      // The default list has twelve entries, and lookups against it go through StringUtil.Er. Its
      // spelling and case therefore determine what HasCapability, HasDmlCapability and
      // AdjustResultSet find. It has no UPSERT entry, which HasDmlCapability looks up for flag 8.
      if (statementFilter==null){
        statementFilter=new SchemaOptions();
        statementFilter.I=new string[12]{
          "CREATE",
          "ALTER",
          "DROP",
          "INSERT",
          "UPDATE",
          "DELETE",
          "MERGE",
          "BULKINSERT",
          "BULKUPDATE",
          "BULKDELETE",
          "ORDERBY",
          "LIMIT"
        };
      }

      return statementFilter;
    }

    public IDataAccess GetNext(){
      return null;
    }

    /// <summary>
    /// Before the first OpenConnection, a new empty dictionary is returned on each call and not
    /// stored.
    /// </summary>
    public ArgumentDictionary GetConnectionSettings(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetConnectionSettings();
      }

      if (connectionSettings==null){
        return new ArgumentDictionary();
      }

      return connectionSettings;
    }

    /// <summary>
    /// Needs an open connection. Connection.ServerVersion is split on '.' with StringUtil.eb.
    /// StringUtil.BI turns the first piece into the major and the second into the minor, with 0 for
    /// an absent piece, and the result is cached in serverVersion.
    /// </summary>
    public ServerVersion GetServerVersion(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetServerVersion();
      }

      if (Connection==null){
        throw new DataAccessException("RealDBException", "The connection is not open.");
      }

      if (serverVersion==null){
        string versionText = Connection.ServerVersion;
        string[] array=StringUtil.eb(versionText, true, ".");
        if (array==null||array.Length==0){
          serverVersion=new ServerVersion(0, 0);
        }
        else if (array.Length == 1){
          serverVersion=new ServerVersion(StringUtil.BI(array[0]), 0);
        }
        else {
          serverVersion=new ServerVersion(StringUtil.BI(array[0]), StringUtil.BI(array[1]));
        }
      }

      return serverVersion;
    }

    /// <summary>
    /// A null property becomes an empty string, so the log prefixes built from it still format.
    /// </summary>
    public string GetUserConnectionId(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetUserConnectionId();
      }

      string text=GetConnectionProperty("userconnectionid");
      return text==null?"":text;
    }

    public int GetConnectionId(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetConnectionId();
      }

      return connectionId;
    }

    /// <summary>
    /// Stored for the next OpenConnection; a connection that is already open is not affected.
    /// </summary>
    public virtual void SetConnectionHook(ConnectionHook hook){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.SetConnectionHook(hook);
        return;
      }

      connectionHook=hook;
    }

    public virtual QueryHandler CreateQueryHandler(QueryContext context){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.CreateQueryHandler(context);
      }

      return null;
    }

    public virtual TransactionHandler GetTransactionHandler(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetTransactionHandler();
      }

      return null;
    }

    /// <summary>
    /// Throws when no connection description was given. Otherwise it opens through Connect, but
    /// only while Connection is null.
    /// </summary>
    public void EnsureConnected(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.EnsureConnected();
        return;
      }

      if (dataConnection==null){
        string providerName=this.GetProviderName();
        string format="The '{0}' connection is not opened";
        object[] array=new object[1];
        array[0]=this.GetProviderName();
        throw ErrorFormatter2.S(providerName, format, array);
      }

      if (Connection==null){
        this.Connect();
      }
    }

    /// <summary>
    /// The batch members go through GetBatchManager, which forwards to delegateAccess or builds a
    /// BatchOperationManager on first use.
    /// </summary>
    public void AddBatch(SqlParser parser){
      this.GetBatchManager().AddBatch(parser);
    }

    public void AddBatch(SqlParser parser, QueryParameterCollection parameters){
      this.GetBatchManager().AddBatch(parser, parameters);
    }

    public void ClearBatch(){
      this.GetBatchManager().ClearBatch();
    }

    public int[] ExecuteBatch(){
      return this.GetBatchManager().ExecuteBatch();
    }

    public int GetBatchAffectedRows(int index){
      return this.GetBatchManager().GetBatchAffectedRows(index);
    }

    public System.Exception GetBatchError(int index){
      return this.GetBatchManager().GetBatchError(index);
    }

    public int GetBatchCount(){
      return this.GetBatchManager().GetBatchCount();
    }

    public DbConnection GetDbConnection(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetDbConnection();
      }

      return Connection;
    }

    public ProviderTypeInfo GetDialect(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetDialect();
      }

      return dialect;
    }

    /// <summary>
    /// Walks the capability flags from the lowest. Flag 1 tests CREATE, flag 2 ALTER and flag 4
    /// DROP with StringUtil.Er on the filter list, where a result above -1 passes. Each flag is
    /// cleared after its test (capability &amp;= -2 clears 1, since -2 is ~1), and any other set
    /// bit makes the answer false. The loop stops at the first false. For 5, CREATE and then DROP
    /// are tested; 8 gives false; 0 or a null list gives true.
    /// </summary>
    public bool HasCapability(int capability){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.HasCapability(capability);
      }

      SchemaOptions filter = this.GetStatementFilter();
      if (filter.I==null){
        return true;
      }

      bool flag=true;
      while (flag && capability>0) {
        if ((capability&0x1)>0){
          flag=(StringUtil.Er(filter.I, "CREATE")>-1);
          capability&=-2;
          continue;
        }

        if ((capability&0x2)>0){
          flag=(StringUtil.Er(filter.I, "ALTER")>-1);
          capability&=-3;
          continue;
        }

        if ((capability&0x4)>0){
          flag=(StringUtil.Er(filter.I, "DROP")>-1);
          capability&=-5;
          continue;
        }

        flag=false;
      }

      return flag;
    }

    /// <summary>
    /// Same walk as HasCapability over flags 1, 2, 4, 8 and 16, testing INSERT, UPDATE, DELETE,
    /// UPSERT and MERGE. For example, 16 tests MERGE alone, 3 tests INSERT then UPDATE, and 32
    /// returns false.
    /// </summary>
    public bool HasDmlCapability(int capability){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.HasDmlCapability(capability);
      }

      SchemaOptions filter = this.GetStatementFilter();
      if (filter.I==null){
        return true;
      }

      bool flag=true;
      while (flag && capability>0) {
        if ((capability&0x1)>0){
          flag=(StringUtil.Er(filter.I, "INSERT")>-1);
          capability&=-2;
          continue;
        }

        if ((capability&0x2)>0){
          flag=(StringUtil.Er(filter.I, "UPDATE")>-1);
          capability&=-3;
          continue;
        }

        if ((capability&0x4)>0){
          flag=(StringUtil.Er(filter.I, "DELETE")>-1);
          capability&=-5;
          continue;
        }

        if ((capability&0x8)>0){
          flag=(StringUtil.Er(filter.I, "UPSERT")>-1);
          capability&=-9;
          continue;
        }

        if ((capability&0x10)>0){
          flag=(StringUtil.Er(filter.I, "MERGE")>-1);
          capability&=-17;
          continue;
        }

        flag=false;
      }

      return flag;
    }

    /// <summary>
    /// Returns the same instance when the name fits or the limit is off. Otherwise it returns a
    /// copy with the TruncateName result and the other parts carried over, passing the alias only
    /// when HasAlias is true.
    /// </summary>
    public virtual SqlTable GetLimitedTable(SqlTable table){
      string text=table.GetName();
      if (maxNameLength>0&&text.Length>maxNameLength){
        text=TruncateName(text, maxNameLength);
        if (table.HasAlias()){
          return new SqlTable(table.GetCatalog(), table.GetSchema(), text, table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
        }

        return new SqlTable(table.GetCatalog(), table.GetSchema(), text, (string)null, table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
      }

      return table;
    }

    /// <summary>
    /// InsertOrUpdateRows calls this, so a provider must override it or set a delegate for that
    /// path to complete; the base version throws UnsupportedOperationException.
    /// </summary>
    public virtual void MergeTables(SqlTable source, SqlTable target){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.MergeTables(source, target);
        return;
      }

      string text="The merge operation is not supported in {0} data base.";
      object[] array=new object[1];
      array[0]=this.GetProviderName();
      throw new UnsupportedOperationException(ErrorFormatter2.E(text, array));
    }

    /// <summary>
    /// Builds DROP TABLE, optionally followed by IF EXISTS, then the table's full name. The text is
    /// parsed with the dialect's dN() result and run as command type 1 through
    /// ExecuteQueryNoResult, and any failure is rethrown as a DataAccessException naming the table.
    /// The dialect is read before any EnsureConnected, so a connection must already have been
    /// opened.
    /// </summary>
    public virtual void DropTable(SqlTable table, bool ifExists){
      string text="DROP TABLE " + (ifExists?"IF EXISTS ":"") + table.GetFullName();
      SqlDropStatement dropStatement=new SqlDropStatement(new SqlTokenizer(text), dialect.dN());
      SQLQuery query=new SQLQuery(new SqlParser((SqlStatement)dropStatement), 1);
      try {
        this.ExecuteQueryNoResult(query, null, 0);
      }
      catch (Exception ex){
        throw new DataAccessException("[CDC Destination]", "Failed to drop table '" + table.GetFullName() + "', error: " + StringUtil.ExceptionMessage(ex), ex);
      }
    }

    /// <summary>
    /// The base version returns TEMPORARY whatever the argument.
    /// </summary>
    public virtual string GetTempTableKeyword(bool temporary){
      string result = "TEMPORARY";
      return result;
    }

    /// <summary>
    /// Produces CREATE, the keyword, TABLE, the name and AS (select). With temporary false the
    /// keyword is empty, leaving two spaces after CREATE. The parser is built with
    /// StatementType.UNKNOWN, which is not among ExecuteQuery's non-query types, so the text runs
    /// through ExecuteReader and ExecuteQueryNoResult closes the returned set.
    /// </summary>
    public virtual void CreateTempTable(SqlTable table, string selectSql, string keyColumns, bool temporary){
      string fullName=table.GetFullName();
      string text=(temporary ? GetTempTableKeyword(true) : "");
      string statement = "CREATE " + text + " TABLE " + fullName + " AS (" + selectSql + ")";
      try {
        ExecuteQueryNoResult(new SQLQuery(new SqlParser(statement, (SqlStatement)null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
      }
      catch (Exception ex){
        throw new DataAccessException("[CDC Destination]", "Failed to create the temp table, table: '" + fullName + "', error: " + StringUtil.ExceptionMessage(ex), ex);
      }
    }

    /// <summary>
    /// With key columns k1 and k2, the text reads UPDATE T SET c = v FROM (src) DR WHERE T.k1 =
    /// DR.k1 AND T.k2 = DR.k2. Here T is the table's full name and v is ConvertValue(true, 3, 0),
    /// which the base version returns as the bool unchanged. DeleteMissingRows passes
    /// already-quoted key names.
    /// </summary>
    public virtual string BuildUpdateSql(SqlTable table, string column, string sourceSql, ExpressionList<string> keyColumns){
      string fullName=table.GetFullName();
      SqlTextBuilder sql=new SqlTextBuilder().sK("UPDATE ").sK(fullName).sK(" SET ")
        .sK(column)
        .sK(" = ")
        .sK(ConvertValue(true, 3, 0))
        .sK(" FROM (")
        .sK(sourceSql)
        .sK(") DR WHERE ");
      for (int i=0;i<keyColumns.Tr();i++){
        string name=keyColumns.jC(i);
        if (i>0){
          sql.sK(" AND ");
        }

        sql.sK(fullName).sK(".").sK(name).sK(" = DR.")
          .sK(name);
      }

      string result=sql.ToString();
      return result;
    }

    /// <summary>
    /// The base version returns null, so DeleteMissingRows embeds its select as a derived table
    /// instead of materialising it first.
    /// </summary>
    public virtual SqlTable GetMergeSourceTable(SqlTable table, string sourceSql, ExpressionList<string> keyColumns){
      SqlTable sqlTable=null;
      return sqlTable;
    }

    /// <summary>
    /// Applies the latest surviving version of each key from a temp table to the target; the temp
    /// table must have _cdc_temp_table_row_index as a key column. Target key names form the GROUP
    /// BY, and for each key the highest row index among rows whose _cdatasync_deleted equals the
    /// false literal is kept. Those rows, without the index column, are copied into a randomly
    /// named table, MergeTables merges that table into the target, and it is dropped in finally
    /// with errors ignored.
    /// </summary>
    public virtual void InsertOrUpdateRows(SqlTable tempTable, SqlTable target)
    {
      ColumnInfo[] columns = this.GetColumns(tempTable.GetCatalog(), tempTable.GetSchema(), tempTable.GetName());
      ColumnInfo rowIndexColumn=null;
      foreach (ColumnInfo column in columns)
      {
        if ((column.GetIsKey() && column.GetColumnName().Equals("_cdc_temp_table_row_index")))
        {
          rowIndexColumn=column;
          break;
        }
      }
      if (rowIndexColumn==null)
      {
        throw new DataAccessException("[CDC Destination]", "Cannot find the column: _cdc_temp_table_row_index");
      }
      ColumnInfo[] targetColumns = this.GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName());
      SqlTextBuilder keys = new SqlTextBuilder();
      SqlTextBuilder maxRows;
      SqlTextBuilder selectSql;
      foreach (ColumnInfo column in targetColumns)
      {
        if ((column.GetIsKey()))
        {
          if (keys.I() > 0) 
            keys.sK(", ");
          keys.sK(this.QuoteIdentifier(column.GetColumnName()));
        }
      }
      string text = this.BuildTableName(tempTable);
      string text2 = this.QuoteIdentifier("_cdc_temp_table_row_index");
      // Example: temp rows (index 1, key 5, not deleted), (2, key 5, not deleted) and (3, key 7,
      // deleted) give key 5 its maximum 2 and leave key 7 out, so only row 2 reaches the merge.
      // The false literal is ConvertValue(false, 3, 0).ToString(), which is False with the base
      // ConvertValue.
      maxRows = new SqlTextBuilder().sK("SELECT MAX(").sK(text2).sK(") ")
        .sK(text2)
        .sK(" FROM ")
        .sK(text)
        .sK(" S WHERE S.")
        .sK(this.QuoteIdentifier("_cdatasync_deleted"))
        .sK(" = ")
        .sK(this.ConvertValue(false, 3, 0).ToString())
        .sK(" GROUP BY ")
        .sK(keys.ToString());
      selectSql = new SqlTextBuilder();
      selectSql.sK("SELECT ");
      for (int j = 0; j < columns.Length; j++)
      {
        if ((columns[j].GetColumnName().Equals("_cdc_temp_table_row_index")))
        {
          continue;
        }
        // The row index column is skipped from the select list. The separator is written only
        // once a column has been added.
        if (selectSql.I() > "SELECT ".Length)
        {
          selectSql.sK(", ");
        }
        selectSql.sK("B.").sK(this.QuoteIdentifier(columns[j].GetColumnName()));
      }
      selectSql.sK(" FROM (").sK(maxRows).sK(") A INNER JOIN ")
        .sK(text)
        .sK(" B ON A.")
        .sK(text2)
        .sK(" = B.")
        .sK(text2);
      // The name ends with a random number below 10,000,000 passed through StringUtil.BF. The
      // table is dropped with IF EXISTS before creation, so a leftover table of the same name does
      // not stop the CREATE.
      string tableName = "t_temp_insert_update_" + StringUtil.BF((int)(new Random().NextDouble() * 1E+07));
      SqlTable sqlTable = new SqlTable(target.GetCatalog(), target.GetSchema(), tableName);
      this.DropTable(sqlTable, true);
      this.CreateTempTable(sqlTable, selectSql.ToString(), keys.ToString(), true);
      try
      {
        this.MergeTables(sqlTable, target);
      }
      catch (Exception cause)
      {
        throw new DataAccessException("[CDC Destination]", "Failed to merge the insert and update rows, message: ", cause);
      }
      finally
      {
        try
        {
          this.DropTable(sqlTable, true);
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Marks target rows whose latest temp version is flagged as deleted. The GROUP BY on target
    /// keys takes the highest row index per key over all rows, and the join keeps those rows whose
    /// _cdatasync_deleted equals the true literal; BuildUpdateSql then sets the target's deleted
    /// column where keys match. Example: key 5 with rows (1, not deleted) and (4, deleted) has
    /// maximum 4, which is flagged, so target key 5 is marked. Key 7, whose newest row 3 is not
    /// flagged, is left alone.
    /// </summary>
    public virtual void DeleteMissingRows(SqlTable tempTable, SqlTable target)
    {
      ColumnInfo[] columns = this.GetColumns(tempTable.GetCatalog(), tempTable.GetSchema(), tempTable.GetName());
      ColumnInfo rowIndexColumn=null;
      foreach (ColumnInfo column in columns)
      {
        if ((column.GetIsKey() && column.GetColumnName().Equals("_cdc_temp_table_row_index")))
        {
          rowIndexColumn=column;
          break;
        }
      }
      if (rowIndexColumn == null)
      {
        throw new DataAccessException("[CDC Destination]", "Cannot find the column: _cdc_temp_table_row_index");
      }
      ColumnInfo[] targetColumns = this.GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName());
      SqlTextBuilder keys = new SqlTextBuilder();
      ExpressionList<string> keyColumns = new ExpressionList<string>();
      SqlTextBuilder maxRows;
      SqlTextBuilder selectSql;
      foreach (ColumnInfo column in targetColumns)
      {
        if ((column.GetIsKey()))
        {
          keyColumns.Add(this.QuoteIdentifier(column.GetColumnName()));
          if (keys.I() > 0) 
            keys.sK(", ");
          keys.sK(this.QuoteIdentifier(column.GetColumnName()));
        }
      }
      string text = this.BuildTableName(tempTable);
      string text2 = this.QuoteIdentifier("_cdc_temp_table_row_index");
      maxRows = new SqlTextBuilder().sK("SELECT MAX(").sK(text2).sK(") ")
        .sK(text2)
        .sK(" FROM ")
        .sK(text)
        .sK(" GROUP BY ")
        .sK(keys.ToString());
      selectSql = new SqlTextBuilder();
      selectSql.sK("SELECT ");
      // Here every temp column, the row index included, is selected, so the separator test is
      // simply j > 0.
      for (int j = 0; j < columns.Length; j++)
      {
        if (j > 0)
        {
          selectSql.sK(", ");
        }
        selectSql.sK("B.").sK(this.QuoteIdentifier(columns[j].GetColumnName()));
      }
      string presentedValue = this.QuoteIdentifier("_cdatasync_deleted");
      selectSql.sK(" FROM (").sK(maxRows).sK(") A INNER JOIN ")
        .sK(text)
        .sK(" B ON A.")
        .sK(text2)
        .sK(" = B.")
        .sK(text2)
        .sK(" AND B.")
        .sK(presentedValue)
        .sK(" = ")
        .sK(this.ConvertValue(true, 3, 0).ToString());
      // When an override returns a source table, its built name replaces the select text and the
      // table is dropped in finally. Otherwise the select is embedded as a subquery and nothing is
      // dropped.
      SqlTable sqlTable = this.GetMergeSourceTable(target, selectSql.ToString(), keyColumns);
      string sourceSql = (sqlTable != null) ? this.BuildTableName(sqlTable) : selectSql.ToString();
      string query = this.BuildUpdateSql(target, presentedValue, sourceSql, keyColumns);
      try
      {
        this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(query, (SqlStatement)null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
      }
      catch (Exception cause)
      {
        throw new DataAccessException("[CDC Destination]", "Failed to merge the delete rows, message: ", cause);
      }
      finally
      {
        try
        {
          if (sqlTable != null)
          {
            this.DropTable(sqlTable, true);
          }
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// The base versions of the temp-table copy and both upsert steps throw
    /// UnsupportedOperationException naming the provider; providers override them or set a
    /// delegate.
    /// </summary>
    public virtual SqlTable CreateTempTableFrom(SqlTable source, SqlTable target, bool temporary, QueryContext context){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.CreateTempTableFrom(source, target, temporary, context);
      }

      string text="The create temp table operation is not supported in {0} data base.";
      object[] array=new object[1];
      array[0]=this.GetProviderName();
      throw new UnsupportedOperationException(ErrorFormatter2.E(text, array));
    }

    public virtual DbCommand PrepareUpsertCommand(SqlTable table, ColumnInfo[] columns, out System.Data.DataTable dataTable){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.PrepareUpsertCommand(table, columns, out dataTable);
      }

      string text="'{0}' operation is not supported in '{1}' database.";
      object[] array=new object[2];
      array[0]="Prepare Upsert Statement";
      array[1]=this.GetProviderName();
      throw new UnsupportedOperationException(ErrorFormatter2.E(text, array));
    }

    public virtual void SetUpsertParameters(System.Data.DataTable dataTable, object[] values){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.SetUpsertParameters(dataTable, values);
        return;
      }

      string text="'{0}' operation is not supported in '{1}' database.";
      object[] array=new object[2];
      array[0]="Set Upsert Statement Parameters";
      array[1]=this.GetProviderName();
      throw new UnsupportedOperationException(ErrorFormatter2.E(text, array));
    }

    /// <summary>
    /// Lets queryModifier rewrite the parsed statement, then builds SQL with a clone of
    /// rebuildOptions that has limit and offset enabled. That SQL is parsed again and handed to the
    /// dialect's Qe call. Cloning keeps the shared options unchanged. rebuildOptions must already
    /// exist, so this needs a prior OpenConnection.
    /// </summary>
    public virtual string BuildSqlText(SqlStatement statement){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.BuildSqlText(statement);
      }

      SqlParser parser=new SqlParser(statement);
      if (queryModifier!=null){
        queryModifier.Modify(parser);
      }

      SqlBuilder builder=SqlBuilder.CreateBuilder();
      RebuildOptions options=rebuildOptions.Clone();
      options.SetUseLimit(true);
      options.SetUseOffset(true);
      builder.SetBuildOptions(options);
      builder.SetStatement(parser.GetStatement());
      string sql=builder.Build();
      return dialect.Qe(SqlParser.Parse(sql));
    }

    /// <summary>
    /// Messages get a prefix with the user connection id and the provider name. LogError passes its
    /// args on for the logger to format, while LogMessage passes none. Without a logger on
    /// dataConnection, the message is dropped.
    /// </summary>
    public void LogMessage(string message, int level){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.LogMessage(message, level);
        return;
      }

      LogWithLogger(level, "[" + this.GetUserConnectionId() + "|Q-Id]\t", "[RealDB:" + this.GetProviderName() + "] " + message, (string[])null);
    }

    public void LogError(int level, string message, string[] args){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.LogError(level, message, args);
        return;
      }

      LogWithLogger(level, "[" + this.GetUserConnectionId() + "|Q-Id]\t", "[RealDB:" + this.GetProviderName() + "] " + message, args);
    }

    public void LogWithLogger(int level, string prefix, string message, string[] args){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.LogWithLogger(level, prefix, message, args);
        return;
      }

      if (dataConnection!=null && dataConnection.GetLogger()!=null){
        dataConnection.GetLogger().Log(level, prefix, message, args);
      }
    }

    /// <summary>
    /// The base versions of LockTables and UnlockTables throw; table locking needs an override or a
    /// delegate.
    /// </summary>
    public virtual void LockTables(ExpressionList<SqlTable> tables, int mode){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.LockTables(tables, mode);
        return;
      }

      throw new UnsupportedOperationException("Locking tables is not supported.");
    }

    public virtual void UnlockTables(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        access.UnlockTables();
        return;
      }

      throw new UnsupportedOperationException("Unlocking tables is not supported.");
    }

    /// <summary>
    /// The base version returns an empty list, which leaves every column unflagged as a key in
    /// BuildColumnInfo and in the sys_tablecolumns lookup when that lookup asks for names.
    /// </summary>
    internal virtual ExpressionList<string> GetColumnNames(string catalog, string schema, string table){
      ExpressionList<string> names= new ExpressionList<string>();
      return names;
    }

    protected internal ResultReader ExecuteReaderQuery(string sql, QueryParameterCollection parameters){
      DbCommand dbCommand=Connection.CreateCommand();
      dbCommand.CommandText=sql;
      if (transaction!=null){
        dbCommand.Transaction=transaction;
      }

      PropertyInfo property=dbCommand.GetType().GetProperty("BindByName", BindingFlags.Instance | BindingFlags.Public);
      if (property!=null){
        property.SetValue(dbCommand, true, null);
      }

      SetCommandTimeout(dbCommand, commandTimeout);
      if (parameters!=null&&parameters.Size()>0){
        for (int i=0;i<parameters.Size();i++){
          AddQueryParam(dbCommand, parameters.Get(i), i + 1);
        }
      }

      DbDataReader dbDataReader=dbCommand.ExecuteReader();
      return new ResultReader(dbDataReader);
    }

    /// <summary>
    /// The Tables restrictions are catalog, schema, table name and type. The name slot is left null
    /// so every name is returned, and the type slot is BASE TABLE or VIEW.
    /// </summary>
    protected internal virtual TableInfo[] GetTablesOfType(string catalog, string schema, bool isTable)
    {
      string[] restrictions = new string[4];
      restrictions[0] = catalog;
      restrictions[1] = schema;
      restrictions[3] = isTable ? "BASE TABLE" : "VIEW";
      ResultReader reader = new ResultReader(this.Connection.GetSchema("Tables", restrictions));
      return this.ReadTables(reader, catalog, schema, isTable);
    }

    /// <summary>
    /// Entries of first keep their positions and those of second follow them.
    /// </summary>
    protected internal TableInfo[] ConcatTables(TableInfo[] first, TableInfo[] second){
      TableInfo[] array=new TableInfo[first.Length + second.Length];
      for (int i=0;i<first.Length;i++){
        array[i]=first[i];
      }

      for (int i=0;i<second.Length;i++){
        array[first.Length + i]=second[i];
      }

      return array;
    }

    /// <summary>
    /// Code 17, which MapClrTypeName gives TimeSpan, is read as a string and converted with
    /// TimeSpanValue.x; every other code is read with GetValue.
    /// </summary>
    protected internal virtual object ReadValue(IDataReader reader, int index, int dataType){
      if (dataType==17){
        return TimeSpanValue.x(reader.GetString(index));
      }

      return reader.GetValue(index);
    }

    /// <summary>
    /// Starts from the dialect's Qr() options and sets the two identifier-case flags from
    /// properties, both defaulting to false. OpenConnection and the batch manager each call it, and
    /// NormalizeIdentifier reads the flags.
    /// </summary>
    protected internal virtual RebuildOptions CreateRebuildOptions(){
      RebuildOptions options=dialect.Qr();
      options.SetStoresLowercaseIdentifiers(StringUtil.ParseBoolean(GetConnectionProperty("storeslowercaseidentifiers"), false));
      options.SetStoresUpperCaseIdentifiers(StringUtil.ParseBoolean(GetConnectionProperty("storesuppercaseidentifiers"), false));
      return options;
    }

    /// <summary>
    /// Turns a reader's schema table into one MetaInfo per field. Optional schema-table columns are
    /// probed with Columns.IndexOf before being read, because DataRow throws for a column the table
    /// does not have; BaseCatalogName is read inside a try block for the same reason. The as-string
    /// casts turn DBNull into null.
    /// </summary>
    protected internal virtual ExpressionList<MetaInfo> BuildMetaInfos(IDataReader reader, SqlStatement statement){
      System.Data.DataTable schemaTable=reader.GetSchemaTable();
      int fieldCount=reader.FieldCount;
      ExpressionList<MetaInfo> metaInfos=new ExpressionList<MetaInfo>();
      for (int i=0;i<fieldCount;i++){
        int ordinal=i;
        DataRow row=schemaTable.Rows[ordinal];
        string catalog=null;
        try {
          catalog=row["BaseCatalogName"] as string;
        }
        catch (Exception){
        }

        string schema=row["BaseSchemaName"] as string;
        string table=null;
        string alias=null;
        // The parsed statement supplies the table only when its column count equals the reader's
        // field count; then table and alias come from GetSourceTable for the same position.
        // Otherwise BaseTableName and then TableName are tried, and the alias is set to the table
        // name.
        if (statement!=null && statement.GetColumns()!=null && statement.GetColumns().Size()==fieldCount){
          SqlTable sourceTable=GetSourceTable(statement, i);
          if (sourceTable!=null){
            table=sourceTable.GetName();
            alias=sourceTable.GetAlias();
          }
        }

        if (table==null){
          try {
            table=row["BaseTableName"] as string;
          }
          catch {
            try {
              table=row["TableName"] as string;
            }
            catch {
            }
          }

          alias=table;
        }

        string columnName=row["ColumnName"] as string;
        bool isKey=schemaTable.Columns.IndexOf("IsKey") > -1 ? ToBoolOrDefault(row["IsKey"], false) : false;
        int dataType=16;
        // Type code: a DataType entry is mapped with MapClrTypeName. When that entry is DBNull,
        // DataTypeName goes through MapSqlTypeName, and when both are DBNull the code stays 16.
        if (DBNull.Value.Equals(row["DataType"])){
          if (DBNull.Value.Equals(row["DataTypeName"])){
            dataType=16;
          }
          else{
            dataType=this.MapSqlTypeName((string)row["DataTypeName"]);
          }
        }
        else{
          Type type=(Type)row["DataType"];
          dataType=this.MapClrTypeName(type);
        }

        // The annotation type name comes from SqlTypeMapper.D, except code 9 (what MapClrTypeName
        // gives Guid), which is written as UUID.
        string typeName=SqlTypeMapper.D(dataType);
        if (dataType==9){
          typeName="UUID";
        }

        ExpressionList<string> annotations=new ExpressionList<string>();
        annotations.Add("SystemDataType");
        annotations.Add(typeName);
        // When the schema table lacks the column or holds DBNull, the ordinal defaults to the
        // field position, sizes default to 0, and nullability defaults to the opposite of the key
        // flag.
        metaInfos.Add(new MetaInfo(schemaTable.Columns.IndexOf("Ordinal") > -1 ? ToInt32OrDefault(row["Ordinal"], ordinal) : ordinal, catalog, schema, table, alias, columnName, columnName, dataType, 0, schemaTable.Columns.IndexOf("ColumnSize") > -1 ? ToInt32OrDefault(row["ColumnSize"], 0) : 0, schemaTable.Columns.IndexOf("NumericPrecision") > -1 ? ToInt32OrDefault(row["NumericPrecision"], 0) : 0, schemaTable.Columns.IndexOf("NumericScale") > -1 ? ToInt32OrDefault(row["NumericScale"], 0) : 0, false, false, false, schemaTable.Columns.IndexOf("IsNullable") > -1 ? ToBoolOrDefault(row["IsNullable"], !isKey) : !isKey, schemaTable.Columns.IndexOf("IsReadOnly") > -1 ? ToBoolOrDefault(row["IsReadOnly"], false) : false, isKey, schemaTable.Columns.IndexOf("IsAutoIncrement") > -1 ? ToBoolOrDefault(row["IsAutoIncrement"], false) : false, null, null, annotations));
      }

      return metaInfos;
    }

    /// <summary>
    /// AddParameter passes each name through this hook, so a provider can change it; the base
    /// version returns it as given.
    /// </summary>
    protected internal virtual string GetParameterName2(string name){
      return name;
    }

    /// <summary>
    /// Reads the column in 4096-byte chunks, advancing the offset by what GetBytes returned, until
    /// GetBytes returns 0. A 10,000-byte value is read as 4096, 4096 and 1808 bytes, then 0. DBNull
    /// gives null rather than an empty array.
    /// </summary>
    protected internal byte[] ReadBytes(IDataReader reader, int index){
      if (reader.IsDBNull(index)){
        return null;
      }

      MemoryStream stream=new MemoryStream();
      byte[] buffer=new byte[4096];
      long offset=0L;
      long read=reader.GetBytes(index, offset, buffer, 0, 4096);
      while (read>0L){
        stream.Write(buffer, 0, (int)read);
        offset+=read;
        read=reader.GetBytes(index, offset, buffer, 0, 4096);
      }

      return stream.ToArray();
    }

    /// <summary>
    /// CreateDataAdapter finds this through RowUpdatedAttribute and binds it to the adapter's
    /// RowUpdated event. Each event adds its RecordsAffected to affectedCount; an event with Errors
    /// also appends a message with the running count to updateErrors, which ExecuteBatch turns into
    /// an exception.
    /// </summary>
    [RowUpdated]
    protected internal void OnRowUpdated(object sender, RowUpdatedEventArgs args){
      this.affectedCount += args.RecordsAffected;
      if (args.Errors!=null){
        if (this.updateErrors==null){
          this.updateErrors=new SqlTextBuilder();
        }

        string format="Updating Row is failed. ERROR: {0}, AffectedCount: {1}";
        string[] array=new string[2];
        array[0]=args.Errors.Message;
        array[1]=this.affectedCount.ToString();
        this.updateErrors.sK(StringUtil.Format(format, array));
      }
    }

    /// <summary>
    /// A parser that holds a statement is used alone; otherwise SqlParser.ParseAll is given the
    /// GetOriginal() text. Stored-procedure text becomes a quoted name through BuildTableName, a
    /// parsed statement goes through BuildSqlText, and text that failed to parse or has no
    /// statement is passed on as written. Parts are joined with ';', so for two parts where the
    /// second failed to parse, the result is the rebuilt first part, ';', then the second part's
    /// own text.
    /// </summary>
    protected internal string ResolveSqlText(SQLQuery query){
      SqlTextBuilder sql=new SqlTextBuilder();
      SqlParser parser=query.GetQuery();
      SqlParser[] parsers;
      if (parser.GetStatement()!=null){
        SqlParser[] single=new SqlParser[1];
        single[0]=parser;
        parsers=single;
      }
      else{
        parsers=SqlParser.ParseAll(parser.GetOriginal());
      }

      this.LogMessage("Invoking resolveSQLText. SQL: " + parser.GetOriginal(), InfoLevel);
      for (int i=0;i<parsers.Length;i++){
        string value=null;
        if (query.GetCommandType()==4){
          value=parsers[i].GetOriginal();
          string[] parts=SqlParameterParser.D(new SqlTokenizer(value));
          SqlTable table;
          // The name parts from SqlParameterParser.D are mapped by count. Three give catalog,
          // schema and name; two give schema and name; any other count uses the first part as the
          // name. In the two- and one-part cases the last part is also passed as the fourth
          // argument.
          if (parts.Length==3){
            table=new SqlTable(parts[0], parts[1], parts[2]);
          }
          else if (parts.Length==2){
            table=new SqlTable((string)null, parts[0], parts[1], parts[1]);
          }
          else{
            table=new SqlTable((string)null, (string)null, parts[0], parts[0]);
          }

          value=this.BuildTableName(table);
        }
        else if (parsers[i].GetFailedParseException()==null){
          if (parsers[i].GetStatement()!=null){
            value=this.BuildSqlText(parsers[i].GetStatement());
          }
          else{
            value=parsers[i].GetOriginal();
          }
        }
        else{
          value=parsers[i].GetOriginal();
        }

        if (i>0){
          sql.sK(";");
        }

        sql.sK(value);
      }

      LogMessage("Success build query string. SQL:" + sql.ToString(), InfoLevel);
      return sql.ToString();
    }

    /// <summary>
    /// Trims and upper-cases when the rebuild options store upper-case identifiers, else trims and
    /// lower-cases when they store lower-case. With neither flag the value is returned untouched,
    /// so " Orders " keeps its spaces. Needs rebuildOptions from OpenConnection.
    /// </summary>
    protected internal string NormalizeIdentifier(string identifier){
      if (!StringUtil.BH(identifier)){
        if (rebuildOptions.GetStoresUpperCaseIdentifiers()){
          identifier=identifier.Trim().ToUpper();
        }
        else if (rebuildOptions.GetStoresLowercaseIdentifiers()){
          identifier=identifier.Trim().ToLower();
        }
      }

      string result=identifier;
      return result;
    }

    /// <summary>
    /// Returns null when no connection description is set, so the ParseBoolean and ToInt callers
    /// fall back to their defaults.
    /// </summary>
    protected internal string GetConnectionProperty(string name){
      if (dataConnection!=null){
        return dataConnection.GetConnectionProperty(name);
      }

      return null;
    }

    /// <summary>
    /// Collects distinct catalog names, skipping those flagged by the StringUtil.BH check and
    /// repeats already seen; only newly added names are logged. The reader is released with its P
    /// call in finally, with release errors ignored. A null reader leaves the name list empty
    /// before CatalogInfo.Build.
    /// </summary>
    protected internal CatalogInfo[] ReadCatalogs(ResultReader reader){
      ExpressionList<string> catalogs= new ExpressionList<string>();
      if (reader!=null){
        try {
          while (reader.S()) {
            string text=this.GetCatalogName2(reader);
            if (StringUtil.BH(text)||catalogs.Contains(text)){
              continue;
            }

            string format="CatalogInfo Catalog:{0}";
            string[] array=new string[1];
            array[0]=text;
            LogMessage(StringUtil.Format(format, array), InfoLevel);
            catalogs.Add(text);
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getCatalogs. CatalogCount:" + catalogs.Tr(), InfoLevel);
      return CatalogInfo.Build(catalogs.W(typeof(string)));
    }

    /// <summary>
    /// Keeps one entry per catalog and schema pair by comparing each new row with the entries
    /// already kept in a linear scan. Rows for which BuildSchemaInfo returns null are skipped.
    /// </summary>
    protected internal SchemaInfo[] ReadSchemas(ResultReader reader, string catalog){
      ExpressionList<SchemaInfo> schemas=new ExpressionList<SchemaInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            SchemaInfo schemaInfo=this.BuildSchemaInfo(reader, catalog);
            if (schemaInfo==null){
              continue;
            }

            bool flag=false;
            for (int i=0;i<schemas.Tr();i++){
              SchemaInfo schemaInfo2=schemas.jC(i);
              if (StringUtil.EX(schemaInfo.GetCatalogName(), schemaInfo2.GetCatalogName()) && StringUtil.EX(schemaInfo.GetSchemaName(), schemaInfo2.GetSchemaName())){
                string format="SchemaInfo Catalog:{0}, Schema:{1}";
                string[] array=new string[2];
                array[0]=schemaInfo.GetCatalogName();
                array[1]=schemaInfo.GetSchemaName();
                LogMessage(StringUtil.Format(format, array), InfoLevel);
                flag=true;
              }
            }

            if (!flag){
              schemas.Add(schemaInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getSchemas. SchemaCount:" + schemas.Tr(), InfoLevel);
      return schemas.W(typeof(SchemaInfo));
    }

    /// <summary>
    /// Each row's own catalog and schema, rather than the filter arguments, are passed to
    /// BuildTableInfo; null results are skipped.
    /// </summary>
    protected internal TableInfo[] ReadTables(ResultReader reader, string catalog, string schema, bool isTable){
      string[] args=new string[3];
      args[0]=catalog;
      args[1]=schema;
      args[2]=string.Concat(isTable);
      LogMessage(StringUtil.Format("Invoking getTables({0}, {1}, {2})", args), InfoLevel);
      ExpressionList<TableInfo> tables= new ExpressionList<TableInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            string text = this.GetCatalogName2(reader);
            string text2=this.GetSchemaName2(reader);
            TableInfo tableInfo=this.BuildTableInfo(reader, text, text2, isTable);
            if (tableInfo!=null){
              string format="TableInfo Catalog:{0}, Schema:{1}, Name:{2}";
              string[] array=new string[3];
              array[0]=tableInfo.GetCatalogName();
              array[1]=tableInfo.GetSchemaName();
              array[2]=tableInfo.GetTableName();
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              tables.Add(tableInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getTables. tableCount:" + tables.Tr(), InfoLevel);
      return tables.W(typeof(TableInfo));
    }

    /// <summary>
    /// The row's catalog and schema and the caller's table are passed to BuildColumnInfo. Null
    /// results are dropped, and the rest are logged with type, size, precision and scale before
    /// being kept.
    /// </summary>
    protected internal ColumnInfo[] ReadColumns(ResultReader reader, ExpressionList<string> keyColumns, string catalog, string schema, string table){
      ExpressionList<ColumnInfo> columns=new ExpressionList<ColumnInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            string text=this.GetCatalogName2(reader);
            string text2=this.GetSchemaName2(reader);
            ColumnInfo columnInfo=this.BuildColumnInfo(reader, keyColumns, text, text2, table);
            if (columnInfo!=null){
              string format="ColumnInfo Name:{0}, TypeName:{1}, TypeCode:{2}, Size:{3}, Precision:{4}, Scale:{5}";
              string[] array=new string[6];
              array[0]=columnInfo.GetColumnName();
              array[1]=columnInfo.GetDataTypeName();
              array[2]=string.Concat(columnInfo.GetDataType());
              array[3]=string.Concat(columnInfo.GetColumnSize());
              array[4]=string.Concat(columnInfo.GetPrecision());
              array[5]=string.Concat(columnInfo.GetScale());
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              columns.Add(columnInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getColumns. columnCount:" + columns.Tr(), InfoLevel);
      return columns.W(typeof(ColumnInfo));
    }

    /// <summary>
    /// The catalog argument is overwritten with each row's GetProcedureCatalog value. A procedure
    /// name, when given, is matched per row with StringUtil.EX, because the GetSchema call sent
    /// only catalog and schema.
    /// </summary>
    protected internal SpInfo[] ReadProcedures(ResultReader reader, string catalog, string schema, string procedure){
      ExpressionList<SpInfo> procedures=new ExpressionList<SpInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            catalog=this.GetProcedureCatalog(reader);
            SpInfo spInfo=this.BuildSpInfo(reader, catalog, schema);
            if (spInfo!=null && (StringUtil.BH(procedure)||StringUtil.EX(spInfo.GetProcedureName(), procedure))){
              string format="SpInfo Catalog:{0}, Schema:{1}, Name:{2}";
              string[] array=new string[3];
              array[0]=spInfo.GetCatalogName();
              array[1]=spInfo.GetSchemaName();
              array[2]=spInfo.GetProcedureName();
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              procedures.Add(spInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getProcedures. Count:" + procedures.Tr(), InfoLevel);
      return procedures.W(typeof(SpInfo));
    }

    /// <summary>
    /// Rows are kept in reader order with no name filter, because the GetSchema call already
    /// restricted by procedure.
    /// </summary>
    protected internal SpParameterInfo[] ReadProcedureParameters(ResultReader reader, string catalog, string schema, string procedure){
      ExpressionList<SpParameterInfo> parameters=new ExpressionList<SpParameterInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            catalog=this.GetProcedureCatalog(reader);
            SpParameterInfo spParameterInfo=this.BuildSpParameterInfo(reader, catalog, schema, procedure);
            if (spParameterInfo!=null){
              string format="SpParameterInfo SpName:{0}, Name:{1}, TypeName:{2}, TypeCode:{3}";
              string[] array=new string[4];
              array[0]=spParameterInfo.GetProcedureName();
              array[1]=spParameterInfo.GetParameterName();
              array[2]=spParameterInfo.GetDataTypeName();
              array[3]=string.Concat(spParameterInfo.GetDataType());
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              parameters.Add(spParameterInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getProcedureParameters. Count:" + parameters.Tr(), InfoLevel);
      return parameters.W(typeof(SpParameterInfo));
    }

    /// <summary>
    /// Same row loop and reader release as the other readers. Null results from BuildPrimaryKeyInfo
    /// are skipped, and ReadForeignKeys below follows the same pattern.
    /// </summary>
    protected internal PrimaryKeyInfo[] ReadPrimaryKeys(ResultReader reader, string catalog, string schema){
      ExpressionList<PrimaryKeyInfo> keys=new ExpressionList<PrimaryKeyInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            PrimaryKeyInfo primaryKeyInfo=this.BuildPrimaryKeyInfo(reader, catalog, schema);
            if (primaryKeyInfo!=null){
              string format="PrimaryKeyInfo Catalog:{0}, Schema:{1}, TableName:{2}, ColumnName: {3}, PKName: {4}, KeySeq: {5}. ";
              string[] array=new string[6];
              array[0]=primaryKeyInfo.GetCatalogName();
              array[1]=primaryKeyInfo.GetSchemaName();
              array[2]=primaryKeyInfo.GetTableName();
              array[3]=primaryKeyInfo.GetColumnName();
              array[4]=primaryKeyInfo.GetKeyName();
              array[5]=string.Concat(primaryKeyInfo.GetKeySeq());
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              keys.Add(primaryKeyInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getPrimaryKeysFromResultSet. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(PrimaryKeyInfo));
    }

    protected internal ForeignKeyInfo[] ReadForeignKeys(ResultReader reader, string catalog, string schema){
      ExpressionList<ForeignKeyInfo> keys=new ExpressionList<ForeignKeyInfo>();
      if (reader!=null){
        try {
          while (reader.S()) {
            ForeignKeyInfo foreignKeyInfo=this.BuildForeignKeyInfo(reader, catalog, schema);
            if (foreignKeyInfo!=null){
              string format="ForeignKeyInfo KeySeq: {0}, PKCatalog: {1}, PKSchema: {2}, PKTable: {3}, PKColumn: {4}, FKCatalog: {5}, FKSchema: {6}, FKTable: {7}, FKColumn: {8}, PKName: {9}, FKName: {10}";
              string[] array=new string[11];
              array[0]=string.Concat(foreignKeyInfo.GetKeySeq());
              array[1]=foreignKeyInfo.GetPkCatalogName();
              array[2]=foreignKeyInfo.GetPkSchemaName();
              array[3]=foreignKeyInfo.GetPkTableName();
              array[4]=foreignKeyInfo.GetPkColumnName();
              array[5]=foreignKeyInfo.GetFkCatalogName();
              array[6]=foreignKeyInfo.GetFkSchemaName();
              array[7]=foreignKeyInfo.GetFkTableName();
              array[8]=foreignKeyInfo.GetFkColumnName();
              array[9]=foreignKeyInfo.GetPkName();
              array[10]=foreignKeyInfo.GetFkName();
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              keys.Add(foreignKeyInfo);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getPrimaryKeysFromResultSet. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(ForeignKeyInfo));
    }

    /// <summary>
    /// Each row is one index column, so a two-column index gives two entries with the same
    /// index_name. The remaining IndexInfo arguments are fixed values. GetIndexes calls this only
    /// with a non-null reader.
    /// </summary>
    protected internal IndexInfo[] ReadIndexes(ResultReader reader, string catalog, string schema){
      ExpressionList<IndexInfo> indexes=new ExpressionList<IndexInfo>();
      while (reader.S()) {
        IndexInfo item=new IndexInfo(reader.J("table_catalog"), reader.J("table_schema"), reader.J("table_name"), reader.J("index_name"), reader.J("column_name"), true, true, 3, "A", 0, null);
        indexes.Add(item);
      }

      LogMessage("Success getIndexes. Count:" + indexes.Tr(), InfoLevel);
      return indexes.W(typeof(IndexInfo));
    }

    /// <summary>
    /// Reads the KEY_SEQ, PK_NAME, TABLE_CAT, TABLE_SCHEM, TABLE_NAME and COLUMN_NAME columns of
    /// the row.
    /// </summary>
    protected internal virtual PrimaryKeyInfo BuildPrimaryKeyInfo(ResultReader reader, string catalog, string schema){
      PrimaryKeyInfo primaryKeyInfo=new PrimaryKeyInfo(reader.F("KEY_SEQ"), reader.J("PK_NAME"), reader.J("TABLE_CAT"), reader.J("TABLE_SCHEM"), reader.J("TABLE_NAME"), reader.J("COLUMN_NAME"), null);
      return primaryKeyInfo;
    }

    /// <summary>
    /// Reads KEY_SEQ, the primary-key side and foreign-key side catalog, schema, table and column
    /// names, both key names, and DEFERRABILITY from the row.
    /// </summary>
    protected internal virtual ForeignKeyInfo BuildForeignKeyInfo(ResultReader reader, string catalog, string schema){
      ForeignKeyInfo foreignKeyInfo=new ForeignKeyInfo(reader.F("KEY_SEQ"), reader.J("PKTABLE_CAT"), reader.J("PKTABLE_SCHEM"), reader.J("PKTABLE_NAME"), reader.J("PKCOLUMN_NAME"), reader.J("FKTABLE_CAT"), reader.J("FKTABLE_SCHEM"), reader.J("FKTABLE_NAME"), reader.J("FKCOLUMN_NAME"), reader.J("PK_NAME"), reader.J("FK_NAME"), reader.Y("DEFERRABILITY"), null);
      return foreignKeyInfo;
    }

    /// <summary>
    /// Collects key column names through GetColumnNameFromRow, skipping those flagged by
    /// StringUtil.BH. It returns the list itself rather than an array, which is the form
    /// BuildColumnInfo takes.
    /// </summary>
    protected internal ExpressionList<string> ReadPrimaryKeyNames(ResultReader reader, string catalog, string schema, string table){
      ExpressionList<string> names=new ExpressionList<string>();
      if (reader!=null){
        try {
          while (reader.S()) {
            string text=this.GetColumnNameFromRow(reader, catalog, schema, table);
            if (!StringUtil.BH(text)){
              LogMessage("PrimaryKey: " + text, InfoLevel);
              names.Add(text);
            }
          }
        }
        finally {
          try {
            reader.P();
          }
          catch (Exception){
          }
        }
      }

      LogMessage("Success getPrimaryKeys. Count:" + names.Tr(), InfoLevel);
      return (names);
    }

    /// <summary>
    /// Same mapping as GetParameterDirection: IN gives 1, OUT 4, INOUT or IN/OUT 2, and anything
    /// else 0.
    /// </summary>
    protected internal int GetParameterMode(string mode){
      if (StringUtil.NameEquals("IN", mode)){
        return 1;
      }

      if (StringUtil.NameEquals("OUT", mode)){
        return 4;
      }

      if (StringUtil.NameEquals("INOUT", mode)||StringUtil.NameEquals("IN/OUT", mode)){
        return 2;
      }

      return 0;
    }

    /// <summary>
    /// Returns false unless the dialect's v() call with dummy arguments yields text and Qw() yields
    /// a required version. Then the server's major must exceed the required major, or equal it with
    /// a minor at least as high: server 12.1 against 12.0 passes, and 11.9 against 12.0 fails. A
    /// parse failure, or a version with fewer pieces than the indexes read, throws inside the try
    /// block and gives false.
    /// </summary>
    protected internal bool IsServerVersionSupported(){
      string text=dialect.v("dummy", "dummy", new ExpressionList<string>(), new int[0]);
      if (!StringUtil.BH(text)){
        try {
          string text2=dialect.Qw();
          if (text2==null){
            return false;
          }

          string versionText=Connection.ServerVersion;
          string[] array=StringUtil.eb(versionText, true, ".");
          string[] array2=StringUtil.eb(text2, true, ".");
          int num=StringUtil.BI(array[0]);
          int num2=StringUtil.BI(array2[0]);
          if (num>num2){
            return true;
          }

          if (num==num2 && StringUtil.BI(array[1])>=StringUtil.BI(array2[1])){
            return true;
          }

          return false;
        }
        catch (Exception){
          return false;
        }
      }

      return false;
    }

    /// <summary>
    /// Uses the shared rebuildOptions directly, so the quoting and case flags from
    /// CreateRebuildOptions apply.
    /// </summary>
    protected internal virtual string BuildTableName(SqlTable table){
      SqlBuilder sqlBuilder=SqlBuilder.CreateBuilder();
      sqlBuilder.SetBuildOptions(rebuildOptions);
      string result=sqlBuilder.BuildTable(table);
      return result;
    }

    protected internal string QuoteIdentifier(string identifier){
      string result=rebuildOptions.QuoteIdentifierWithDot(identifier);
      return result;
    }

    /// <summary>
    /// Verbosity is parsed as an integer with ErrorLevel (1) as the default; a DataAccessException
    /// raised while parsing also leaves 1.
    /// </summary>
    protected internal virtual IQueryCache CreateLogger(){
      string text=this.dataConnection.GetConnectionProperty("Verbosity");
      int num=ErrorLevel;
      if (!StringUtil.BH(text)){
        try {
          num=StringUtil.ToInt(text, num);
        }
        catch (DataAccessException){
        }
      }

      return new CacheLogger(this, this.dataConnection.GetLogger(), num);
    }

    /// <summary>
    /// Only sys_datatypes counts as a system table here; ExecuteQuery routes selects from it to
    /// ExecuteMetadataQuery.
    /// </summary>
    protected internal virtual bool IsSystemTable(string tableName){
      return StringUtil.EX(tableName, "sys_datatypes");
    }

    /// <summary>
    /// Accepts exactly SELECT * from a plain sys_datatypes table: no nested query, no join, and one
    /// column that is a wildcard. Each failing check throws the same message quoting the query, and
    /// another system table name throws a separate message. The rows come from typeInfos, so
    /// parameters and behavior do not change the result.
    /// </summary>
    protected internal virtual IResultSet ExecuteMetadataQuery(SqlParser parser, QueryParameterCollection parameters, int behavior){
      SqlQueryStatement select=parser.GetSelect();
      if (select == null)
      {
        throw ErrorFormatter2.S(this.GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", new object[]
        {
          parser.GetOriginal()
        });
      }
      SqlTable table=select.GetTable();
      if (table.IsNestedQueryTable() || table.GetJoin() != null)
      {
        throw ErrorFormatter2.S(this.GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", new object[]
        {
          parser.GetOriginal()
        });
      }
      SqlCollection<SqlColumn> columns=select.GetColumns();
      if (columns.Size()!=1)
      {
        throw ErrorFormatter2.S(this.GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", new object[]
        {
          parser.GetOriginal()
        });
      }
      SqlColumn column=columns.Get(0);
      if (!(column is SqlWildcardColumn))
      {
        throw ErrorFormatter2.S(this.GetProviderName(), "The '{0}' metadata query does not support. Such as SELECT * FROM sys_datatypes.", new object[]
        {
          parser.GetOriginal()
        });
      }
      if (StringUtil.EX(table.GetName(), "sys_datatypes"))
      {
        return BuildTypeInfoResultSet(this.typeInfos);
      }
      throw ErrorFormatter2.S(this.GetProviderName(), "The '{0}' system table does not support.", new object[]
      {
        table.GetName()
      });
    }

    /// <summary>
    /// Builds twelve type entries in a fixed order, which becomes the row order of sys_datatypes.
    /// Each entry's C value is the code that MapTypeNameToCode pairs with the name stored in M
    /// (VARCHAR 16, BIT 3, TIME 17, TIMESTAMP 6 and so on), and FilterTypeInfos relies on this when
    /// it falls back to matching by code. DECIMAL is the only entry with X false and with e and Q
    /// set.
    /// </summary>
    protected internal virtual ColumnItem BuildTypeInfoList(){
      ColumnItem list=new ColumnItem();
      TypeInfo varcharType = new TypeInfo();
      varcharType.M="VARCHAR";
      varcharType.C=16;
      varcharType.O=4000;
      varcharType.r="VARCHAR";
      varcharType.i=null;
      varcharType.u="VARCHAR";
      varcharType.c=true;
      varcharType.X=true;
      varcharType.e=null;
      varcharType.Q=null;
      list.Add(varcharType);
      TypeInfo bitType = new TypeInfo();
      bitType.M="BIT";
      bitType.C=3;
      bitType.O=1;
      bitType.r="BIT";
      bitType.i=null;
      bitType.u="BIT";
      bitType.c=true;
      bitType.X=true;
      bitType.e=null;
      bitType.Q=null;
      list.Add(bitType);
      TypeInfo binaryType = new TypeInfo();
      binaryType.M="BINARY";
      binaryType.C=1;
      binaryType.O=2147483647;
      binaryType.r="BINARY({0})";
      binaryType.i="length";
      binaryType.u="BINARY";
      binaryType.c=false;
      binaryType.X=true;
      binaryType.e=null;
      binaryType.Q=null;
      list.Add(binaryType);
      TypeInfo bigintType = new TypeInfo();
      bigintType.M="BIGINT";
      bigintType.C=12;
      bigintType.O=19;
      bigintType.r="BIGINT";
      bigintType.i=null;
      bigintType.u="BIGINT";
      bigintType.c=true;
      bigintType.X=true;
      bigintType.e=null;
      bigintType.Q=null;
      list.Add(bigintType);
      TypeInfo integerType = new TypeInfo();
      integerType.M="INTEGER";
      integerType.C=11;
      integerType.O=10;
      integerType.r="INTEGER";
      integerType.i=null;
      integerType.u="INTEGER";
      integerType.c=true;
      integerType.X=true;
      integerType.e=null;
      integerType.Q=null;
      list.Add(integerType);
      TypeInfo smallintType = new TypeInfo();
      smallintType.M="SMALLINT";
      smallintType.C=10;
      smallintType.O=5;
      smallintType.r="SMALLINT";
      smallintType.i=null;
      smallintType.u="SMALLINT";
      smallintType.c=true;
      smallintType.X=true;
      smallintType.e=null;
      smallintType.Q=null;
      list.Add(smallintType);
      TypeInfo floatType = new TypeInfo();
      floatType.M="FLOAT";
      floatType.C=15;
      floatType.O=24;
      floatType.r="FLOAT";
      floatType.i=null;
      floatType.u="FLOAT";
      floatType.c=true;
      floatType.X=true;
      floatType.e=null;
      floatType.Q=null;
      list.Add(floatType);
      TypeInfo doubleType = new TypeInfo();
      doubleType.M="DOUBLE";
      doubleType.C=8;
      doubleType.O=53;
      doubleType.r="DOUBLE";
      doubleType.i=null;
      doubleType.u="DOUBLE";
      doubleType.c=true;
      doubleType.X=true;
      doubleType.e=null;
      doubleType.Q=null;
      list.Add(doubleType);
      TypeInfo decimalType = new TypeInfo();
      decimalType.M="DECIMAL";
      decimalType.C=7;
      decimalType.O=38;
      decimalType.r="DECIMAL({0},{1})";
      decimalType.i="precision, scale";
      decimalType.u="DECIMAL";
      decimalType.c=true;
      decimalType.X=false;
      decimalType.e="38";
      decimalType.Q="0";
      list.Add(decimalType);
      TypeInfo dateType = new TypeInfo();
      dateType.M="DATE";
      dateType.C=5;
      dateType.O=3;
      dateType.r="DATE";
      dateType.i=null;
      dateType.u="DATE";
      dateType.c=true;
      dateType.X=true;
      dateType.e=null;
      dateType.Q=null;
      list.Add(dateType);
      TypeInfo timeType = new TypeInfo();
      timeType.M="TIME";
      timeType.C=17;
      timeType.O=5;
      timeType.r="TIME";
      timeType.i=null;
      timeType.u="TIME";
      timeType.c=true;
      timeType.X=true;
      timeType.e=null;
      timeType.Q=null;
      list.Add(timeType);
      TypeInfo timestampType = new TypeInfo();
      timestampType.M="TIMESTAMP";
      timestampType.C=6;
      timestampType.O=8;
      timestampType.r="TIMESTAMP";
      timestampType.i=null;
      timestampType.u="TIMESTAMP";
      timestampType.c=true;
      timestampType.X=true;
      timestampType.e=null;
      timestampType.Q=null;
      list.Add(timestampType);
      return list;
    }

    /// <summary>
    /// Direction codes 0 and 2 receive a value, with null turned into DBNull. Codes 1, 2 and 3 get
    /// a direction: a RETURN_VALUE parameter with 3 or 2 becomes ReturnValue, 2 becomes
    /// InputOutput, and 1 or 3 becomes Output. Code 0 and other codes keep Input, the default. From
    /// ToDirectionCode, catalog type 4 arrives as 1 and becomes an Output parameter with no value.
    /// </summary>
    protected internal virtual void AddParameter(DbCommand command, int index, string name, int dbType, object value, int direction){
      DbParameter dbParameter=command.CreateParameter();
      dbParameter.ParameterName=GetParameterName2(name);
      dbParameter.DbType=(System.Data.DbType)dbType;
      command.Parameters.Add(dbParameter);
      if (direction==0||direction==2){
        if (value==null){
          dbParameter.Value=DBNull.Value;
        }
        else{
          dbParameter.Value=value;
        }
      }

      if (direction==1||direction==2||direction==3){
        if ("RETURN_VALUE".Equals(name) && (direction == 3 || direction == 2)){
          dbParameter.Direction=System.Data.ParameterDirection.ReturnValue;
        }
        else{
          dbParameter.Direction=(direction==2)?System.Data.ParameterDirection.InputOutput:System.Data.ParameterDirection.Output;
        }
      }
    }

    /// <summary>
    /// Empty hook that OpenConnection calls with a newly created connection before the Open call.
    /// </summary>
    protected internal virtual void OnConnectionCreated(DbConnection connection){
    }

    /// <summary>
    /// Returns null without a dialect. Otherwise the factory is looked up by the name from the
    /// dialect's D() call and an adapter is created. The non-public instance methods of
    /// RealDbDataAccess are scanned for RowUpdatedAttribute, the last one found is bound to
    /// RowUpdated, and a binding failure is logged rather than thrown. affectedCount is reset for
    /// the new adapter.
    /// </summary>
    protected internal virtual DbDataAdapter CreateDataAdapter(){
      if (dialect==null){
        return null;
      }

      string text=dialect.D();
      DbProviderFactory factory=DbProviderFactories.GetFactory(text);
      if (factory==null){
        string[] args=new string[1];
        args[0]=text;
        LogMessage(StringUtil.Format("Getting the DbProviderFactory is failed. Driver:{0}", args), ErrorLevel);
        throw this.CreateException(StringUtil.Format("Getting the DbProviderFactory is failed. Driver:{0}", args));
      }

      DbDataAdapter dbDataAdapter=factory.CreateDataAdapter();
      try {
        MethodInfo methodInfo=null;
        MethodInfo[] methods=typeof(RealDbDataAccess).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (MethodInfo candidate in methods) {
          object[] customAttributes=candidate.GetCustomAttributes(typeof(RowUpdatedAttribute), true);
          if (customAttributes!=null && customAttributes.Length > 0) {
            methodInfo=candidate;
          }
        }

        if (methodInfo != null) {
          rowUpdatedBinding=BindEvent(dbDataAdapter, "RowUpdated", this, methodInfo);
        }
      }
      catch (Exception ex){
        int level=InfoLevel;
        string format="Adding Event has failed. ERROR: {0}";
        string[] array2=new string[1];
        array2[0]=ex.Message;
        this.LogError(level,format,array2);
      }

      affectedCount=0;
      return dbDataAdapter;
    }

    /// <summary>
    /// Detaches the bound handler before disposing the adapter, logging rather than throwing when
    /// removal fails; UnbindEvent skips a null binding.
    /// </summary>
    protected internal virtual void RemoveDataAdapter(DbDataAdapter adapter){
      try {
        this.UnbindEvent(adapter, rowUpdatedBinding);
      }
      catch (Exception ex){
        int level=InfoLevel;
        string format="Removing Event has failed. ERROR: {0}";
        string[] array=new string[1];
        array[0]=ex.Message;
        this.LogError(level,format,array);
      }

      adapter.Dispose();
    }

    /// <summary>
    /// First keeps entries whose aun list has an item for which StringUtil.EX with typeName holds.
    /// Only when that finds nothing is every entry taken whose C equals
    /// MapTypeNameToCode(typeName). When no aun list matches, an unrecognised name maps to 16 and
    /// returns the VARCHAR entry, and INTEGER returns the INTEGER entry.
    /// </summary>
    protected internal ColumnItem FilterTypeInfos(string typeName){
      ColumnItem result=new ColumnItem();
      for (int i=0;i<typeInfos.J();i++){
        TypeInfo typeInfo=(TypeInfo)typeInfos.Y(i);
        if (typeInfo.aun==null){
          continue;
        }

        foreach (string alias in typeInfo.aun) {
          if (StringUtil.EX(alias, typeName)){
            result.Add(typeInfo);
            break;
          }
        }
      }

      if (result.J()==0){
        int code=MapTypeNameToCode(typeName);
        for (int i=0;i<typeInfos.J();i++){
          TypeInfo typeInfo=(TypeInfo)typeInfos.Y(i);
          if (typeInfo.C==code){
            result.Add(typeInfo);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Converts a parameter's value for binding. A null parameter or a null value gives null.
    /// ConvertValue runs first, with InvalidDateReplacement as options when
    /// replaceinvaliddateswithnull is true, and then the switch coerces by type code and throws for
    /// any code it does not list.
    /// </summary>
    protected internal object ConvertParameterValue(QueryParameter parameter, int dataType){
      if (parameter == null || parameter.GetOriginalValue() == null)
      {
        return null;
      }
      object originalValue = parameter.GetOriginalValue();
      int options = 0;
      if (StringUtil.ParseBoolean(this.GetConnectionProperty("replaceinvaliddateswithnull"), false))
      {
        options = InvalidDateReplacement;
      }
      originalValue = this.ConvertValue(originalValue, dataType, options);
      // Codes 1 and 13 demand byte[]. Code 3 turns a non-bool into ParseBoolean of the string
      // form, and 6 turns a long into a DateTime of those ticks. Codes 7 and 8 expect a double, 15
      // a float, and 2 and 10 a short; each is read again from the string form when the type
      // differs, and a string form flagged by StringUtil.BH becomes null. Codes 5, 9 and 17 pass
      // through, and 16 always binds the string form.
      switch (dataType)
      {
        case 1:
          if (!(originalValue is byte[]))
          {
            throw this.CreateException("The value of parameter '" + parameter.GetName() + "' is not a valid binaray data.");
          }
          break;
        case 13:
          if (!(originalValue is byte[]))
          {
            throw this.CreateException("The value of parameter '" + parameter.GetName() + "' is not a valid blob data.");
          }
          break;
        case 3:
          if (!(originalValue is bool))
          {
            originalValue = StringUtil.ParseBoolean(parameter.GetValueAsString(), false);
          }
          break;
        case 5:
          break;
        case 6:
          if (originalValue is long)
          {
            return new DateTime((long)originalValue);
          }
          break;
        case 7:
        case 8:
          if (!(originalValue is double))
          {
            string valueAsString2 = parameter.GetValueAsString();
            if (StringUtil.BH(valueAsString2))
            {
              originalValue = null;
            }
            else
            {
              originalValue = StringUtil.D(valueAsString2, 0.0);
            }
          }
          break;
        case 15:
          if (!(originalValue is float))
          {
            string valueAsString3 = parameter.GetValueAsString();
            if (StringUtil.BH(valueAsString3))
            {
              originalValue = null;
            }
            else
            {
              originalValue = StringUtil.t(valueAsString3, 0f);
            }
          }
          break;
        case 2:
        case 10:
          if (!(originalValue is short))
          {
            string valueAsString = parameter.GetValueAsString();
            if (StringUtil.BH(valueAsString))
            {
              originalValue = null;
            }
            else
            {
              originalValue = StringUtil.O(valueAsString, (short)0);
            }
          }
          break;
        // For code 11 a bool becomes 1 or 0, so true binds as 1; any other non-int value is parsed
        // from its string form with ToInt, default 0.
        case 11:
          if (originalValue is bool)
          {
            originalValue = (((bool)originalValue) ? 1 : 0);
          }
          else if (!(originalValue is int))
          {
            string valueAsString4 = parameter.GetValueAsString();
            if (StringUtil.BH(valueAsString4))
            {
              originalValue = null;
            }
            else
            {
              originalValue = StringUtil.ToInt(valueAsString4, 0);
            }
          }
          break;
        // int and long values pass through; other values go through long.Parse, which throws
        // FormatException for non-numeric text.
        case 12:
          if (!(originalValue is int) && !(originalValue is long))
          {
            string valueAsString5 = parameter.GetValueAsString();
            if (StringUtil.BH(valueAsString5))
            {
              originalValue = null;
            }
            else
            {
              originalValue = long.Parse(valueAsString5);
            }
          }
          break;
        case 17:
          break;
        case 16:
          originalValue = parameter.GetValueAsString();
          break;
        case 9:
          break;
        default:
          throw this.CreateException("Does not support data type: " + parameter.GetDataType() + ".");
      }
      return originalValue;
    }

    /// <summary>
    /// Finds the first auto-increment column of the table, asks GetIdentitySql for a query, and
    /// runs it through CreateStatement and ExecuteQuery. A null table gives an empty result with no
    /// columns. No auto-increment column or no SQL gives null, and any exception is logged at level
    /// 4 and also gives null.
    /// </summary>
    protected internal IResultSet GetIdentityResult(SqlTable table){
      if (table==null){
        return new EmptyResultSet(new ColumnInfo[0]);
      }

      try {
        ColumnInfo[] columns = this.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
        string text=null;
        for (int i=0;columns!=null && i<columns.Length;i++){
          if (columns[i].GetIsAutoIncrement()){
            text=columns[i].GetColumnName();
            break;
          }
        }

        if (!StringUtil.BH(text)){
          string text2 = this.GetIdentitySql(text, table.GetCatalog(), table.GetSchema(), table.GetName());
          LogMessage("getIdentityValueSql: " + text2, InfoLevel);
          if (!StringUtil.BH(text2)){
            IDataStatement statement=this.CreateStatement(new SQLQuery(SqlParser.Parse(text2), 1));
            return this.ExecuteQuery(statement, null, 0);
          }
        }
      }
      catch (Exception ex) {
        string[] args=new string[2];
        args[0]=table.GetFullName();
        args[1]=StringUtil.ExceptionMessage(ex);
        this.LogWithLogger(4, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ]  [Execute GetLastResultSet] ", "Getting \"{0}\" LastResultSet failed. Error:{1}", args);
      }

      return null;
    }

    /// <summary>
    /// The result set is closed before the statement, and both are closed even when execution
    /// throws.
    /// </summary>
    protected internal void ExecuteQueryNoResult(SQLQuery query, QueryParameterCollection parameters, int behavior){
      IDataStatement statement=null;
      IResultSet resultSet=null;
      try {
        statement=CreateStatement(query);
        resultSet=ExecuteQuery(statement, parameters, behavior);
      }
      finally {
        if (resultSet!=null){
          resultSet.Close();
        }

        if (statement!=null){
          statement.Close();
        }
      }
    }

    /// <summary>
    /// Hook that splits the connection string into settings; the base version uses
    /// DataHelper.ParseQueryString.
    /// </summary>
    protected internal virtual ArgumentDictionary GetConnectionSettingsFromString(string connectionString){
      return DataHelper.ParseQueryString(connectionString);
    }

    /// <summary>
    /// Rebuilds the parameter list in the procedure's catalog order. Arguments count as positional
    /// when no caller parameter has a name, and a leading catalog RETURN_VALUE of type 5 shifts
    /// positions by one. Only catalog types 1 and 2 take a caller value, by position or through
    /// FindParameter. Example: catalog [RETURN_VALUE(5), a(1), b(2)] with unnamed caller values
    /// [10, 20] gives RETURN_VALUE null with direction 3, a=10 with direction 0, and b=20 with
    /// direction 2.
    /// </summary>
    private QueryParameterCollection ValidateProcedureParameters(string procedureText, QueryParameterCollection parameters){
      string catalog=null;
      string schema=null;
      string procedure=null;
      // SqlParameterParser.D splits the text, and slots 0 to 2 are read as catalog, schema and
      // procedure, so its result must have at least three entries.
      string[] parts=SqlParameterParser.D(new SqlTokenizer(procedureText));
      if (parts[0]!=null){
        catalog=parts[0];
      }

      if (parts[1]!=null){
        schema=parts[1];
      }

      if (parts[2]!=null){
        procedure=parts[2];
      }

      SpParameterInfo[] infos=GetProcedureParameters(catalog, schema, procedure);
      bool positional=true;
      if (parameters!=null){
        foreach (QueryParameter parameter in parameters) {
          if (!StringUtil.BH(parameter.GetName())){
            positional=false;
            break;
          }
        }
      }

      bool hasReturnValue=false;
      if (infos.Length>0){
        hasReturnValue=StringUtil.EX(infos[0].GetParameterName(), "RETURN_VALUE") && infos[0].GetParamType()==5;
      }

      QueryParameterCollection result=new QueryParameterCollection();
      for (int i=0;i<infos.Length;i++){
        SpParameterInfo info=infos[i];
        object value=null;
        if (info.GetParamType()==2 || info.GetParamType()==1){
          QueryParameter source;
          if (positional){
            int position=i;
            if (hasReturnValue){
              position=i - 1;
            }

            // A position outside the caller list gives a null value rather than an error.
            source=parameters!=null && position>=0 && position<parameters.Size()?parameters.Get(position):null;
          }
          else{
            source=this.FindParameter(parameters, info.GetParameterName());
          }

          value=source==null?null:source.GetOriginalValue();
        }

        QueryParameter converted=new QueryParameter(info.GetParameterName(), value);
        converted.SetDirection(ToDirectionCode(info.GetParamType()));
        converted.SetDataType(info.GetDataType());
        result.Add(converted);
      }

      // When the catalog lists no RETURN_VALUE, a caller RETURN_VALUE with direction 3 or 1 is
      // appended after the catalog parameters. Other caller parameters that match no catalog entry
      // are not carried over.
      if (!hasReturnValue){
        QueryParameter returnValue=this.FindParameter(parameters, "RETURN_VALUE");
        if (returnValue!=null && (returnValue.GetDirection()==3 || returnValue.GetDirection()==1)){
          result.Add(returnValue);
        }
      }

      return result;
    }

    /// <summary>
    /// Matches names through StringUtil.EX, first against the caller's name and then, for names
    /// starting with '@', against StringUtil.Wr of that name with '@'. The lookup name is used as
    /// given. A null collection gives null.
    /// </summary>
    private QueryParameter FindParameter(QueryParameterCollection parameters, string name){
      if (parameters==null){
        return null;
      }

      for (int i=0;i<parameters.Size();i++){
        QueryParameter parameter=parameters.Get(i);
        string parameterName=parameter.GetName();
        if (StringUtil.EX(parameterName, name)){
          return parameter;
        }

        if (!StringUtil.BH(parameterName) && parameterName.StartsWith("@")){
          parameterName=StringUtil.Wr(parameterName, '@');
          if (StringUtil.EX(parameterName, name)){
            return parameter;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// A null array gives null. An unnamed parameter takes the entry at its caller position, or
    /// null past the end. A named one is compared with each non-null entry, with both sides passed
    /// through StringUtil.Wr with '@' when they start with '@'. When validation is off the array
    /// holds only nulls, so every lookup returns null and AddSpParam uses int.MaxValue as the size.
    /// </summary>
    private static SpParameterInfo FindParameterInfo(SpParameterInfo[] infos, string name, int index){
      if (infos==null){
        return null;
      }

      if (StringUtil.BH(name)){
        return index<infos.Length?infos[index]:null;
      }

      string key=name.StartsWith("@")?StringUtil.Wr(name, '@'):name;
      foreach (SpParameterInfo info in infos) {
        if (info==null){
          continue;
        }

        string infoName=info.GetParameterName();
        if (!StringUtil.BH(infoName) && infoName.StartsWith("@")){
          infoName=StringUtil.Wr(infoName, '@');
        }

        if (StringUtil.EX(infoName, key)){
          return info;
        }
      }

      return null;
    }

    /// <summary>
    /// Built on first use with the owner and the connection's logger. ClearBatch resets the
    /// manager's contents but keeps the manager.
    /// </summary>
    private IBatchOperationMgr GetBatchManager(){
      RealDbDataAccess access = this.GetDelegateAccess();
      if (access!=null){
        return access.GetBatchManager();
      }

      if (batchManager==null){
        batchManager=new RealDbDataAccess.BatchOperationManager(this, dataConnection.GetLogger());
      }

      return batchManager;
    }

    /// <summary>
    /// Exceptions are labelled with the provider name followed by DataAccess.
    /// </summary>
    protected internal DataAccessException CreateException(string message){
      return new DataAccessException(this.GetProviderName() + "DataAccess", message);
    }

    /// <summary>
    /// Logs the product name and version from the first DataSourceInformation row after a
    /// connection opens. Without a logger it returns at once, and a failure to read the collection
    /// is logged instead of thrown, so opening continues.
    /// </summary>
    protected internal void LogConnectionInfo(){
      if (dataConnection==null || dataConnection.GetLogger()==null){
        return;
      }

      try {
        System.Data.DataTable info=Connection.GetSchema("DataSourceInformation");
        string format="RealDB Connected. Driver Name: '{0}', Driver Version: '{1}'";
        string[] array=new string[2];
        array[0]=string.Concat(info.Rows[0]["DataSourceProductName"]);
        array[1]=string.Concat(info.Rows[0]["DataSourceProductVersion"]);
        LogWithLogger(InfoLevel, "", format, array);
      }
      catch (Exception ex){
        LogWithLogger(InfoLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "Failed to retrieve the driver's DataSourceInformation: " + StringUtil.ExceptionMessage(ex), (string[])null);
      }
    }

    /// <summary>
    /// Each row lists ten fields of one type entry in a fixed order, and the rows are wrapped by
    /// ResultSetFactory.m with its O value.
    /// </summary>
    private IResultSet BuildTypeInfoResultSet(ColumnItem types){
      ColumnItem rows=new ColumnItem();
      for (int i=0;i<types.J();i++){
        TypeInfo typeInfo=(TypeInfo)types.Y(i);
        ColumnItem row=new ColumnItem();
        row.Add(typeInfo.M);
        row.Add(typeInfo.C);
        row.Add(typeInfo.O);
        row.Add(typeInfo.r);
        row.Add(typeInfo.i);
        row.Add(typeInfo.u);
        row.Add(typeInfo.c);
        row.Add(typeInfo.X);
        row.Add(typeInfo.e);
        row.Add(typeInfo.Q);
        rows.Add(row);
      }

      return ResultSetFactory.m(ResultSetFactory.O, rows);
    }

    /// <summary>
    /// Builds a column from a sys_tablecolumns row. Catalog, schema and table are read from the row
    /// with the caller's values as second arguments to reader.W. The key flag comes from the row's
    /// IsKey column when keyColumns is null, and from membership in keyColumns otherwise. DataType
    /// is read with -99 as the second argument and is also passed to GetBooleanLiteral for the
    /// isSearchable annotation.
    /// </summary>
    protected internal ColumnInfo BuildColumnInfoFromRow(ResultReader reader, string catalog, string schema, string table, ExpressionList<string> keyColumns){
      string text=reader.W("CatalogName", catalog);
      string text2=reader.W("SchemaName", schema);
      string text3=reader.W("TableName", table);
      string text4=reader.J("ColumnName");
      int dataType=reader.V("DataType", -99);
      int length=reader.V("Length", 2000);
      string searchable=this.GetBooleanLiteral(reader.V("DataType", -99), "");
      ExpressionList<string> annotations=new ExpressionList<string>();
      annotations.Add("SystemDataType");
      annotations.Add(reader.J("DataTypeName"));
      annotations.Add("isSearchable");
      annotations.Add(searchable);
      ColumnInfo result=new ColumnInfo(reader.Y("Ordinal"), text, text2, text3, text4, dataType, 0, length, reader.Y("NumericPrecision"), reader.Y("NumericScale"), reader.x("IsGeneratedColumn"), true, reader.x("IsHidden"), StringUtil.ParseBoolean(reader.J("IsNullable"), true), reader.x("IsReadOnly"), keyColumns == null ? reader.x("IsKey") : keyColumns.Contains(text4), reader.x("IsAutoIncrement"), reader.J("Description"), (string)null, (IList<string>)annotations);
      return result;
    }

    /// <summary>
    /// Queries sys_tablecolumns with one clause per non-null filter, each bound as a named
    /// parameter; the SELECT text is passed to TA with position 0 after the clauses are built. Key
    /// names are requested only when GetConnectionId() has the MetadataCapability bit and a table
    /// is given; otherwise keyColumns stays null and each row's IsKey decides. Any failure is
    /// rethrown as a DataAccessException carrying ExceptionFormatter's message.
    /// </summary>
    protected internal ColumnInfo[] GetEvdeFenColumnInfos(string catalog, string schema, string table){
      ExpressionList<ColumnInfo> columns=new ExpressionList<ColumnInfo>();
      try {
        SqlTextBuilder sql=new SqlTextBuilder();
        QueryParameterCollection parameters=new QueryParameterCollection();
        if (catalog!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }

          sql.sK(" CatalogName = @catalog");
          parameters.Add(new QueryParameter("catalog", (object)catalog));
        }

        if (schema!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          sql.sK(" SchemaName = @schema");
          parameters.Add(new QueryParameter("schema", (object)schema));
        }

        if (table!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          sql.sK(" TableName = @table");
          parameters.Add(new QueryParameter("table", (object)table));
        }

        sql.TA(0, "SELECT * FROM sys_tablecolumns");
        ResultReader reader=null;
        try {
          reader=ExecuteReaderQuery(sql.ToString(), parameters);
          ExpressionList<string> keyColumns=null;
          if ((this.GetConnectionId() & MetadataCapability) > 0 && !StringUtil.BH(table)){
            keyColumns=GetColumnNames(catalog, schema, table);
          }

          while (reader.S()) {
            ColumnInfo columnInfo=BuildColumnInfoFromRow(reader, catalog, schema, table, keyColumns);
            if (columnInfo!=null){
              string format="ColumnInfo Name:{0}, TypeName:{1}, TypeCode:{2}, Size:{3}, Precision:{4}, Scale:{5}";
              string[] array=new string[6];
              array[0]=columnInfo.GetColumnName();
              array[1]=columnInfo.GetDataTypeName();
              array[2]=string.Concat(columnInfo.GetDataType());
              array[3]=string.Concat(columnInfo.GetColumnSize());
              array[4]=string.Concat(columnInfo.GetPrecision());
              array[5]=string.Concat(columnInfo.GetScale());
              LogMessage(StringUtil.Format(format, array), InfoLevel);
              columns.Add(columnInfo);
            }
          }
        }
        finally {
          if (reader!=null){
            reader.P();
          }
        }
      }
      catch (Exception ex){
        throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(ex));
      }

      LogMessage("Success getEvdeFenColumnInfos. Count:" + columns.Tr(), InfoLevel);
      return columns.W(typeof(ColumnInfo));
    }

    /// <summary>
    /// Builds its filters the same way over sys_primarykeys, mapping KeySeq, KeyName and the name
    /// columns into PrimaryKeyInfo.
    /// </summary>
    protected internal PrimaryKeyInfo[] GetEvdeFenPrimaryKeyInfos(string catalog, string schema, string table){
      ExpressionList<PrimaryKeyInfo> keys=new ExpressionList<PrimaryKeyInfo>();
      try {
        SqlTextBuilder sql=new SqlTextBuilder();
        QueryParameterCollection parameters=new QueryParameterCollection();
        if (catalog!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }

          sql.sK(" CatalogName = @catalog");
          parameters.Add(new QueryParameter("catalog", (object)catalog));
        }

        if (schema!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          sql.sK(" SchemaName = @schema");
          parameters.Add(new QueryParameter("schema", (object)schema));
        }

        if (table!=null){
          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          sql.sK(" TableName = @table");
          parameters.Add(new QueryParameter("table", (object)table));
        }

        sql.TA(0, "SELECT CatalogName, SchemaName, TableName, ColumnName, KeySeq, KeyName FROM sys_primarykeys");
        ResultReader reader=null;
        try {
          reader=ExecuteReaderQuery(sql.ToString(), parameters);
          while (reader.S()) {
            PrimaryKeyInfo key=new PrimaryKeyInfo(reader.F("KeySeq"), reader.J("KeyName"), reader.J("CatalogName"), reader.J("SchemaName"), reader.J("TableName"), reader.J("ColumnName"), null);
            keys.Add(key);
          }
        }
        finally {
          if (reader!=null){
            reader.P();
          }
        }
      }
      catch (Exception ex){
        throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(ex));
      }

      LogMessage("Success getEvdeFenPrimaryKeyInfos. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(PrimaryKeyInfo));
    }

    /// <summary>
    /// keyType 1 filters on the table's own catalog, schema and name and requires ForeignKeyType
    /// FOREIGNKEY_TYPE_IMPORT. Other values filter on the Referenced columns and require
    /// FOREIGNKEY_TYPE_EXPORT. In both cases the Referenced columns fill the primary-key side of
    /// ForeignKeyInfo and the row's own columns fill the foreign-key side.
    /// </summary>
    protected internal ForeignKeyInfo[] GetEvdeFenForeignKeyInfos(string catalog, string schema, string table, int keyType){
      ExpressionList<ForeignKeyInfo> keys=new ExpressionList<ForeignKeyInfo>();
      try {
        SqlTextBuilder sql=new SqlTextBuilder();
        QueryParameterCollection parameters=new QueryParameterCollection();
        if (keyType==1){
          if (catalog!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }

            sql.sK(" CatalogName = @catalog");
            parameters.Add(new QueryParameter("catalog", (object)catalog));
          }

          if (schema!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }
            else{
              sql.sK(" AND ");
            }

            sql.sK(" SchemaName = @schema");
            parameters.Add(new QueryParameter("schema", (object)schema));
          }

          if (table!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }
            else{
              sql.sK(" AND ");
            }

            sql.sK(" TableName = @table");
            parameters.Add(new QueryParameter("table", (object)table));
          }

          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          // The key type is written into the text as a literal, while the names are bound as
          // parameters.
          sql.sK(" ForeignKeyType = '").sK("FOREIGNKEY_TYPE_IMPORT").sK("'");
        }
        else{
          if (catalog!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }

            sql.sK(" ReferencedCatalogName = @catalog");
            parameters.Add(new QueryParameter("catalog", (object)catalog));
          }

          if (schema!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }
            else{
              sql.sK(" AND ");
            }

            sql.sK(" ReferencedSchemaName = @schema");
            parameters.Add(new QueryParameter("schema", (object)schema));
          }

          if (table!=null){
            if (sql.I()==0){
              sql.sK(" WHERE ");
            }
            else{
              sql.sK(" AND ");
            }

            sql.sK(" ReferencedTableName = @table");
            parameters.Add(new QueryParameter("table", (object)table));
          }

          if (sql.I()==0){
            sql.sK(" WHERE ");
          }
          else{
            sql.sK(" AND ");
          }

          sql.sK(" ForeignKeyType = '").sK("FOREIGNKEY_TYPE_EXPORT").sK("'");
        }

        sql.TA(0, "SELECT CatalogName, SchemaName, TableName, ColumnName, PrimaryKeyName, ForeignKeyName, ReferencedCatalogName, ReferencedSchemaName, ReferencedTableName, ReferencedColumnName, KeySeq, ForeignKeyType FROM sys_foreignkeys");
        ResultReader reader=null;
        try {
          reader=ExecuteReaderQuery(sql.ToString(), parameters);
          while (reader.S()) {
            ForeignKeyInfo key=new ForeignKeyInfo(reader.F("KeySeq"), reader.J("ReferencedCatalogName"), reader.J("ReferencedSchemaName"), reader.J("ReferencedTableName"), reader.J("ReferencedColumnName"), reader.J("CatalogName"), reader.J("SchemaName"), reader.J("TableName"), reader.J("ColumnName"), reader.J("PrimaryKeyName"), reader.J("ForeignKeyName"), 7, null);
            keys.Add(key);
          }
        }
        finally {
          if (reader!=null){
            reader.P();
          }
        }
      }
      catch (Exception ex){
        throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(ex));
      }

      LogMessage("Success getEvdeFenForeignKeyInfos. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(ForeignKeyInfo));
    }

    protected internal PrimaryKeyInfo[] GetSqlitePrimaryKeyInfos(string table){
      ExpressionList<PrimaryKeyInfo> keys=new ExpressionList<PrimaryKeyInfo>();
      try {
        SqlTextBuilder sql=new SqlTextBuilder();
        sql.sK("pragma table_info('");
        sql.sK(EscapeSqlString(table));
        sql.sK("')");
        ResultReader reader=null;
        try {
          reader=ExecuteReaderQuery(sql.ToString(), new QueryParameterCollection());
          while (reader.S()) {
            short keySeq=reader.F("pk");
            if (keySeq>0){
              PrimaryKeyInfo key=new PrimaryKeyInfo(keySeq, null, this.GetCatalogName2(reader), GetSchemaName2(reader), table, reader.J("name"), null);
              keys.Add(key);
            }
          }
        }
        finally {
          if (reader!=null){
            reader.P();
          }
        }
      }
      catch (Exception ex){
        throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(ex));
      }

      LogMessage("Success getSqlitePrimaryKeyInfos. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(PrimaryKeyInfo));
    }

    protected internal ForeignKeyInfo[] GetSqliteForeignKeyInfos(string table, int keyType){
      ExpressionList<ForeignKeyInfo> keys=null;
      if (keyType==1){
        keys=GetSqliteCrossReference(null, table);
      }
      else{
        keys=new ExpressionList<ForeignKeyInfo>();
        string[] types=new string[2];
        types[0]="TABLE";
        types[1]="VIEW";
        TableInfo[] tables=this.GetTables(null, null, null, types);
        if (tables!=null){
          for (int i=0;i<tables.Length;i++){
            keys.m(GetSqliteCrossReference(table, tables[i].GetTableName()));
          }
        }
      }

      LogMessage("Success getSqliteForeignKeyInfos. Count:" + keys.Tr(), InfoLevel);
      return keys.W(typeof(ForeignKeyInfo));
    }

    private ExpressionList<ForeignKeyInfo> GetSqliteCrossReference(string referencedTable, string table){
      ExpressionList<ForeignKeyInfo> keys=new ExpressionList<ForeignKeyInfo>();
      try {
        SqlTextBuilder sql=new SqlTextBuilder();
        sql.sK("pragma foreign_key_list('");
        sql.sK(EscapeSqlString(table));
        sql.sK("')");
        ResultReader reader=null;
        try {
          reader=ExecuteReaderQuery(sql.ToString(), new QueryParameterCollection());
          while (reader.S()) {
            string target=reader.J("table");
            if (referencedTable==null || StringUtil.EX(target, referencedTable)){
              ForeignKeyInfo key=new ForeignKeyInfo((short)(reader.F("seq") + 1), this.GetCatalogName2(reader), GetSchemaName2(reader), reader.J("table"), reader.J("to"), this.GetCatalogName2(reader), GetSchemaName2(reader), table, reader.J("from"), null, null, 5, null);
              keys.Add(key);
            }
          }
        }
        finally {
          if (reader!=null){
            reader.P();
          }
        }
      }
      catch (Exception ex){
        if (!StringUtil.em(StringUtil.ExceptionMessage(ex), "query does not return results", true)){
          throw new DataAccessException("RealDbDataAccess", ExceptionFormatter.GetMessage(ex));
        }
      }

      LogMessage("Success getCrossReference. Count:" + keys.Tr(), InfoLevel);
      return keys;
    }

    /// <summary>
    /// Returns [name, first argument, second argument], with empty strings for absent arguments.
    /// Numeric codes look for precision and scale in the i field and clamp values to O and e unless
    /// X is set, which takes the maxima. Date-time codes use precision only. Other codes use length
    /// or max length: with c set, O or "max" is used, otherwise the given length. DECIMAL with
    /// length 50 and scale 4 gives [DECIMAL, 38, 4], INTEGER gives [INTEGER, "", ""], and BINARY
    /// with length 16 gives [BINARY, 16, ""].
    /// </summary>
    protected internal static string[] GetTypeNameParts(TypeInfo typeInfo, string length, string scale){
      string[] parameters=null;
      bool isNumeric=IsNumericType(typeInfo.C);
      bool isDateTime=IsDateTimeType(typeInfo.C);
      if (isNumeric){
        bool hasPrecision=false;
        bool hasScale=false;
        if (!StringUtil.BH(typeInfo.i) && typeInfo.i.Contains("precision")){
          hasPrecision=true;
          if (typeInfo.i.Contains("scale")){
            hasScale=true;
          }
        }

        int maxPrecision=typeInfo.O;
        int maxScale=StringUtil.ToInt(typeInfo.e, -1);
        int precision=StringUtil.ToInt(length, -1);
        int scaleValue=StringUtil.ToInt(scale, -1);
        if (typeInfo.X){
          precision=maxPrecision;
          scaleValue=maxScale;
        }
        else{
          if (precision<1 || precision>maxPrecision){
            precision=maxPrecision;
          }

          if (scaleValue<0){
            scaleValue=0;
          }

          if (scaleValue>maxScale){
            scaleValue=maxScale;
          }

          if (scaleValue>precision){
            scaleValue=precision;
          }
        }

        if (hasPrecision && hasScale){
          parameters=new string[2];
          parameters[0]=string.Concat(precision);
          parameters[1]=string.Concat(scaleValue);
        }
        else if (hasPrecision){
          parameters=new string[1];
          parameters[0]=string.Concat(precision);
        }
      }
      else if (isDateTime){
        if (StringUtil.BH(length)){
          parameters=new string[1];
          parameters[0]="";
        }
        else{
          bool hasPrecision=!StringUtil.BH(typeInfo.i) && typeInfo.i.Contains("precision");
          int maxPrecision=typeInfo.O;
          int precision=StringUtil.ToInt(length, -1);
          if (typeInfo.X){
            precision=maxPrecision;
          }
          else if (precision<0 || precision>maxPrecision){
            precision=maxPrecision;
          }

          if (hasPrecision){
            parameters=new string[1];
            parameters[0]=string.Concat(precision);
          }
        }
      }
      else{
        bool hasLength=false;
        bool hasMaxLength=false;
        if (!StringUtil.BH(typeInfo.i)){
          // "max length" is tested first because any text containing it also contains "length".
          if (typeInfo.i.Contains("max length")){
            hasMaxLength=true;
          }
          else if (typeInfo.i.Contains("length")){
            hasLength=true;
          }
        }

        if (typeInfo.c){
          if (hasMaxLength){
            parameters=new string[1];
            parameters[0]="max";
          }
          else if (hasLength){
            parameters=new string[1];
            parameters[0]=string.Concat(typeInfo.O);
          }
        }
        else if (hasLength){
          int size=StringUtil.ToInt(length, -1);
          parameters=new string[1];
          if (size<1){
            parameters[0]=string.Concat(typeInfo.O);
          }
          else{
            parameters[0]=string.Concat(size);
          }
        }
      }

      if (parameters==null || parameters.Length==0){
        return new string[3]{ typeInfo.M, "", "" };
      }

      if (parameters.Length==1){
        return new string[3]{ typeInfo.M, parameters[0], "" };
      }

      return new string[3]{ typeInfo.M, parameters[0], parameters[1] };
    }

    /// <summary>
    /// Compares names in a fixed order and returns 16 for an unrecognised name. Each UNSIGNED name
    /// returns 1000 plus the code MapSqlTypeName gives the signed name; for example, UNSIGNED
    /// SMALLINT gives 1010 against 10 for smallint.
    /// </summary>
    protected internal static int MapTypeNameToCode(string typeName){
      if (StringUtil.EX(typeName, "BINARY")){
        return 1;
      }

      if (StringUtil.EX(typeName, "BIT")){
        return 3;
      }

      if (StringUtil.EX(typeName, "DATE")){
        return 5;
      }

      if (StringUtil.EX(typeName, "TIMESTAMP")){
        return 6;
      }

      if (StringUtil.EX(typeName, "TIME")){
        return 17;
      }

      if (StringUtil.EX(typeName, "DECIMAL")){
        return 7;
      }

      if (StringUtil.EX(typeName, "DOUBLE")){
        return 8;
      }

      if (StringUtil.EX(typeName, "SMALLINT")){
        return 10;
      }

      if (StringUtil.EX(typeName, "INTEGER")){
        return 11;
      }

      if (StringUtil.EX(typeName, "BIGINT")){
        return 12;
      }

      if (StringUtil.EX(typeName, "FLOAT")){
        return 15;
      }

      if (StringUtil.EX(typeName, "UUID")){
        return 9;
      }

      if (StringUtil.EX(typeName, "VARCHAR")){
        return 16;
      }

      if (StringUtil.EX(typeName, "UNSIGNED TINYINT")){
        return 1002;
      }

      if (StringUtil.EX(typeName, "UNSIGNED SMALLINT")){
        return 1010;
      }

      if (StringUtil.EX(typeName, "UNSIGNED INTEGER")){
        return 1011;
      }

      if (StringUtil.EX(typeName, "UNSIGNED BIGINT")){
        return 1012;
      }

      return 16;
    }

    /// <summary>
    /// The ColumnMatcher.E lookup runs once per target column with context.I, and a target it
    /// reports as -1 gets -1 in the array. The method throws a DataAccessException when every entry
    /// is -1, which includes an empty targetColumns.
    /// </summary>
    protected internal virtual int[] CreateColumnMapping(ColumnInfo[] sourceColumns, ColumnInfo[] targetColumns, QueryContext context){
      int[] array=new int[targetColumns.Length];
      for (int i=0;i<targetColumns.Length;i++){
        ColumnInfo columnInfo=targetColumns[i];
        int num=ColumnMatcher.E(sourceColumns, columnInfo.GetColumnName(), context.I);
        if (num!=-1){
          array[i]=i;
        }
        else{
          array[i]=-1;
        }
      }

      for (int i=0;i<array.Length;i++){
        if (array[i]!=-1){
          return array;
        }
      }

      throw new DataAccessException("createUpdateMapping", "All columns can not be found in source.");
    }

    /// <summary>
    /// These helpers return the default for null and DBNull and otherwise use Convert, which throws
    /// for values it cannot convert, such as text that is not a number.
    /// </summary>
    public static int ToInt32OrDefault(object value, int defaultValue){
      int result = value != null && value!=DBNull.Value?Convert.ToInt32(value):defaultValue;
      return result;
    }

    public static short ToInt16OrDefault(object value, short defaultValue){
      short result = value != null && value!=DBNull.Value?Convert.ToInt16(value):defaultValue;
      return result;
    }

    public static bool ToBoolOrDefault(object value, bool defaultValue){
      bool result = value != null && value!=DBNull.Value?Convert.ToBoolean(value):defaultValue;
      return result;
    }

    public static string ToStringOrDefault(object value, string defaultValue){
      string result = value != null && value!=DBNull.Value?Convert.ToString(value):defaultValue;
      return result;
    }

    /// <summary>
    /// Lower-case display names for the type codes, apart from UUID; an unknown code gives an empty
    /// string. BuildColumnInfo and BuildSpParameterInfo use it for their type names.
    /// </summary>
    public static string GetDataTypeName2(int dataType){
      switch (dataType){
      case 1:
        return "binary";
      case 3:
        return "boolean";
      case 5:
        return "date";
      case 6:
        return "datetime";
      case 7:
        return "decimal";
      case 8:
        return "double";
      case 2:
        return "tinyint";
      case 10:
        return "smallint";
      case 11:
        return "integer";
      case 12:
        return "bigint";
      case 15:
        return "float";
      case 16:
        return "string";
      case 17:
        return "time";
      case 13:
        return "object";
      case 9:
        return "UUID";
      default:
        return "";
      }
    }

    /// <summary>
    /// When hU() returns 2, a TimeSpan is made from the M() value as ticks; otherwise hw() is
    /// returned, taken from y() when toUniversal is set.
    /// </summary>
    protected internal static object ConvertTimeSpan(DataValueWrapper value, bool toUniversal){
      if (value.hU()==2){
        return new TimeSpan(value.M());
      }

      if (toUniversal){
        return value.y().hw();
      }

      return value.hw();
    }

    /// <summary>
    /// The five-argument TimeSpan constructor takes days, hours, minutes, seconds and milliseconds,
    /// so days is fixed at 0 and the wrapper's four getters fill the rest in that order.
    /// </summary>
    protected internal static TimeSpan ToTimeSpan(DataValueWrapper value){
      TimeSpan result = new TimeSpan(0, value.hj(), value.hf(), value.he(), value.hD());
      return result;
    }

    /// <summary>
    /// With asUtc, a DateTime keeps its ticks and is only relabelled as Utc, so 10:00 stays 10:00
    /// with Kind Utc. Other values, and the non-UTC path, return GetValue unchanged.
    /// </summary>
    protected internal static object ReadDateTime(IDataReader reader, int index, bool asUtc){
      if (asUtc){
        object value = reader.GetValue(index);
        if (value is DateTime){
          return new DateTime(((DateTime)value).Ticks, DateTimeKind.Utc);
        }

        return value;
      }

      return reader.GetValue(index);
    }

    /// <summary>
    /// Looks up the column at index and resolves its table name through GetResolvedTable, passing
    /// null when the column names no table. An index at or past the column count gives null.
    /// </summary>
    protected internal static SqlTable GetSourceTable(SqlStatement statement, int index){
      if (statement!=null && index < statement.GetColumns().Size()){
        SqlColumn sqlColumn=statement.GetColumns().Get(index);
        return statement.GetResolvedTable((sqlColumn.GetTable()==null)?null:sqlColumn.GetTable().GetName());
      }

      return null;
    }

    /// <summary>
    /// Returns the failure instead of throwing, so AdjustResultSet can try the mode 4 path and fall
    /// back. When context.m(2) holds, mode 2 needs UPSERT, 3 needs INSERT, 4 needs CREATE, ALTER
    /// and DROP (HasCapability(7)) plus INSERT, and any other mode needs CREATE and DROP (5) plus
    /// MERGE (16). context.m(4) then needs DELETE. A non-zero U adds two checks: 6 tests ALTER and
    /// DROP, and 5 tests CREATE and DROP.
    /// </summary>
    protected internal Exception ValidateTransferMode(int mode, QueryContext context){
      if (context.m(2)){
        switch (mode){
        case 2:
          if (!this.HasDmlCapability(8)){
            return new Exception("The 'UPSERT' transfer mode cannot proceed as it requires upsert capabilities.");
          }
          break;
        case 3:
          if (!this.HasDmlCapability(1)){
            return new Exception("The 'INSERT' transfer mode cannot proceed as it requires insert capabilities.");
          }
          break;
        case 4:
          if (!this.HasCapability(7)||!this.HasDmlCapability(1)){
            return new Exception("The 'TEMP TABLE INSERT' transfer mode cannot proceed as it requires create, drop, rename and insert capabilities.");
          }

          break;
        default:
          if (!this.HasCapability(5)||!this.HasDmlCapability(16)){
            return new Exception("The 'TEMP TABLE MERGE' transfer mode cannot proceed as it requires create, drop and merge capabilities.");
          }

          break;
        }
      }

      if (context.m(4)&&!this.HasDmlCapability(4)){
        return new Exception("The 'GET DELETE' transfer mode cannot proceed as it requires delete capabilities.");
      }

      if (context.U != 0)
      {
        if ((context.m(1)&&context.k(1))&&!HasCapability(6))
        {
          return new Exception("The 'RENAME BACKUP MANAGER' cannot proceed as it requires drop table and rename table capabilities.");
        }

        if ((context.m(2)&&context.O(1))&&(!HasCapability(5)||!HasDmlCapability(1)))
        {
          return new Exception("The 'ROWS BACKUP MANAGER' cannot proceed as it requires create table, drop table and insert-select capabilities.");
        }
      }

      return null;
    }

    protected internal string EscapeSqlString(string value){
      int length=value.Length;
      SqlTextBuilder sql=new SqlTextBuilder(length);
      for (int i=0;i<length;i++){
        char c=value[i];
        if (c=='\''){
          sql.sK('\'');
        }

        sql.sK(c);
      }

      string result=sql.ToString();
      return result;
    }

    /// <summary>
    /// Maps a catalog parameter type to AddParameter's direction codes. Type 1 gives 0 (input with
    /// a value), 2 gives 2 (in-out), 4 gives 1 (output), 5 gives 3 (output, or ReturnValue for
    /// RETURN_VALUE), and anything else gives 0.
    /// </summary>
    private static int ToDirectionCode(int paramType){
      if (paramType==1){
        return 0;
      }

      if (paramType==2){
        return 2;
      }

      if (paramType==4){
        return 1;
      }

      if (paramType==5){
        return 3;
      }

      return 0;
    }

    /// <summary>
    /// The codes GetTypeNameParts treats as numeric: the integer family, float, double and decimal,
    /// as numbered by MapClrTypeName.
    /// </summary>
    private static bool IsNumericType(int dataType){
      return dataType==11 || dataType==12 || dataType==10 || dataType==15 || dataType==8 || dataType==7 || dataType==2;
    }

    /// <summary>
    /// The TIME, DATE and TIMESTAMP codes from MapTypeNameToCode.
    /// </summary>
    private static bool IsDateTimeType(int dataType){
      return dataType==17 || dataType==5 || dataType==6;
    }

    /// <summary>
    /// Gives the catalog parameter list that ExecuteQuery binds against. No parameters gives null;
    /// validation off, or no procedure name found, gives an array of nulls with one slot per
    /// parameter. The name comes from the text's parts for command type 4, else from the parsed
    /// EXEC statement's table, else from the callable statement's table.
    /// </summary>
    private SpParameterInfo[] GetStoredProcedureParameters(SQLQuery query, QueryParameterCollection parameters){
      if (parameters==null||parameters.Size()==0){
        return null;
      }

      if (!StringUtil.ParseBoolean(this.GetConnectionProperty("validatestoredprocedureparameters"), true)){
        return new SpParameterInfo[parameters.Size()];
      }

      string catalog=null;
      string schema=null;
      string procedure=null;
      SqlParser parser=query.GetQuery();
      if (query.GetCommandType()==4){
        string[] array=SqlParameterParser.D(new SqlTokenizer(parser.GetOriginal()));
        if (array[0] != null) {
          catalog = array[0];
        }
        if (array[1] != null) {
          schema = array[1];
        }
        if (array[2] != null) {
          procedure = array[2];
        }
      }
      else if (query.GetQuery().GetExec() != null)
      {
        SqlTable table=parser.GetExec().GetTable();
        catalog=table.GetCatalog();
        schema=table.GetSchema();
        procedure=table.GetName();
      }
      else if (parser.GetCallable() != null)
      {
        SqlTable table2=parser.GetCallable().GetTable();
        catalog=table2.GetCatalog();
        schema=table2.GetSchema();
        procedure=table2.GetName();
      }
      if (procedure!=null){
        return GetProcedureParameters(catalog, schema, procedure);
      }

      return new SpParameterInfo[parameters.Size()];
    }

    /// <summary>
    /// Copies every property of the extended connection into ConnectionProperties under names
    /// passed through StringUtil.BN and builds a connection string from them. The proxy's settings
    /// rename a few keys: convertdatetimetogmt becomes storegmtdatetime, cachecommandtimeout
    /// becomes commandtimeout, and the built string is stored as connectionstring, which
    /// OpenConnection reads next. The proxy wraps the dataConnection held before the swap.
    /// </summary>
    private IDataConnection CreateConnectionProxy(ExtendedConnection connection){
      ConnectionProperties<string, string> properties = new ConnectionProperties<string, string>();
      ExpressionList<string> names = new ExpressionList<string>(connection.ListConnectionPropertyNames());
      IEnumerator<string> enumerator = names.F();
      try {
        while (enumerator.MoveNext()) {
          string text = enumerator.Current;
          string connectionProperty = connection.GetConnectionProperty(text);
          properties.P(StringUtil.BN(text), connectionProperty);
        }
      }
      finally {
        if (enumerator != null) {
          ((IDisposable) enumerator).Dispose();
        }
      }

      string connectionString = BuildConnectionString(properties);
      ArgumentDictionary values=new ArgumentDictionary();
      SetSettingValue(values, "storegmtdatetime", connection.GetConnectionProperty("convertdatetimetogmt"));
      SetSettingValue(values, "datetimestringformat", connection.GetConnectionProperty("DateTimeStringFormat"));
      SetSettingValue(values, "booleanasbit", connection.GetConnectionProperty("BooleanAsBit"));
      SetSettingValue(values, "querypassthrough", connection.GetConnectionProperty("QueryPassthrough"));
      SetSettingValue(values, "ignoretypeerrors", connection.GetConnectionProperty("ignoretypeerrors"));
      SetSettingValue(values, "connectionstring", connectionString);
      SetSettingValue(values, "commandtimeout", connection.GetConnectionProperty("cachecommandtimeout"));
      return new ConnectionProxy(values, this.dataConnection);
    }

    /// <summary>
    /// Keys are lower-cased, and a null value removes the key instead of storing null.
    /// </summary>
    private static void SetSettingValue(ArgumentDictionary settings, string name, string value){
      string text=name.ToLower();
      if (value==null){
        if (settings.ContainsKey(text)){
          settings.Remove(text);
        }

        return;
      }

      settings.S(text, value);
    }

    /// <summary>
    /// Keeps the name when it fits. Otherwise it appends an underscore and four hex digits from the
    /// string's hash modulo 65535, taking the range 0 to maxLength minus five from the name first
    /// so the total is maxLength. With maxLength 10, a 15-character name keeps a 5-character head
    /// and adds the 5-character suffix.
    /// </summary>
    protected internal static string TruncateName(string name, int maxLength){
      string text=name;
      if (maxLength>0 && text.Length > maxLength){
        string text2="_" + ((uint)text.GetHashCode() % 65535u).ToString("X4");
        text=StringCutter.SubstringBetween(text, 0, maxLength - text2.Length);
        text+=text2;
      }

      return text;
    }

    /// <summary>
    /// Static form of GetLimitedTable for an explicit length; the alias is carried over only when
    /// HasAlias is true.
    /// </summary>
    protected internal static SqlTable TruncateTable(SqlTable table, int maxLength){
      string text=table.GetName();
      if (text.Length>maxLength){
        text=TruncateName(text, maxLength);
        if (table.HasAlias()){
          return new SqlTable(table.GetCatalog(), table.GetSchema(), text, table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
        }

        return new SqlTable(table.GetCatalog(), table.GetSchema(), text, (string)null, table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), table.GetPivot());
      }

      return table;
    }

    /// <summary>
    /// Uses reflection on runtime members to attach handlerMethod to the named event.
    /// Delegate.CreateDelegateNoSecurityCheck builds a delegate of the event's handler type,
    /// resolved by full name in the target's assembly, and MulticastDelegate.StoreDynamicMethod
    /// records the method on it. If the event or either runtime member is not found, null is
    /// returned and nothing is attached, so OnRowUpdated does not run for that adapter.
    /// </summary>
    private RowUpdatedBinding BindEvent(object target, string eventName, object handlerTarget, MethodInfo handlerMethod){
      RowUpdatedBinding binding = new RowUpdatedBinding();
      binding.Event=target.GetType().GetEvent(eventName);
      if (binding.Event==null){
        return null;
      }

      Type handlerType=target.GetType().Assembly.GetType(binding.Event.EventHandlerType.FullName);
      if (handlerMethod==null){
        return null;
      }

      MethodInfo createMethod = typeof(Delegate).GetMethod("CreateDelegateNoSecurityCheck", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, CallingConventions.Any, new Type[3]{
        typeof(Type),
        typeof(object),
        typeof(RuntimeMethodHandle)
      }, null);
      if (createMethod==null){
        return null;
      }

      binding.Handler=(MulticastDelegate)createMethod.Invoke(null, new object[3]{
        handlerType,
        handlerTarget,
        handlerMethod.MethodHandle
      });
      MethodInfo storeMethod = typeof(MulticastDelegate).GetMethod("StoreDynamicMethod", BindingFlags.Instance | BindingFlags.NonPublic);
      if (storeMethod == null){
        return null;
      }

      storeMethod.Invoke(binding.Handler, new object[1]{
        handlerMethod
      });
      binding.Event.AddEventHandler(target, binding.Handler);
      return binding;
    }

    private void UnbindEvent(object target, RealDbDataAccess.RowUpdatedBinding binding){
      if (binding==null){
        return;
      }

      binding.Event.RemoveEventHandler(target, binding.Handler);
    }

    /// <summary>
    /// Accumulates one DataRow per AddBatch in a DataTable whose columns are the first call's
    /// parameter names. ExecuteBatch hands the table to DbDataAdapter.Update, which runs
    /// InsertCommand for each added row. The first AddBatch fixes the query text and builds the SQL
    /// and the adapter; later calls must repeat the same GetOriginal() text and names until
    /// ClearBatch.
    /// </summary>
    internal sealed class BatchOperationManager : IBatchOperationMgr {
      private RealDbDataAccess owner;
      private ILogger logger;
      private int[] affectedRows;
      private int count;
      private System.Data.DataTable table;
      private string queryText;
      private DbDataAdapter adapter;

      public BatchOperationManager(RealDbDataAccess owner, ILogger logger){
        this.owner=owner;
        this.logger=logger;
      }

      public void AddBatch(SqlParser parser){
        AddBatch(parser, (QueryParameterCollection)null);
      }

      /// <summary>
      /// Example: a first call with parameters a=1 and b=2 creates columns a and b and one row. A
      /// second call with the same text and names adds a second row, while a different text or an
      /// unknown name throws. Values go through the owner's ConvertParameterValue with each
      /// parameter's own type code.
      /// </summary>
      public void AddBatch(SqlParser parser, QueryParameterCollection parameters){
        string[] args;
        if (logger!=null){
          args=new string[1];
          args[0]=parser.GetOriginal();
          logger.Log(InfoLevel, "[" + owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]", StringUtil.Format("Add batch. SQL: {0}", args), "SQL ", "Bulk  ");
        }

        if (this.table==null){
          this.queryText=parser.GetOriginal();
          string sql=owner.BuildSqlText(parser.GetStatement());
          this.InitializeAdapter(sql, parameters);
        }
        else if (!StringUtil.EX(this.queryText, parser.GetOriginal())){
          string format="The query string is different in the batch. Current:{0}, Previous:{1}";
          args=new string[2];
          args[0]=parser.GetOriginal();
          args[1]=this.queryText;
          if (logger!=null){
            logger.Log(ErrorLevel, "[RealDB Batch Manager]", StringUtil.Format(format, args));
          }

          throw new Exception(StringUtil.Format(format, args));
        }

        DataRow row=this.table.NewRow();
        foreach (QueryParameter parameter in parameters) {
          if (!this.table.Columns.Contains(parameter.GetName())){
            string format="The parameter name \"{0}\" is different with previous parameters";
            args=new string[1];
            args[0]=parameter.GetName();
            if (logger!=null){
              logger.Log(ErrorLevel, "[RealDB Batch Manager]", StringUtil.Format(format, args));
            }

            throw new Exception(StringUtil.Format(format, args));
          }

          row[parameter.GetName()]=owner.ConvertParameterValue(parameter, parameter.GetDataType());
        }

        this.table.Rows.Add(row);
        count++;
      }

      /// <summary>
      /// Disposes the adapter and table, ignoring dispose errors, and clears the query text, rows
      /// and counters, so the next AddBatch starts a new batch and may use different SQL.
      /// </summary>
      public void ClearBatch(){
        if (logger!=null){
          logger.Log(InfoLevel, "[" + owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]", "Clearing the batch.", "SQL ", "Bulk  ");
        }

        try {
          if (adapter!=null){
            adapter.Dispose();
          }
        }
        catch (Exception){
        }

        try {
          if (this.table!=null){
            this.table.Dispose();
          }
        }
        catch (Exception){
        }

        this.table=null;
        adapter=null;
        this.queryText=null;
        affectedRows=null;
        count=0;
      }

      /// <summary>
      /// Clears the owner's updateErrors, runs Update, and records one result per row, 1 without
      /// errors and 0 when flagged, but only when Update reported at least one updated row. With
      /// ContinueUpdateOnError, three rows where the second fails give [1, 0, 1]. affectedRows is
      /// stored before the error checks, so GetBatchAffectedRows and GetBatchError still answer
      /// after a throw. Errors recorded through RowUpdated are thrown before an exception caught
      /// from Update.
      /// </summary>
      public int[] ExecuteBatch(){
        if (logger!=null){
          logger.Log(InfoLevel, "[" + owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]", "Starting to executing batch.", "SQL ", "Bulk  ");
        }

        owner.updateErrors=null;
        int updated=0;
        int[] results=null;
        Exception error=null;
        if (this.table==null){
          results=new int[0];
        }
        else{
          results=new int[this.table.Rows.Count];
          try {
            updated=adapter.Update(this.table);
          }
          catch (Exception ex){
            error=ex;
          }

          if (updated>0){
            for (int i=0;i<this.table.Rows.Count;i++){
              DataRow row=this.table.Rows[i];
              if (row.HasErrors){
                results[i]=0;
              }
              else{
                results[i]=1;
              }
            }
          }
        }

        affectedRows=results;
        string[] args;
        if (owner.updateErrors!=null && owner.updateErrors.I()>0){
          if (logger!=null){
            args=new string[1];
            args[0]=owner.updateErrors.ToString();
            logger.Log(ErrorLevel, "[RealDB Batch Manager]", StringUtil.Format("Executing batch is failed. Error: {0}", args));
          }

          throw new Exception(owner.updateErrors.ToString());
        }

        if (error!=null){
          if (logger!=null){
            args=new string[1];
            args[0]=StringUtil.ExceptionMessage(error);
            logger.Log(ErrorLevel, "[RealDB Batch Manager]", StringUtil.Format("Executing batch is failed. Error: {0}", args));
          }

          throw error;
        }

        if (logger!=null){
          args=new string[1];
          args[0]=string.Concat(updated);
          logger.Log(InfoLevel, "[" + owner.GetUserConnectionId() + "|Q-Id]\t[SQL |Bulk  ] [RealDB Batch Manager]", StringUtil.Format("Executing batch is finished. Effected Rows: {0}", args), "SQL ", "Bulk  ");
        }

        return affectedRows;
      }

      /// <summary>
      /// An out-of-range index, or a call before any ExecuteBatch, gives 0.
      /// </summary>
      public int GetBatchAffectedRows(int index){
        if (affectedRows==null){
          return 0;
        }

        if (index>=0 && index<affectedRows.Length){
          return affectedRows[index];
        }

        return 0;
      }

      /// <summary>
      /// A row's own RowError is returned first. Otherwise the owner's accumulated error text is
      /// returned for whatever index is asked, and null when there is none. While a table exists,
      /// the index must be within its rows.
      /// </summary>
      public Exception GetBatchError(int index){
        if (this.table!=null && this.table.Rows[index].HasErrors){
          return new Exception(this.table.Rows[index].RowError);
        }

        if (owner.updateErrors!=null && owner.updateErrors.I()>0){
          return new Exception(owner.updateErrors.ToString());
        }

        return null;
      }

      public int GetBatchCount(){
        return count;
      }

      /// <summary>
      /// Sets up the table and the adapter's InsertCommand. Each parameter becomes an object-typed
      /// table column and a command parameter whose SourceColumn is that column, so Update copies
      /// the row's value in. The command parameter name is the raw name when the statement filter's
      /// K flag is set, else the rebuild options' named form of "@" plus the name. The transaction
      /// open at this first call is attached to the command.
      /// </summary>
      private void InitializeAdapter(string sql, QueryParameterCollection parameters){
        this.table=new System.Data.DataTable();
        adapter=owner.CreateDataAdapter();
        // ContinueUpdateOnError makes Update flag a failing row with RowError and go on to the
        // next row, which is what the per-row results in ExecuteBatch read.
        adapter.ContinueUpdateOnError=true;
        if (parameters==null || parameters.Size()==0){
          if (logger!=null){
            logger.Log(ErrorLevel, "[RealDB Batch Manager]", "The parameters is null or empty");
          }

          throw new Exception("The parameters is null or empty");
        }

        RebuildOptions options=owner.CreateRebuildOptions();
        adapter.InsertCommand=owner.GetDbConnection().CreateCommand();
        adapter.InsertCommand.CommandText=sql;
        // UpdatedRowSource None keeps command output from being written back into the batch rows.
        adapter.InsertCommand.UpdatedRowSource=UpdateRowSource.None;
        if (owner.transaction!=null){
          adapter.InsertCommand.Transaction=owner.transaction;
        }

        bool useRawNames=owner.GetStatementFilter().K;
        foreach (QueryParameter parameter in parameters) {
          string name=parameter.GetName();
          DbParameter dbParameter=adapter.InsertCommand.CreateParameter();
          dbParameter.ParameterName=useRawNames ? name : new SqlValueExpression("@" + name).GetValueAsNamedParameter(options);
          dbParameter.SourceColumn=name;
          adapter.InsertCommand.Parameters.Add(dbParameter);
          this.table.Columns.Add(new DataColumn(name, typeof(object)));
        }
      }
    }

    /// <summary>
    /// Holds the event and delegate from BindEvent so that UnbindEvent removes the same delegate
    /// instance.
    /// </summary>
    public sealed class RowUpdatedBinding {
      public EventInfo Event;
      public MulticastDelegate Handler;

      public RowUpdatedBinding(){
      }
    }

    /// <summary>
    /// Marker that CreateDataAdapter looks for on non-public instance methods to find the
    /// RowUpdated handler.
    /// </summary>
    public sealed class RowUpdatedAttribute : System.Attribute{
      public RowUpdatedAttribute(){
      }
    }

    public sealed class QualifiedName {
      public string Catalog;
      public string Schema;
      public string Table;
      public string Column;
      public string Alias;

      public QualifiedName(string catalog, string schema, string table, string column, string alias){
        Catalog=catalog;
        Schema=schema;
        Table=table;
        Column=column;
        Alias=alias;
      }
    }
  }
}
