/*
 * Provides the shared execution pipeline for query statements; subclasses supply CreateResultSet
 * and may override the Initialize hooks. SetContext must run first, because it sets the provider
 * and capability options that the execution methods read without null checks. ExecuteQuery2
 * optionally logs the SQL and parameters, then prepares the statement once: it binds parameters
 * and applies rewrites such as provider function filters, date filters, normalization,
 * pre-evaluation and a MaxRows limit. It then records license statistics, builds and wraps the
 * result set, and turns any failure into a logged DataAccessException. PrepareStatement runs the
 * same preparation ahead of time when the connection allows it, and CatalogSchemaFilter checks
 * that referenced catalogs and schemas belong to the connection.
 */
using System;
using EvdeFen.Sql;

#nullable disable
namespace DevOpsConnector
{
internal abstract class StatementBase
{
    protected internal DevOpsConnection requestContext;
    protected internal DataConnection provider;
    protected internal IDataStatement statement;
    protected internal PreparedResult preparedResult;
    protected internal ILogger logger;
    /// <summary>
    /// Zero after construction; a non-zero mode suppresses the MaxRows limit in ApplyRewrites and
    /// is passed to FetchOptions.b, which can make PrepareBindings skip binding.
    /// </summary>
    protected internal int executionMode;
    protected internal SqlParser parser;
    /// <summary>
    /// ResolveTable resolves the statement's table when this is 1; CacheManager and
    /// ResetSchemaCache both set 1.
    /// </summary>
    protected internal int resultType;
    protected internal int timeout;
    protected internal bool hasResults;
    protected internal SqlTable cacheTable;
    protected internal CacheDictionary<string, ColumnGroup> columnCache;
    protected internal bool isTracking;
    protected internal bool isExecuting;
    /// <summary>
    /// The connection's capability checker, taken in SetContext; it is null until then.
    /// </summary>
    protected internal ITypeMapper options;
    protected internal QueryParameterCollection parameters = new QueryParameterCollection();
    /// <summary>
    /// GetFetchSize returns this unchanged unless a subclass overrides it.
    /// </summary>
    protected internal int fetchSize = 6;
    protected internal bool useNormalization = true;
    protected internal bool enableParameterBinding = true;
    private CacheDictionary<string, object> propertyCache;
    private string originalSql;
    private IDataMetadata metadata;
    /// <summary>
    /// Volatile because Cancel can set it while ExecuteQuery2 runs elsewhere; ExecuteQuery2 resets
    /// it to false at entry.
    /// </summary>
    internal volatile bool isCancelled;
    /// <summary>
    /// The Clock.T() value stamped by BeginStatistics at each execution.
    /// </summary>
    public long startTime;

    /// <summary>
    /// A null return marks the statement type as unsupported, and ExecuteQuery2 turns it into an
    /// ExecuteException that names the type.
    /// </summary>
    protected internal abstract IResultSet CreateResultSet();

    protected internal StatementBase()
    {
        this.executionMode = 0;
        this.isTracking = true;
        this.timeout = 0;
    }

