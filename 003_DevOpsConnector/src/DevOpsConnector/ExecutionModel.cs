/*
 * Sits between a data connection and a downstream IDataAccess and decides how each statement runs.
 * Passthrough mode and non-SELECT statements go straight to the downstream source, except that an
 * UPDATE with a FROM clause is rewritten into one SELECT followed by one UPDATE per fetched row. A
 * SELECT is first evaluated for how much of it the downstream source can execute, and then it is
 * sent whole, pushed partly through a ParameterSource, or decomposed into a CursorResultSet that
 * calls back into this instance. Metadata, transaction and connection calls forward to the
 * downstream source through overridable Core methods. The static tracing state is shared by every
 * instance and guarded by a lock on callStack. TraceEnter pushes a context that TraceExit later
 * pops and reports.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// Each instance owns one cancellation context and one ContextInfo. These are handed to the
    /// join readers and parameter sources it creates, so they act for every query run through that
    /// instance.
    /// </summary>
    class ExecutionModel : ConnectionContext, IDataAccess
    {
        public static bool Verbose = false;
        public static bool TraceEnabled = false;
        /// <summary>
        /// TraceExit dumps schema and data only for the context whose counter equals this id.
        /// TraceEnter numbers contexts from 1, so the value 0 turns the dump off.
        /// </summary>
        public static int ExitContextId = 0;
        /// <summary>
        /// Static initializers run in textual order, so this takes TraceEnabled's value at type
        /// initialization, which is false. Setting TraceEnabled later does not change it.
        /// </summary>
        public static bool TraceUnsupportedOps = TraceEnabled;
        /// <summary>
        /// Holds one {context text, counter} pair per open trace context, with the newest last.
        /// Every trace method also locks on this object.
        /// </summary>
        public static ItemList<object[]> callStack = new ItemList<object[]>();
        public static bool DebugMode = false;
        public static bool DiagnosticsEnabled = false;

        /// <summary>
        /// The downstream data access that unsupported work and all metadata and transaction calls
        /// go to. The constructor rejects null and rejects this instance.
        /// </summary>
        IDataAccess next;
        DataConnection connection;
        /// <summary>
        /// Cached once at construction. When it is true, DelegatesToNext hands every non-union
        /// statement to the downstream context.
        /// </summary>
        bool nextIsContext;
        ContextInfo settings;
        /// <summary>
        /// Numbers instances for trace prefixes only. Because instanceId takes the post-increment
        /// value, the first instance gets 0.
        /// </summary>
        static int instanceCounter = 0;

        /// <summary>
        /// Uses ContextInfo.U as the page settings.
        /// </summary>
        public ExecutionModel(IDataConnection dataConnection, IDataAccess nextAccess)
            : this(dataConnection, nextAccess, ContextInfo.U)
        {

        }
        /// <summary>
        /// Passed to every join reader built by CreateJoin. ExecuteQuery calls b on it before each
        /// SELECT, and CancelQuery calls h on it.
        /// </summary>
        ExecutionContext2 cancellation = new ExecutionContext2();
        int instanceId = instanceCounter++;

        public ExecutionModel(IDataConnection dataConnection, IDataAccess nextAccess, ContextInfo contextInfo)
        {
            // The cast throws InvalidCastException if the caller passes any other IDataConnection
            // implementation.
            connection = (DataConnection) dataConnection;
            next = nextAccess;
            AssertHelper.Check(!(next == null), "You should pass data source instance to ExecModel c-tor");
            AssertHelper.Check(!(next == this), "When class is inherited, you cannot use 'this' instance as argument value in c-tor. You should override ExecModel methods instead.");
            // Captures nextIsContext before any query runs, because BuildJoin and ExecuteQuery
            // rely on it.
            nextIsContext = next is ConnectionContext;
            RegisterAggregateFunctions();
            // settings must be assigned before InitPageSize runs, because InitPageSize ends by
            // calling settings.M with the computed size. InitPageSize can also throw, which aborts
            // construction.
            settings = contextInfo;
            InitPageSize();
        }

        /// <summary>
        /// Builds a new ConnectionOptions over the connection on every call rather than caching it.
        /// </summary>
        public ConnectionOptions GetOptions() { return new ConnectionOptions(GetConnection()); }

        public DataConnection GetConnection()
        {

            return connection;
        }

        /// <summary>
        /// Prefers the downstream source as evaluator when it implements IQueryEvaluation, and
        /// otherwise asks the connection for one. The evaluation result is returned unchanged.
        /// Tracing only adds a console line with the result info and the difference between two
        /// Clock.T readings.
        /// </summary>
        public IQueryEvaluationResult EvaluateQuery(SQLQuery query)
        {
            IQueryEvaluation evaluation = next is IQueryEvaluation ? (IQueryEvaluation)next : GetConnection().CreateQueryEvaluator();
            long started = Clock.T();
            IQueryEvaluationResult evaluated = evaluation.CanExecute(query);
            bool skipTrace = !TraceEnabled;
            ResultInfo info;
            string elapsed;
            IQueryEvaluationResult result;

            if (!skipTrace)
            {
                info = evaluated.GetResultInfo();
                elapsed = String.Format(" (evaluated in {0} msec)", (Clock.T() - started));
                Console.Out.WriteLine("Evaluation result -> " + info + elapsed);
            }
            result = evaluated;
            return result;
        }
        public ContextInfo GetPageSettings()
        {
            return settings;
        }
        public IDataAccess GetDataAccess()
        {

            // Goes through the connection's data access, not through next. ExecuteUpdateFrom and
            // the non-recursive branch of ExecuteEvaluated rely on this.
            return GetConnection().GetDataAccess();
        }
        /// <summary>
        /// Wraps the parsed statement together with the caller's statement and bindings. Callers
        /// here always pass null bindings.
        /// </summary>
        public DataStatement WrapStatement(IDataStatement statement, SqlParser parser, QueryBindings bindings)
        {
            return new WrappedStatement(statement, new SQLQuery(parser, 1), bindings);
        }

        public virtual IResultSource BuildJoin(SqlStatement statement, SqlTable table, JoinType joinType)
        {
            // When the downstream source is a ConnectionContext and the statement is not a union,
            // it builds the join itself; otherwise CreateJoin builds a local reader.
            return DelegatesToNext(statement) ? ((ConnectionContext)next).BuildJoin(statement, table, joinType) : CreateJoin(statement, table, joinType);
        }

        /// <summary>
        /// Logs nothing without a logger. Otherwise it prefers the original query text and falls
        /// back to the statement rebuilt with ToString when the original is null.
        /// </summary>
        public void LogExecution(IDataStatement statement)
        {
            DataConnection conn = GetConnection();
            ILogger logger = conn.GetLogger();
            bool hasOriginal;
            string queryText;
            string userConnection;
            if (logger != null)
            {
                queryText = statement.GetQuery().GetQuery().GetOriginal();
                hasOriginal = !(queryText == null);

                if (!hasOriginal)
                {
                    queryText = statement.GetQuery().GetQuery().GetStatement().ToString();
                }
                userConnection = conn.GetConnectionProperty("_userconnection");
                string message = MessageFormatter2.F("Executing query: [{0}]", new object[] { queryText });
                // Format placeholders map to the array in order: {0} is the _userconnection
                // property, {1} the formatted message, and {2} and {3} the tags EXEC and Normlz.
                logger.Log(3, "", "[{0}|Q-Id]\t[{2}|{3}] {1}", new string[] { userConnection, message, "EXEC", "Normlz" }, "EXEC", "Normlz");
            }
        }
        /// <summary>
        /// Picks the page size by the PageSizeValueSource option. In Fixed mode, FixedPageSize 100
        /// gives 500. In ConnectionString mode, PageSize "20" gives 100. Any other value (default
        /// "Other") takes SQLEngineCacheSize as is. The first two modes require a positive result;
        /// the last accepts anything, including the -1 fallback.
        /// </summary>
        private void InitPageSize()
        {
            string source = "Other";

            source = this.connection.GetStringOptionOrDefault(DbOptions.PageSizeValueSource, source);
            var defaultSize = -1;
            int pageSize, size;
            bool required = true;
            string pageSizeText;
            Exception error;
            ILogger logger;
            int cacheSize;
            string cacheSizeText;
            if (StringHelpers.EqualsIgnoreCase(source, "Fixed"))
            {
                // If FixedPageSize is absent, -1 yields a size of -5, and the check below throws.
                pageSize = this.connection.GetIntOption(DbOptions.FixedPageSize, defaultSize);
                size = 5 * pageSize;
            }
            else
            {
                if (StringHelpers.EqualsIgnoreCase(source, "ConnectionString"))
                {
                    // A missing or unparsable PageSize only logs and leaves -1, so the size
                    // becomes -5 and construction fails below.
                    pageSize = defaultSize;
                    pageSizeText = this.connection.GetConnectionProperty("PageSize");

                    if (!(pageSizeText == null))
                    {
                        try
                        {
                            pageSize = Int32.Parse(pageSizeText);
                        }
                        catch (Exception exc)
                        {
                            error = exc;
                            logger = this.connection.GetLogger();
                            if (!(logger == null))
                            {
                                StatementSource.R(2, "Wrong connection property 'PageSize' value: " + pageSizeText + "[" + error.Message + "]", logger);
                            }
                        }
                    }
                    else
                    {
                        logger = this.connection.GetLogger();
                        if (!(logger == null))
                        {
                            StatementSource.R(2, "Connection property 'PageSize' is not initialized", logger);
                        }
                    }
                    size = 5 * pageSize;
                }
                else
                {
                    cacheSize = -1;
                    // In cache-size mode a missing or unparsable value keeps -1 and does not fail.
                    // The -1 is still passed to settings.M.
                    required = false;
                    cacheSizeText = this.connection.GetConnectionProperty("SQLEngineCacheSize");

                    if (!(cacheSizeText == null))
                    {
                        try
                        {
                            cacheSize = Int32.Parse(cacheSizeText);
                        }
                        catch (Exception exc)
                        {
                            error = exc;
                            logger = this.connection.GetLogger();
                            if (!(logger == null))
                            {
                                StatementSource.R(2, "Wrong connection property 'SQLEngineCacheSize' (default value will be used): " + cacheSizeText + "[" + error.Message + "]", logger);
                            }
                        }
                    }
                    size = cacheSize;
                }
            }
            // Throws only when the mode requires a size and the size is zero or negative.
            if (!(size > 0 || !required))
            {
                throw new Exception("Page size is either wrong or not assigned.");
            }
            settings.M(size);
        }

        /// <summary>
        /// Unions get a UnionResultSet and every other statement gets a PushedQueryReader. Both
        /// receive the downstream source, this instance as context, and the shared cancellation
        /// object.
        /// </summary>
        IResultSource CreateJoin(SqlStatement statement, SqlTable table, JoinType joinType)
        {
            IResultSource result;

            if (statement is SqlSelectUnionStatement)
            {
                SqlSelectUnionStatement union = (SqlSelectUnionStatement)statement;
                result = new UnionResultSet(next, this, union, joinType, cancellation);
            }
            else
            {
                result = new PushedQueryReader(next, this, table, joinType, cancellation);
            }
            return result;
        }

        /// <summary>
        /// Under the callStack lock, it increments the global counter and pushes the pair, so
        /// contexts are numbered 1, 2, 3 across all instances. It does nothing while tracing is
        /// off.
        /// </summary>
        public static void TraceEnter(string context)
        {
            bool locked;
            if (!TraceEnabled)
            {
                return;
            }


            object lockObject = null;
            locked = false;
            try
            {
                // The ref-locked overload of Monitor.Enter sets locked only once the lock is
                // taken, so the finally block releases only a lock that was actually acquired.
                System.Threading.Monitor.Enter(lockObject = callStack, ref locked);
                enterCounter++;
                Console.Out.WriteLine(String.Format("<< Enter (IN) #{0} [{1}] >>", enterCounter, context));
                callStack.Add(new Object[2] { context, enterCounter });
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

        }
        /// <summary>
        /// Combines this instance's id with the counter of the innermost open context. It prints
        /// "[First entry]" when the stack is empty, and it returns an empty string while tracing is
        /// off.
        /// </summary>
        private string GetTracePrefix()
        {
            bool locked;
            string prefix;
            if (!TraceEnabled)
            {
                return "";
            }

            object lockObject = null;
            locked = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject = callStack, ref locked);
                prefix = "Execmodel(" + instanceId + " instance) " + (callStack.GetCount() == 0 ? "[First entry]" : " loop in [Context #" + ((Int32)callStack.ItemAt(callStack.GetCount() - 1)[1]) + "]") + " -> \n\t";
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            return prefix;
        }
        public static void TraceMessage(string message)
        {
            string prefix;
            bool locked;
            if (!TraceEnabled)
            {
                return;
            }

            object lockObject = null;
            locked = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject = callStack, ref locked);
                // Prefixes the message with the innermost open context number, or with nothing
                // when no context is open.
                prefix = callStack.GetCount() == 0 ? "" : "[Current context #" + ((Int32)callStack.ItemAt(callStack.GetCount() - 1)[1]) + "] ";
                Console.Out.WriteLine(prefix + message);
            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

        }
        /// <summary>
        /// Pops only the innermost context, and does nothing if the stack is empty or that
        /// context's counter equals the last one exited, so a repeated exit for the same context is
        /// ignored. On an error it prints the exception and stops. A schema and data dump follows
        /// only for ExitContextId.
        /// </summary>
        public static void TraceExit(Exception exception, IResultSet resultSet)
        {
            object[] entry;
            ColumnInfo[] columns;
            bool locked;
            if (!TraceEnabled)
            {
                return;
            }
            object lockObject = null;
            locked = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject = callStack, ref locked);
                if (callStack.GetCount() == 0)
                {
                    // A return inside the try still runs the finally block, so the lock is
                    // released on every early exit.
                    return;
                }
                entry = callStack.ItemAt(callStack.GetCount() - 1);
                if (lastExitedContext == (Int32)entry[1])
                {
                    return;
                }
                lastExitedContext = (Int32)entry[1];

                callStack.RemoveAt(callStack.GetCount() - 1);
                if (exception != null)
                {
                    Console.Out.WriteLine(String.Format("<< Exception while Exit (OUT) and getting result of context #{0} [{1}] ({2})>> \n\t", new object[] { entry[1], entry[0], exception }));
                    return;
                }
                Console.Out.WriteLine(String.Format("<< Exit (OUT) and getting result of context#{0} [{1}] >> \n\t", new object[] { entry[1], entry[0] }));
                if (entry == null || (Int32)entry[1] != ExitContextId)
                {
                    return;
                }

            }
            finally
            {
                if (locked)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            // The dump runs after the lock is released. TraceData reads resultSet by calling Next
            // until it returns false.
            columns = resultSet.GetMetadata();
            TraceSchema(columns);
            TraceData(resultSet);
        }

        /// <summary>
        /// Prints one line that starts with "#00000 " (0 formatted with d5) and appends "|
        /// table(alias).column(alias) " for each column.
        /// </summary>
        public static void TraceSchema(ColumnInfo[] columns)
        {
            Console.Out.WriteLine("@@@@@@ Intermediate schema");
            string line = String.Format("#{0:d5} ", 0);
            for (var index = 0; index < columns.Length; index++)
            {
                line = String.Format("{0}| {1}.{2} ", line, (columns[index].GetTableName() + "(" + columns[index].GetTableAlias() + ")"), (columns[index].GetColumnName() + "(" + columns[index].GetColumnAlias() + ")"));
            }
            Console.Out.WriteLine(line);
            Console.Out.WriteLine("\n\t");
        }

        /// <summary>
        /// Numbers rows from 1, so the first row starts with "#00001". Each value is appended after
        /// a bar, with null shown as &lt;NULL&gt;.
        /// </summary>
        public static void TraceData(IResultSet resultSet)
        {
            ColumnInfo[] columns = resultSet.GetMetadata();
            Console.Out.WriteLine("@@@@@@ Intermediate data");
            try
            {
                int row = 0;
                while (resultSet.Next())
                {
                    string line = String.Format("#{0:d5} ", (row = row + 1));
                    for (int col = 0; col < columns.Length; col++)
                    {
                        Object value = resultSet.GetValue(col);
                        line = String.Format("{0}|{1}", line, (value == null ? "<NULL>" : value));
                    }
                    Console.Out.WriteLine(line);
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message, not the original exception
                // object.
                throw new Exception("[Tracing info] Getting result set while tracing has been interrupted by exception: " + ex.Message);
            }
            finally
            {
                Console.Out.WriteLine("@@@@@@ \n\t");
            }
        }

        /// <summary>
        /// Opens a CursorResultSet that uses this instance as its execution model, and brackets the
        /// open with TraceEnter and TraceExit. The cursor is returned open.
        /// </summary>
        IResultSet ExecuteDecomposed(IDataStatement statement, QueryParameterCollection parameters, int maxRows, ParameterSource source, string context)
        {
            CursorResultSet cursor = new CursorResultSet(this);
            Exception error = null;
            try
            {
                TraceEnter(context);
                cursor.Open(statement, parameters, maxRows, source);
            }
            catch (Exception ex)
            {
                error = ex;
                // The error is recorded before rethrowing so that TraceExit in finally can report
                // it. The bare throw keeps the original stack trace.
                throw;
            }
            finally
            {
                TraceExit(error, cursor);
            }
            return cursor;
        }
        IResultSet ExecuteUpdateFrom(IDataStatement statement, SqlUpdateStatement update, QueryParameterCollection parameters, int maxRows)
        {
            SqlTable target = update.GetTable();
            SqlCollection<SqlTable> fromTables = update.GetFromClause();
            SqlCollection<SqlColumn> assignments = update.GetColumns();
            SqlCollection<SqlColumn> selectColumns = new SqlCollection<SqlColumn>();
            SqlColumn column;
            SqlExpression valueExpr;
            SqlSelectStatement select;
            DataStatement selectStatement;
            IResultSet rows;
            SqlTextBuilder updateText;
            SqlBuilder builder;
            QueryParameterCollection rowParameters;
            ColumnInfo[] metadata;
            int index;
            String paramName;
            QueryParameter parameter;
            int affected;
            IDataAccess dataAccess;
            SqlTextBuilder rowUpdate;
            object value;
            DataStatement updateStatement = default;
            IResultSet updateResult, result;

            using (var enumerator = assignments.GetEnumerator())
                while (enumerator.MoveNext())
                {
                    column = enumerator.Current;

                    valueExpr = column.GetValueExpr();

                    // Only column references and value expressions can be assigned. Any other
                    // expression throws before anything is executed.
                    if (valueExpr is SqlColumn)
                    {
                        selectColumns.Add((SqlColumn)column.GetValueExpr());
                    }
                    else
                    if (valueExpr is SqlValueExpression)
                    {
                        selectColumns.Add(new SqlConstantColumn((SqlValueExpression)valueExpr));
                    }
                    else
                    {
                        throw new Exception("Expression cannot be assigned in UPDATE statement");
                    }
                }

            // The target's wildcard comes after the assignment values. Result positions below
            // assignments.Size() are therefore SET values, and all later positions are target
            // columns used in the WHERE clause.
            selectColumns.Add(new SqlWildcardColumn(target));

            select = new SqlSelectStatement(update.GetDialectProcessor());
            select.SetColumns(selectColumns);
            select.SetCriteria(update.GetCriteria());
            select.SetTables(fromTables);
            select.SetParameterList(update.GetParameterList());
            selectStatement = WrapStatement(statement, new SqlParser(select), null);
            // Runs the rewritten SELECT with maxRows 0, through the connection's data access.
            rows = GetDataAccess().ExecuteQuery(selectStatement, parameters, 0);
            updateText = new SqlTextBuilder("UPDATE ");
            builder = SqlBuilder.CreateBuilder();
            updateText.Uj(builder.BuildTable(target)).Uj(" SET ");
            rowParameters = new QueryParameterCollection();
            metadata = rows.GetMetadata();

            // Creates one parameter per result column, named by its 1-based position. With 2
            // assignments and a 3-column target there are parameters "1" to "5", and the SET text
            // is "[a]=@1, [b]=@2".
            for (index = 0; index < metadata.Length; index++)
            {
                paramName = "" + (index + 1);
                parameter = new QueryParameter(paramName, metadata[index].GetDataType(), null);
                rowParameters.Add(parameter);
                if (index < assignments.Size())
                {
                    if (index > 0)
                    {
                        updateText.Uj(", ");
                    }
                    updateText.Uj("[").Uj(assignments.Get(index).GetColumnName()).Uj("]");
                    updateText.Uj("=@" + paramName);
                }
            }
            affected = 0;
            dataAccess = GetDataAccess();

            while (rows.Next())
            {
                // Copies the shared SET text so that each row gets its own WHERE clause.
                rowUpdate = new SqlTextBuilder().Uj(updateText);
                rowUpdate.Uj(" WHERE ");
                for (index = 0; index < metadata.Length; index++)
                {
                    parameter = rowParameters.Get(index);
                    value = rows.GetValue(index);
                    // The value is assigned before the SET columns are skipped, so SET parameters
                    // carry this row's values too. The same parameter collection is reused, and
                    // its values are overwritten on each row.
                    parameter.SetValue(value);
                    if (index < assignments.Size())
                    {
                        continue;
                    }
                    // The first WHERE column sits at index assignments.Size(), so " AND " goes
                    // before every later one.
                    if (index > assignments.Size())
                    {
                        rowUpdate.Uj(" AND ");
                    }
                    rowUpdate.Uj("[").Uj(metadata[index].GetColumnName()).Uj("]");
                    // A null value is matched with IS NULL. For target values (1, null, "x") the
                    // clause becomes [c1]=@3 AND [c2] IS NULL AND [c3]=@5.
                    if (value == null)
                    {
                        rowUpdate.Uj(" IS NULL");
                    }
                    else
                    {
                        rowUpdate.Uj("=@" + parameter.GetName());
                    }
                }
                // Each row's text is reparsed and wrapped around the caller's statement, then
                // logged and executed with the caller's maxRows.
                updateStatement = WrapStatement(statement, SqlParser.Parse(rowUpdate.ToString()), null);
                LogExecution(updateStatement);
                updateResult = dataAccess.ExecuteQuery(updateStatement, rowParameters, maxRows);
                affected += updateResult.GetRowsAffected();
            }
            // Only the count comes back; no rows are returned to the caller.
            result = new AffectedRowsResultSet(affected);
            return result;
        }

        /// <summary>
        /// With recursive set, it builds a ParameterSource and evaluates the query unless a
        /// MockedQuery's S returns false, then passes the evaluation with the flag true and
        /// decomposes. Otherwise it accepts only SELECT and sends it to the connection's data
        /// access.
        /// </summary>
        public IResultSet ExecuteEvaluated(DataStatement statement, QueryParameterCollection parameters, int maxRows, bool recursive)
        {

            SQLQuery query;
            ParameterSource source;
            bool evaluate;
            IQueryEvaluationResult evaluation;
            IDataAccess dataAccess;
            IResultSet result;
            if (recursive)
            {
                query = statement.GetQuery();
                source = new ParameterSource(query.GetQuery().GetStatement(), GetConnection(), settings);
                evaluate = true;
                if (query.GetQuery().GetSelect() is MockedQuery)
                {
                    evaluate = ((MockedQuery)query.GetQuery().GetSelect()).S();
                }
                if (evaluate)
                {
                    evaluation = EvaluateQuery(query);
                    source.c(evaluation, true);
                }
                result = ExecuteDecomposed(statement, parameters, maxRows, source, TraceEnabled ? GetTracePrefix() + "Direct recursion" : null);
            }
            else
            {

                if (!SelectChecker.IsSelect(statement.GetQuery()))
                {
                    throw new Exception("Provider doesn't support query: " + SqlBuilder.CreateBuilder().Build(statement.GetQuery().GetQuery().GetStatement()));
                }
                if (TraceEnabled)
                {
                    TraceMessage("*** Executing via IDataAccess chain top entry *** -> \n\t" + statement.GetQuery().GetQuery().GetStatement().ToString());
                }
                LogExecution(statement);
                dataAccess = GetDataAccess();
                result = dataAccess.ExecuteQuery(statement, parameters, maxRows);
            }
            return result;

        }

        public virtual void Connect()
        {
            next.Connect();
        }

        public virtual void Disconnect()
        {
            next.Disconnect();
        }

        public virtual IDataAccess GetNext()
        {

            return next;
        }

        /// <summary>
        /// The main dispatch, in this order: passthrough, then non-SELECT or delegated statements
        /// (including the UPDATE ... FROM rewrite), then evaluation of the SELECT and either a
        /// bypass, a push through the ParameterSource, or decomposition.
        /// </summary>
        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int maxRows)
        {
            SQLQuery query = statement.GetQuery();
            bool passthrough;
            // A DevOpsConnection answers the passthrough question itself. Any other connection is
            // checked through its QueryPassthrough connection property, with false passed as the
            // default.
            if (connection is DevOpsConnection)
            {
                passthrough = ((DevOpsConnection)connection).IsQueryPassthroughEnabled();
            }
            else
            {
                passthrough = StringUtil.yc(connection.GetConnectionProperty("QueryPassthrough"), false);
            }
            IResultSet result;
            if (passthrough)
            {
                // Passthrough hands the statement to next untouched, with no evaluation, tracing
                // or UPDATE ... FROM rewrite.
                result = next.ExecuteQuery(statement, parameters, maxRows);
                return result;
            }

            // When nextIsContext is true, DelegatesToNext also routes every non-union SELECT here,
            // so only unions reach evaluation in that setup.
            if (!SelectChecker.IsSelect(query) || DelegatesToNext(query.GetQuery().GetStatement()))
            {
                if (next == null)
                {
                    throw new Exception("Provider doesn't support query: " + query.GetQuery().GetOriginal());
                }

                SqlStatement sqlStatement = query.GetQuery().GetStatement();
                if (sqlStatement is SqlUpdateStatement)
                {

                    SqlUpdateStatement update = (SqlUpdateStatement)sqlStatement;
                    SqlCollection<SqlTable> fromClause = update.GetFromClause();
                    // Only an UPDATE with a non-empty FROM clause is rewritten; every other
                    // statement on this branch goes to next as is.
                    if (fromClause != null && fromClause.Size() > 0)
                    {
                        result = ExecuteUpdateFrom(statement, update, parameters, maxRows);
                        return result;
                    }
                }
                result = next.ExecuteQuery(statement, parameters, maxRows);
                return result;
            }
            string traceText = null;
            if (TraceEnabled)
            {
                traceText = GetTracePrefix() + query.GetQuery().GetStatement().ToString();
                Console.Out.WriteLine(traceText);
            }

            SqlQueryStatement select = query.GetQuery().GetSelect();
            if (select == null)
            {
                // A missing select object surfaces the stored parse failure when there is one, and
                // a generic error otherwise.
                Exception error = query.GetQuery().failedParseException;
                if (error == null)
                {
                    error = new Exception("Wrong query object");
                }
                throw error;
            }
            GetCancellation().b();
            ParameterSource source = new ParameterSource(select, GetConnection(), settings);
            // A DataStatement whose Yi returns true skips evaluation and goes straight to
            // decomposition.
            bool forceDecompose = statement is DataStatement && ((DataStatement)statement).Yi();
            if (!forceDecompose && next != null)
            {
                IQueryEvaluationResult evaluation = EvaluateQuery(query);
                ResultInfo info = evaluation.GetResultInfo();
                // Complete sends the whole query to next inside a trace bracket. Partial passes
                // the evaluation to the source with false. None and any other value pass it with
                // true.
                switch (info)
                {
                    case ResultInfo.Complete:
                        IResultSet bypassResult = null;
                        Exception bypassError = null;
                        try
                        {
                            TraceEnter("Execmodel bypassed ->\n\t" + select);
                            bypassResult = next.ExecuteQuery(statement, parameters, maxRows);
                        }
                        catch (Exception caught)
                        {
                            bypassError = caught;
                            throw;
                        }
                        finally
                        {
                            TraceExit(bypassError, bypassResult);

                        }
                        result = bypassResult;
                        return result;

                    case ResultInfo.Partial:
                        source.c(evaluation, false);
                        break;

                    case ResultInfo.None:
                    default:
                        source.c(evaluation, true);
                        break;
                }
                if (TraceUnsupportedOps)
                {
                    TraceUnsupported(evaluation.GetUnsupportedElements(), source.v());
                }

                // A null result from source.w means nothing was pushed down, so control falls
                // through to decomposition.
                IResultSet pushed = source.w(statement, parameters, maxRows, this, connection);

                if (pushed != null)
                {
                    result = pushed;
                    return result;
                }
            }
            result = ExecuteDecomposed(statement, parameters, maxRows, source, TraceEnabled ? "Decompose and execute evaluated query ->\n\t" + select : null);

            return result;
        }

        /// <summary>
        /// Prints the rank only when TraceEnabled is true, but prints element lines whenever it is
        /// called. Elements are described by their type, and the two SqlExecutorBaseAlt markers are
        /// matched by reference.
        /// </summary>
        private void TraceUnsupported(ItemList<object> elements, OperationRank rank)
        {
            object element;
            String line;
            if (TraceEnabled)
            {
                Console.Out.WriteLine("Pushing level -> " + rank);
            }
            if (elements == null)
            {
                return;
            }
            using (ItemEnumerator<object> iterator = elements.GetIterator())
                while (iterator.MoveNext())
                {
                    element = iterator.Current;
                    line = "not supported: ";
                    if (element is SqlCriteria)
                    {
                        line += " operator " + ((SqlCriteria)element).GetOperatorAsString();
                    }
                    else
                    if (element is SqlColumn)
                    {
                        line += ((SqlColumn)element).GetColumnName();
                    }
                    else
                    if (element is SqlTable)
                    {
                        line += ((SqlTable)element).GetName();
                    }
                    else
                    if (element == SqlExecutorBaseAlt.s)
                    {
                        line += " WHERE (partial only)";
                    }
                    else
                    if (element == SqlExecutorBaseAlt.bkp)
                    {
                        line += " GROUP BY (partial)";
                    }
                    else line += element;
                    Console.Out.WriteLine(line);
                }
        }

        /// <summary>
        /// True only when next is a ConnectionContext and the statement is not a union.
        /// </summary>
        bool DelegatesToNext(SqlStatement statement)
        {
            return nextIsContext && !(statement is SqlSelectUnionStatement);
        }

        /// <summary>
        /// Registers eleven aggregate functions on the connection, and skips all of them when there
        /// is no connection.
        /// </summary>
        private void RegisterAggregateFunctions()
        {
            if (connection == null)
            {
                return;
            }
            connection.RegisterFunction(new CountFunction());
            connection.RegisterFunction(new CountBigFunction());
            connection.RegisterFunction(new NumericAggregateFunction());
            connection.RegisterFunction(new MedianFunction());
            connection.RegisterFunction(new StdevFunction());
            connection.RegisterFunction(new StdevpFunction());
            connection.RegisterFunction(new VarFunction());
            connection.RegisterFunction(new VarpFunction());
            connection.RegisterFunction(new SumFunction());
            connection.RegisterFunction(new MinFunction());
            connection.RegisterFunction(new MaxFunction());
        }

        private sealed class SelectChecker
        {
            public static bool IsSelect(SQLQuery query)
            {
                // Boxes the statement type and compares it to SELECT, so only an exact SELECT type
                // counts.
                return ((Enum) query.GetQuery().GetStatementType()).CompareTo(StatementType.SELECT) == 0;
            }
        }

        public IDataStatement CreateStatement(SQLQuery query)
        {
            // Prefers a statement created by next and falls back to a DataStatement2 on this
            // connection when next returns null.
            IDataStatement created = next == null ? null : next.CreateStatement(query);
            IDataStatement result;
            if (created != null)
            {
                result = created;
            }
            else
            {
                result = new DataStatement2(GetConnection(), query);
            }
            return result;
        }

        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            return null;
        }

        public CatalogInfo[] GetCatalogs()
        {
            return GetCatalogsCore();
        }

        public SchemaInfo[] GetSchemas(string catalog)
        {
            return GetSchemasCore(catalog);
        }

        public void TestConnection()
        {
            TestConnectionCore();
        }

        public bool GetAutoCommit()
        {
            return GetAutoCommitCore();
        }

        public void SetAutoCommit(bool autoCommit)
        {
            SetAutoCommitCore(autoCommit);
        }

        public void BeginTransaction()
        {
            BeginTransactionCore();
        }

        public void CommitTransaction()
        {
            CommitTransactionCore();
        }

        public void RollbackTransaction()
        {
            RollbackTransactionCore();
        }

        public int GetIsolationLevel()
        {
            return GetIsolationLevelCore();
        }

        public void SetIsolationLevel(int level)
        {
            SetIsolationLevelCore(level);
        }

        public void Reset()
        {
        }

        public TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            return GetTablesCore(catalog, schema, table, types);
        }

        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            ColumnInfo[] result;
            // Dummy table names are answered from DummyResultSet metadata without consulting next
            // or GetColumnsCore.
            if (DummyResultSet.IsDummyName(table))
            {
                result = DummyResultSet.CreateDummy().GetMetadata();
            }
            else
            {
                result = GetColumnsCore(catalog, schema, table);
            }
            return result;
        }

        public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
        {
            return GetPrimaryKeysCore(catalog, schema, table);
        }

        public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int mode)
        {
            return GetForeignKeysCore(catalog, schema, table, mode);
        }

        public IndexInfo[] GetIndexes(string catalog, string schema, string table)
        {
            return GetIndexesCore(catalog, schema, table);
        }

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return GetProceduresCore(catalog, schema, procedure);
        }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return GetProcedureParametersCore(catalog, schema, procedure);
        }

        public void CancelQuery(IDataStatement statement)
        {
            // Ignores the statement argument and signals the instance-wide cancellation object
            // that every query of this instance shares.
            GetCancellation().h();
        }

        protected ExecutionContext2 GetCancellation()
        {
            return cancellation;
        }

        /// <summary>
        /// Each Core method below checks that next exists, with a message naming the method to
        /// override, and then forwards to next. Subclasses without a downstream source override
        /// them.
        /// </summary>
        protected virtual bool GetAutoCommitCore()
        {
            AssertHelper.Check(next != null, "You should override the method: onGetAutoCommit");
            return next.GetAutoCommit();
        }

        protected virtual void SetAutoCommitCore(bool autoCommit)
        {
            AssertHelper.Check(next != null, "You should override the method: onSetAutoCommit");
            next.SetAutoCommit(autoCommit);
        }

        protected virtual void BeginTransactionCore()
        {
            AssertHelper.Check(next != null, "You should override the method: onBeginTransaction");
            next.BeginTransaction();
        }

        protected virtual void CommitTransactionCore()
        {
            AssertHelper.Check(next != null, "You should override the method: onCommitTransaction");
            next.CommitTransaction();
        }

        protected virtual void RollbackTransactionCore()
        {
            AssertHelper.Check(next != null, "You should override the method: onRollbackTransaction");
            next.RollbackTransaction();
        }

        protected virtual int GetIsolationLevelCore()
        {
            AssertHelper.Check(next != null, "You should override the method: onGetIsolationLevel");
            return next.GetIsolationLevel();
        }

        protected virtual void SetIsolationLevelCore(int level)
        {
            AssertHelper.Check(next != null, "You should override the method: onSetIsolationLevel");
            next.SetIsolationLevel(level);
        }

        protected virtual TableInfo[] GetTablesCore(string catalog, string schema, string table, string[] types)
        {
            AssertHelper.Check(next != null, "You should override the method: onGetTables");
            return next.GetTables(catalog, schema, table, types);
        }

        protected virtual ColumnInfo[] GetColumnsCore(string catalog, string schema, string table)
        {
            AssertHelper.Check(next != null, "You should override the method: onGetColumns");
            return next.GetColumns(catalog, schema, table);
        }

        protected virtual PrimaryKeyInfo[] GetPrimaryKeysCore(string catalog, string schema, string table)
        {
            AssertHelper.Check(next != null, "You should override the method: getPrimaryKeys");
            return next.GetPrimaryKeys(catalog, schema, table);
        }

        /// <summary>
        /// Unlike most Core methods, this one and GetIndexesCore are not virtual, so subclasses
        /// cannot override them.
        /// </summary>
        protected ForeignKeyInfo[] GetForeignKeysCore(string catalog, string schema, string table, int mode)
        {
            AssertHelper.Check(next != null, "You should override the method: getForeignKeys");
            return next.GetForeignKeys(catalog, schema, table, mode);
        }

        protected IndexInfo[] GetIndexesCore(string catalog, string schema, string table)
        {
            AssertHelper.Check(next != null, "You should override the method: onGetIndexes");
            return next.GetIndexes(catalog, schema, table);
        }

        protected virtual SpInfo[] GetProceduresCore(string catalog, string schema, string procedure)
        {
            AssertHelper.Check(next != null, "You should override the method: onGetProcedures");
            return next.GetProcedures(catalog, schema, procedure);
        }

        protected virtual SpParameterInfo[] GetProcedureParametersCore(string catalog, string schema, string procedure)
        {
            AssertHelper.Check(next != null, "You should override the method: onGetProcedureParameters");
            return next.GetProcedureParameters(catalog, schema, procedure);
        }

        /// <summary>
        /// These three forward to next without the null check that the other Core methods perform.
        /// </summary>
        public virtual CatalogInfo[] GetCatalogsCore()
        {
            return next.GetCatalogs();
        }

        public virtual SchemaInfo[] GetSchemasCore(string catalog)
        {

            return next.GetSchemas(catalog);
        }

        public virtual void TestConnectionCore()
        {
            next.TestConnection();
        }

        /// <summary>
        /// Read and written only under the callStack lock. enterCounter numbers contexts, and
        /// lastExitedContext lets TraceExit ignore a repeated exit.
        /// </summary>
        static int enterCounter = 0;
        static int lastExitedContext = 0;
    }
}