    /// <summary>
    /// Stores the parameters, clears the cancel flag and runs the pipeline; num keeps the start
    /// time for the completion log. Any exception leaves through the catch below, which logs it and
    /// rethrows it as a DataAccessException.
    /// </summary>
    public virtual IResultSet ExecuteQuery2(QueryParameterCollection d)
    {
        this.logger = this.provider.GetLogger();
        this.parameters = d;
        this.isCancelled = false;
        long num = Clock.T();
        if (this.options.k() >= 2)
        {
            // With a logger present, the SQL is rendered from the parser by ColumnLister.h;
            // otherwise the original text is logged.
            string s = this.logger != null ? ColumnLister.h(this.parser) : this.parser.GetOriginal();
            ColumnLister.h(this.provider, s, this.executionMode);
            if (this.parameters != null && this.parameters.Size() > 0)
            {
                SqlTextBuilder builder = new SqlTextBuilder();
                for (int index = 0; index < this.parameters.Size(); ++index)
                {
                    QueryParameter queryParameter = this.parameters.Get(index);
                    if (index != 0)
                        builder.Uj(", ");
                    // Unnamed parameters print their index. Example: an unnamed 5 and a named
                    // @name holding null log as Parameter: 0 = 5, @name = null.
                    builder.Uj(queryParameter.GetName() == null ? string.Concat((object)index) : queryParameter.GetName());
                    builder.Uj(" = ");
                    object originalValue = queryParameter.GetOriginalValue();
                    if (originalValue == null)
                        builder.Uj("null");
                    else if (originalValue is IntervalValue)
                        builder.Uj(((IntervalValue)originalValue).VA(StringUtil.N));
                    else
                        builder.Uj(originalValue);
                }
                DataConnection connection = this.provider;
                string format = "Parameter: {0}";
                object[] objArray = new object[1];
                int index1 = 0;
                string str = builder.ToString();
                objArray[index1] = (object)str;
                string message = MessageFormatter2.F(format, objArray);
                connection.LogMessage(message, 2, "EXEC", "Parsed");
            }
        }
        try
        {
            // Initialization runs only while no statement exists; once PrepareStatement has stored
            // one, later executions skip binding and rewriting.
            if (this.statement == null)
            {
                this.InitializeParameters();
                this.InitializeStatement();
                this.PrepareForExecution();
            }
            this.BeginStatistics();
            IResultSet resultSet = this.CreateResultSet();
            if (resultSet == null)
                throw MessageFormatter.I("ExecuteException", "The query cannot be executed: {0} is not supported.", (object)this.parser.GetStatementType());
            try
            {
                // If wrapping throws, the unwrapped result set is closed before the exception is
                // rethrown, so it is not left open.
                resultSet = this.WrapResultSet(resultSet);
            }
            catch (Exception ex)
            {
                if (resultSet != null)
                {
                    try
                    {
                        resultSet.Close();
                    }
                    catch (Exception ex1)
                    {
                    }
                }
                throw;
            }
            // The completion log is written for unpaged results when options.k() is at least 1,
            // with -1 and the start time taken at entry.
            if (!StatementBase.IsPagedResult(resultSet) && this.options.k() >= 1)
                ColumnLister.U(this.provider, this.parser, this.executionMode, -1L, num);
            return resultSet;
        }
        catch (Exception ex)
        {
            // The failure log shows <NULL> when no parser was set.
            string str1 = this.parser == null ? "<NULL>" : this.parser.GetOriginal();
            this.provider.LogMessage("Query Failed: [" + str1 + "]. Error: " + ErrorFormatter.y(ex), 0, "SQL ", "Messag");
            string[] strArray = StringUtil.X(6);
            foreach (string str2 in strArray)
                this.provider.LogMessage(str2, 5, "SQL ", "Messag");
            this.provider.LogException(ex, 0);
            // A DataAccessException is rethrown with its stack intact; anything else is wrapped,
            // with the original as the inner exception.
            if (ex is DataAccessException)
                throw;
            else
                throw new DataAccessException("EvdeFenStatement", ErrorFormatter.y(ex), ex);
        }
    }

    /// <summary>
    /// Prepares ahead of execution only when AllowPreparedStatement is true (default false);
    /// otherwise it returns the current statement, which is null if none was prepared. isExecuting
    /// stays true throughout, which makes PrepareBindings inside PrepareForExecution return without
    /// binding, and the finally clears it even on failure.
    /// </summary>
    public virtual IDataStatement PrepareStatement()
    {
        this.isExecuting = true;
        try
        {
            IDataAccess dataAccess = this.GetDataAccess();
            if (StringUtil.yc(this.provider.GetConnectionProperty("AllowPreparedStatement"), false))
            {
                this.InitializeParameters();
                this.InitializeStatement();
                this.PrepareForExecution();
                SQLQuery query = new SQLQuery(this.parser, this.resultType, (string)null, (string)null);
                this.statement = this.CreateStatement2(dataAccess, query);
                QueryParameterCollection queryParameters = this.GetParameters();
                // Parameters are attached to the statement before PrepareQuery receives it; the
                // prepared result is kept in preparedResult.
                this.statement.SetQueryParameters(queryParameters);
                this.preparedResult = dataAccess.PrepareQuery(this.statement);
            }
            return this.statement;
        }
        finally
        {
            this.isExecuting = false;
        }
    }

    public DevOpsConnection GetContext()
    {
        DevOpsConnection connection = this.requestContext;
        return connection;
    }

    /// <summary>
    /// requestContext and provider hold the same object, the latter cast to DataConnection, and
    /// options is refreshed from the new context.
    /// </summary>
    public void SetContext(DevOpsConnection d)
    {
        this.requestContext = d;
        this.provider = (DataConnection)d;
        this.options = d.GetCapabilityChecker();
    }

    public SqlParser GetParser()
    {
        SqlParser sqlParser = this.parser;
        return sqlParser;
    }

    public virtual void SetParser(SqlParser d)
    {
        this.parser = d;
    }

    public int GetResultType()
    {
        int p = this.resultType;
        return p;
    }

    public void SetResultType(int d)
    {
        this.resultType = d;
    }

    public int GetTimeout()
    {
        int b = this.timeout;
        return b;
    }

    /// <summary>
    /// A statement that already exists gets the new timeout at once; later ones receive it through
    /// CreateStatement2.
    /// </summary>
    public void SetTimeout(int d)
    {
        this.timeout = d;
        if (this.statement == null)
            return;
        this.statement.SetTimeout(d);
    }

    public int GetExecutionMode()
    {
        int num = this.executionMode;
        return num;
    }

    public void SetExecutionMode(int d)
    {
        this.executionMode = d;
    }

    public QueryParameterCollection GetParameters()
    {
        QueryParameterCollection b = this.parameters;
        return b;
    }

    /// <summary>
    /// Before storing, DateTime values in parameters of data type 5 or 6 are replaced by their
    /// string form in the current culture, with UTC values converted to local time first. A null
    /// collection is stored as null.
    /// </summary>
    public void SetParameters(QueryParameterCollection d)
    {
        if (d != null)
        {
            SqlCollectionEnum<QueryParameter> enumerator = d.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    QueryParameter current = enumerator.Current;
                    if ((current.GetDataType() == 6 || current.GetDataType() == 5) && current.GetOriginalValue() is DateTime)
                    {
                        try
                        {
                            DateTime originalValue = (DateTime)current.GetOriginalValue();
                            string str = "";
                            if (originalValue.Kind == DateTimeKind.Utc)
                                str = originalValue.ToLocalTime().ToString();
                            else
                                str = originalValue.ToString();
                            current.SetValue((object)str);
                        }
                        catch (Exception ex)
                        {
                            // A conversion failure is reported as a DataAccessException that names
                            // the parameter.
                            throw new DataAccessException("Error", MessageFormatter.F("Error parsing date value in parameter [{0}]", (object)current.GetName()), ex);
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                    ((IDisposable)enumerator).Dispose();
            }
        }
        this.parameters = d;
    }

    public void SetUseNormalization(bool d)
    {
        this.useNormalization = d;
    }

    public void SetEnableParameterBinding(bool d)
    {
        this.enableParameterBinding = d;
    }

    /// <summary>
    /// The flag is set before the provider is asked to cancel the current statement.
    /// </summary>
    public void Cancel()
    {
        this.isCancelled = true;
        this.GetDataAccess().CancelQuery(this.statement);
    }

    /// <summary>
    /// Clearing statement makes the next ExecuteQuery2 run initialization again.
    /// </summary>
    public virtual void Close()
    {
        if (this.statement != null)
        {
            this.statement.Close();
            this.statement = (IDataStatement)null;
        }
        if (this.propertyCache == null)
            return;
        this.propertyCache = (CacheDictionary<string, object>)null;
    }

    public virtual void ResolveCacheTable()
    {
        this.cacheTable = this.GetResolvedTable();
    }

    public virtual int GetFetchSize()
    {
        int num = this.fetchSize;
        return num;
    }

    public virtual bool ShouldNormalize()
    {
        bool flag = true;
        return flag;
    }

    /// <summary>
    /// Null when no statement has been created.
    /// </summary>
    public SQLQuery GetQuery3()
    {
        SQLQuery sqlQuery = this.statement != null ? this.statement.GetQuery() : (SQLQuery)null;
        return sqlQuery;
    }

    public void SetOriginalSql(string d)
    {
        this.originalSql = d;
    }

    public string GetOriginalSql()
    {
        string d = this.originalSql;
        return d;
    }

    public bool IsCancelled()
    {
        bool cancelled = this.isCancelled;
        return cancelled;
    }

    /// <summary>
    /// Asks the provider for a filtered data access on every call; nothing is kept here.
    /// </summary>
    public IDataAccess GetDataAccess()
    {
        IDataAccess dataAccess = this.provider.CreateFilteredDataAccess();
        return dataAccess;
    }

    /// <summary>
    /// Created on first use from the provider and reused after that.
    /// </summary>
    internal IDataMetadata GetMetadata()
    {
        if (this.metadata == null)
            this.metadata = (IDataMetadata)new DataMetadata(this.provider);
        IDataMetadata t = this.metadata;
        return t;
    }

    /// <summary>
    /// Chooses the target table. It returns an empty table when there is no statement, the
    /// statement's table unchanged when d's capability checker O() is true, and the resolved table
    /// when f is 1 or the parser has an EXEC. A callable gets the unresolved table, and anything
    /// else gets an empty table. Example: with f 1, a statement table returns table.Resolve(),
    /// while a statement without a table returns null.
    /// </summary>
    public static SqlTable ResolveTable(DataConnection d, SqlParser e, int f)
    {
        SqlTable sqlTable1;
        if (e.GetStatement() == null)
            sqlTable1 = new SqlTable("");
        else if (d.GetCapabilityChecker().O())
        {
            if (e.GetStatement() != null)
            {
                sqlTable1 = e.GetStatement().GetTable();
            }
            else
            {
                sqlTable1 = new SqlTable("");
            }
        }
        else if (f == 1 || e.GetExec() != null)
        {
            SqlTable table = e.GetStatement().GetTable();
            if (table != null)
                table = table.Resolve();
            sqlTable1 = table;
        }
        else if (e.GetCallable() != null)
        {
            sqlTable1 = e.GetStatement().GetTable();
        }
        else
        {
            sqlTable1 = new SqlTable("");
        }
        return sqlTable1;
    }

    /// <summary>
    /// Picks the SQL dialect from the shared options: no value gives the Sqlite builder, a Dialect
    /// object is used directly, and any other value is cast to a dialect name string. Any failure,
    /// including that cast, is rethrown as a DataAccessException.
    /// </summary>
    protected internal static SqlBuilder CreateSqlBuilder()
    {
        try
        {
            object configAsObject = AzureDevOpsSettings.sharedOptions.GetConfigAsObject(DbOptions.Dialect);
            if (null == configAsObject)
                return SqlBuilder.CreateBuilder("Sqlite");
            if (configAsObject is Dialect)
                return SqlBuilder.CreateBuilder((Dialect)configAsObject);
            return SqlBuilder.CreateBuilder((string)configAsObject);
        }
        catch (Exception ex)
        {
            throw new DataAccessException("", ErrorFormatter.y(ex), ex);
        }
    }

    protected internal virtual void BeginStatistics()
    {
        // The start time is stamped before the early returns, so every execution sets it.
        this.startTime = Clock.T();
        if (this.options.c())
            return;
        LicenseInfo license = ConnectionSettings2.GetLicense();
        if (license == null || this.parser == null)
            return;
        StatementType statementType = this.parser.GetStatementType();
        // SELECT calls license.P with 1, and INSERT, UPDATE and DELETE call it with 2, each with a
        // count of 1; other statement types record nothing.
        if (StatementType.SELECT == statementType)
        {
            license.P(this.provider, 1, 1);
        }
        else
        {
            if (StatementType.INSERT != statementType && StatementType.UPDATE != statementType && StatementType.DELETE != statementType)
                return;
            license.P(this.provider, 2, 1);
        }
    }

    /// <summary>
    /// Returns the input unchanged when options.c() is true or there is no license. Otherwise it
    /// reports a positive affected-row count to the license, ignoring a failure to read it, and
    /// picks a wrapper by type. The combined multiple-and-stored-procedure case is tested first,
    /// because a result set implementing both would otherwise match the multiple-result wrapper. A
    /// null input comes back as null.
    /// </summary>
    protected internal virtual IResultSet WrapResultSet(IResultSet d)
    {
        if (this.options.c())
            return d;
        LicenseInfo license = ConnectionSettings2.GetLicense();
        if (license != null)
        {
            int rows = 0;
            if (d != null)
            {
                try
                {
                    rows = d.GetRowsAffected();
                }
                catch (Exception ex)
                {
                }
            }
            if (rows > 0)
                license.P(this.provider, 4, rows);
            if (d is IMultipleResultSet && d is ISPResultSet)
                return (IResultSet)new MultipleStoredProcResultSet(this.provider, d, license);
            if (d is IMultipleResultSet)
                return (IResultSet)new MultipleResultSetWrapper(this.provider, d, license);
            if (d is ISPResultSet)
                return (IResultSet)new StoredProcResultSet(this.provider, d, license);
            if (d != null)
                return (IResultSet)new ForwardingResultSet(this.provider, d, license);
        }
        return d;
    }

    /// <summary>
    /// Bindings are applied before rewrites, and cacheTable is recomputed only when a rewrite
    /// reports a change.
    /// </summary>
    protected internal virtual void PrepareForExecution()
    {
        this.PrepareBindings();
        if (!this.ApplyRewrites())
            return;
        this.cacheTable = this.GetResolvedTable();
    }

    protected internal virtual void InitializeStatement()
    {
    }

    protected internal virtual void InitializeParameters()
    {
    }

    /// <summary>
    /// Returns whether the parser changed. Rewrites run only when options.O() is false and a
    /// statement exists. They apply the provider function filter (the configured one or a new
    /// default), then the criteria date filter and SQL normalization when enabled, then
    /// pre-evaluation. Normalization rebuilds the SQL text and swaps the parser through
    /// ReplaceParser, which binds parameters again.
    /// </summary>
    public virtual bool ApplyRewrites()
    {
        bool flag = false;
        if (!this.options.O() && this.parser.GetStatement() != null)
        {
            ProviderFunctionFilter filter = ProviderFunctionFilter.M((ProviderFunctionFilter)this.provider.GetRawOption(DbOptions.CustomizedProviderFunctionFilter));
            if (filter == null)
                filter = new ProviderFunctionFilter();
            filter.y((DevOpsConnection)this.provider);
            flag |= filter.Modify(this.parser);
            if (this.provider.GetBoolOption(DbOptions.CriteriaDateFilter, false))
                flag |= new CriteriaDateFilter((DevOpsConnection)this.provider).Modify(this.parser);
            if (this.provider.GetBoolOption(DbOptions.AllowNormalizeSQL, false))
            {
                string sql = StatementBase.CreateSqlBuilder().Build(this.parser.GetStatement());
                this.ReplaceParser(new SqlParser(sql, (SqlStatement)this.parser.GetStatement().Clone(), this.parser.GetStatementType()));
                flag = true;
            }
            if (this.parser.GetStatement() != null)
                flag |= this.RunPreEvaluate();
        }
        // MaxRows defaults to -1, which leaves the query without a limit.
        int num = StringUtil.P(this.provider.GetConnectionProperty("MaxRows"), -1);
        // A limit is added only for a SELECT in mode 0 that is not a stored procedure, when
        // options.O() is false and MaxRows is at least 0.
        if (this.executionMode != 0 || this.parser.IsStoredProcedure() || (this.options.O() || this.parser.GetStatementType() != StatementType.SELECT || num < 0))
            return flag;
        SqlQueryStatement select = this.parser.GetSelect();
        // A positive limit already in the query is kept.
        if (select.GetLimit() > 0)
            return flag;
        MaxRowsLimiter limiter = new MaxRowsLimiter();
        limiter.Modify(this.parser);
        if (!limiter.y())
            return flag;
        // Example: MaxRows 100 sets the SELECT's limit to the numeric literal 100 and reports a
        // change.
        this.parser.GetSelect().SetLimitExpr((SqlExpression)new SqlValueExpression(SqlValueType.NUMBER, string.Concat((object)num)));
        return true;
    }

    public virtual void NormalizeQuery(SqlParser d)
    {
        // ShouldNormalize returns true here, so the provider's NormalizationOptions are used; a
        // subclass returning false gets the default normalizations.
        string[] strArray = this.ShouldNormalize() ? (string[])this.provider.GetRawOption(DbOptions.NormalizationOptions) : NormalizationOption.DEFAULT_NORMALIZATIONS;
        NormalizationOption optionNotNull = NormalizationOption.BuildNormalizationOption(strArray);
        SqlParser.Normalize(d, (IDataConnection)this.provider, optionNotNull);
    }

    public void PrepareBindings()
    {
        // No binding happens while PrepareStatement runs or when FetchOptions.b accepts the
        // execution mode.
        if (this.isExecuting || FetchOptions.b(this.executionMode))
            return;
        this.BindParameters(this.parser, this.parameters, this.provider.GetSourceTimeFormats());
    }

    protected internal SqlTable GetResolvedTable()
    {
        SqlTable sqlTable = StatementBase.ResolveTable(this.provider, this.parser, this.resultType);
        return sqlTable;
    }

    protected internal virtual CacheDictionary<string, ColumnGroup> GetColumnCache()
    {
        // Computed once from the provider's statement views and reused; it stays null while no
        // cache table has been resolved.
        if (this.columnCache != null || this.cacheTable == null)
            return this.columnCache;
        this.columnCache = this.provider.GetStatementViews(this.parser.GetStatement());
        return columnCache;
    }

    /// <summary>
    /// The new parser is bound right away, so its parameter markers get values.
    /// </summary>
    protected internal void ReplaceParser(SqlParser d)
    {
        this.parser = d;
        this.PrepareBindings();
    }

    protected internal static void CheckReadOnlyColumn(DevOpsConnection d, SqlColumn e, ColumnGroup f)
    {
        // The update is allowed unless the column passes both checks on f while
        // allowreadonlycolumnsinupdate is false; only in that case is the read-only error thrown.
        bool flag = !((ColumnInfoMap<ColumnInfo>)f).P(e.GetColumnName()) || !f.Pr(e.GetColumnName()) || d.GetBoolConnectionProperty("allowreadonlycolumnsinupdate", false);
        if (flag)
            return;
        throw MessageFormatter.I("ReadOnlyException", "Column [{0}] could not be updated. This column is read-only.", (object)e.GetColumnName());
    }

    /// <summary>
    /// Any failure from the pre-evaluator is rethrown as a DataAccessException tagged preEvaluate.
    /// </summary>
    protected internal bool RunPreEvaluate()
    {
        PreEvaluator evaluator = new PreEvaluator(this.GetContext());
        try
        {
            return evaluator.Modify(this.parser);
        }
        catch (Exception ex)
        {
            throw new DataAccessException("preEvaluate", StringUtil.LD(ex), ex);
        }
    }

    protected internal void ApplyCatalogSchemaFilter()
    {
        // The query scope defaults to catalog and schema.
        string[] strArray = this.provider.GetStringArrayOptionOrDefault(DbOptions.DefaultQueryScope, new string[2]{ "catalog", "schema" });
        if (this.options.a() || strArray.Length <= 0)
            return;
        bool multipleCatalogs = this.provider.GetBoolOption(DbOptions.SupportsMultipleCatalogs, false);
        bool multipleSchemas = this.provider.GetBoolOption(DbOptions.SupportsMultipleSchemas, false);
        // Nothing is checked without a statement, or when the provider supports both multiple
        // catalogs and multiple schemas, since both checks would be turned off anyway.
        if (this.parser == null || this.parser.GetStatement() == null || (multipleCatalogs && multipleSchemas))
            return;
        StatementBase.CatalogSchemaFilter filter = new StatementBase.CatalogSchemaFilter(this.provider);
        // Each check is turned off when the provider supports several of that kind or the scope
        // test on its name fails.
        if (multipleCatalogs || !StringUtil.yk(strArray, "catalog"))
            filter.SetVerifyCatalog(false);
        if (multipleSchemas || !StringUtil.yk(strArray, "schema"))
            filter.SetVerifySchema(false);
        new StatementAnalyzer((IDataConnection)this.provider, (SqlStatement)null).ApplyModifier(this.parser.GetStatement(), filter);
    }

    /// <summary>
    /// Gives each parameter marker in the statement the value of the matching parameter, together
    /// with its data type and the source time formats. A marker with no match raises an error
    /// unless AllowUserVariables is true, in which case it stays unbound. A missing parser,
    /// statement or parameter list means nothing is bound.
    /// </summary>
    protected internal void BindParameters(SqlParser d, QueryParameterCollection e, SourceDataTimeFormats f)
    {
        if (d == null || d.GetStatement() == null)
            return;
        SqlCollection<SqlValueExpression> parameterList = d.GetStatement().GetParameterList();
        if (parameterList == null)
            return;
        SqlCollectionEnum<SqlValueExpression> enumerator = parameterList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                SqlValueExpression current = enumerator.Current;
                if (current.IsParameter())
                {
                    QueryParameter parameter = this.FindParameter(e, current.GetParameterName());
                    if (parameter == null)
                    {
                        if (!this.provider.GetBoolConnectionProperty("AllowUserVariables", false))
                            throw new DataAccessException("EvdeFenStatement", MessageFormatter.F("Unable to bind the parameter: {0}.", (object)current.GetParameterName()));
                    }
                    else
                        current.UpdateValue(new SqlValue(parameter.GetDataType(), parameter.GetOriginalValue(), f));
                }
            }
        }
        finally
        {
            if (enumerator != null)
                ((IDisposable)enumerator).Dispose();
        }
    }

    protected internal virtual IDataStatement CreateStatement2(IDataAccess d, SQLQuery e)
    {
        // The statement timeout is applied right after creation; a null statement is returned as
        // is.
        IDataStatement dataStatement = d.CreateStatement(e);
        if (dataStatement != null)
            dataStatement.SetTimeout(this.timeout);
        return dataStatement;
    }

    /// <summary>
    /// Runs RESET SCHEMA CACHE through a separate statement on the same context and closes its
    /// result even if execution fails.
    /// </summary>
    protected internal void ResetSchemaCache()
    {
        IResultSet resultSet = (IResultSet)null;
        try
        {
            ResetSchemaStatement resetStatement = new ResetSchemaStatement();
            resetStatement.SetContext(this.requestContext);
            resetStatement.SetParser(SqlParser.Parse("RESET SCHEMA CACHE"));
            resetStatement.SetResultType(1);
            resultSet = resetStatement.ExecuteQuery2(new QueryParameterCollection());
        }
        finally
        {
            if (resultSet != null)
                resultSet.Close();
        }
    }

    /// <summary>
    /// Unwraps one ForwardingResultSet layer, then returns true only for an IPageResult that
    /// supports paging.
    /// </summary>
    private static bool IsPagedResult(IResultSet d)
    {
        IResultSet resultSet;
        if (d is ForwardingResultSet)
            resultSet = ((ForwardingResultSet)d).GetInnerRS();
        else
            resultSet = d;
        if (resultSet is IPageResult && ((IPageResult)resultSet).IsPagingSupport())
            return true;
        else
            return false;
    }

    private QueryParameter FindParameter(QueryParameterCollection d, string e)
    {
        // Scans in order and returns the first match, so a later duplicate name is never returned;
        // returns null when nothing matches.
        for (int index = 0; index < d.Size(); ++index)
        {
            QueryParameter queryParameter = d.Get(index);
            if (queryParameter != null && queryParameter.GetName() != null)
            {
                // A leading @ is skipped on both names before comparing, so @id matches id. A
                // parameter with a null name is not matched by name.
                int num1 = e.StartsWith("@") ? 1 : 0;
                string name = queryParameter.GetName();
                int num2 = name.StartsWith("@") ? 1 : 0;
                if (StringUtil.q(e, num1, name, num2))
                    return queryParameter;
            }
        }
        return (QueryParameter)null;
    }

    /// <summary>
    /// Column resolver that rejects a source table whose catalog or schema differs from the
    /// connection's; the names are fetched lazily.
    /// </summary>
    internal sealed class CatalogSchemaFilter : ColumnResolver
    {
        private DataConnection connection;
        private bool verifyCatalog;
        private bool verifySchema;
        private bool caseSensitive;
        private string catalogName;
        private string schemaName;

        public CatalogSchemaFilter(DataConnection d)
        {
            this.connection = d;
            this.verifyCatalog = true;
            this.verifySchema = true;
        }

        public void SetVerifyCatalog(bool d)
        {
            this.verifyCatalog = d;
        }

        public void SetVerifySchema(bool d)
        {
            this.verifySchema = d;
        }

        /// <summary>
        /// Only source tables are checked, and a table without a catalog or schema skips that
        /// check. A schema also passes when it matches UserViews.
        /// </summary>
        public void ValidateTable(ColumnMetaReader d, SqlTable e)
        {
            if (!e.IsSourceTable())
                return;
            if (this.verifyCatalog && e.GetCatalog() != null && !this.NamesMatch(this.GetCatalogName(), e.GetCatalog()))
                throw MessageFormatter.I("Verification", MessageFormatter.F("The catalog name '{0}' is invalid.", (object)e.GetCatalog()));
            if (this.verifySchema && e.GetSchema() != null && (!this.NamesMatch(this.GetSchemaName(), e.GetSchema()) && !this.NamesMatch("UserViews", e.GetSchema())))
                throw MessageFormatter.I("Verification", MessageFormatter.F("The schema name '{0}' is invalid.", (object)e.GetSchema()));
        }

        /// <summary>
        /// Two nulls match and a single null does not; otherwise the comparison is exact when
        /// caseSensitive is set and goes through StringUtil.yr when it is not.
        /// </summary>
        private bool NamesMatch(string d, string e)
        {
            bool flag;
            if (d != null && e != null)
            {
                if (this.caseSensitive)
                    flag = d != null && d.Equals(e);
                else
                    flag = StringUtil.yr(d, e);
            }
            else
                flag = d == null && e == null;
            return flag;
        }

        private string GetCatalogName()
        {
            // Fetched on first use and cached; a null from the connection is fetched again on the
            // next call.
            if (this.catalogName == null)
                this.catalogName = this.connection.GetCatalogName();
            string h = this.catalogName;
            return h;
        }

        private string GetSchemaName()
        {
            if (this.schemaName == null)
                this.schemaName = this.connection.GetSchemaName();
            string p = this.schemaName;
            return p;
        }
    }
}
}
