using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;

namespace SalesforceConnector
{
    /// <summary>
    /// The engine connection behind a SalesforceConnection: its settings, the objects kept
    /// between calls, and the runs of the part's operations (ProviderConfiguration.OperationTypes)
    /// for SQL statements, stored procedures (the ScriptRegistry scripts) and metadata.
    /// </summary>
    internal class NativeConnection : IAuditContext
    {
        private readonly ProviderDefaults defaults;
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ColumnInfo[]> columnCache = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
        private readonly ConnectionStore store = new ConnectionStore();
        private readonly IteratorStateStore stateStore = new IteratorStateStore();
        private readonly TableCatalog catalog = new TableCatalog();
        private readonly AuditSession session;
        private readonly DataStatementInfo statementInfo;
        private TableInfo[] tableCache;
        private bool connected;
        private object logTarget;
        private ProviderOptionsBase optionSets;
        private IDataAccess dataAccess;

        public Hashtable LastResult = new Hashtable();

        public NativeConnection(ProviderDefaults defaults)
        {
            this.defaults = defaults;
            session = new AuditSession(catalog);
            statementInfo = new DataStatementInfo(this);
        }

        /// <summary>The settings handed by the ADO.NET connection (a dictionary), or a log callback.</summary>
        public override void SetLog(object log)
        {
            IDictionary values = log as IDictionary;
            if (values != null)
            {
                foreach (DictionaryEntry entry in values)
                {
                    settings[Convert.ToString(entry.Key)] = entry.Value == null ? null : Convert.ToString(entry.Value);
                }
                return;
            }
            logTarget = log;
        }

        public override string GetConnectionProperty(string name)
        {
            string value;
            return name != null && settings.TryGetValue(name, out value) && value != "" ? value : null;
        }

        public override void SetConnectionProperty(string name, string value) { settings[name] = value; }

        public override ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(settings.Keys); }

        public override string GetCatalogName() { return defaults.Catalog; }

        public override string GetSchemaName() { return defaults.Schema; }

        public override bool IsConnected() { return connected; }

        public override int GetTimeout() { return StringUtil.GetInteger(GetConnectionProperty("timeout"), 60); }

        public override int GetInt(string name, int defaultValue) { return StringUtil.GetInteger(GetConnectionProperty(name), defaultValue); }

        public override bool GetOption(DbOptions option, bool defaultValue)
        {
            object value = GetDbOption(option);
            return value is bool ? (bool)value : defaultValue;
        }

        /// <summary>
        /// An option of the set the connection uses: the provider's option sets
        /// (DbOptions.ProviderOptionsExtensionClass, SoqlOptionsExtension) pick one by the
        /// settings; the base options otherwise.
        /// </summary>
        public override object GetDbOption(DbOptions option)
        {
            if (optionSets == null)
            {
                Type setsType = ProviderConfiguration.BaseOptions.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass) as Type;
                if (setsType != null)
                {
                    ProviderOptionsBase sets = (ProviderOptionsBase)Activator.CreateInstance(setsType, true);
                    sets.SetConnection(this);
                    sets.Initialize();
                    optionSets = sets;
                }
            }
            DbOptionBuilder set = optionSets == null ? null : optionSets.GetOptions();
            return (set ?? ProviderConfiguration.BaseOptions).GetConfigAsObject(option);
        }

        /// <summary>
        /// The data-access chain (ProviderConfiguration.CreateDataAccess), built once per open
        /// connection: with SupportEnhancedSQL (on unless set off) the enhanced-query chain. Its
        /// innermost layer, RootDataAccess, comes back to this connection.
        /// </summary>
        public IDataAccess GetDataAccess()
        {
            if (dataAccess == null)
            {
                dataAccess = ProviderConfiguration.CreateDataAccess(this, aX("SupportEnhancedSQL", true) ? DataAccessOptions.EnhancedQuery : DataAccessOptions.Default);
            }
            return dataAccess;
        }

        public override bool aX(string name, bool defaultValue) { return StringUtil.GetBoolean(GetConnectionProperty(name), defaultValue); }

        public override void SetIsolationLevel(int level) { }

        public override void BeginTransaction() { }

        public override void Commit() { }

        public override void Rollback() { }

        public override void SetSchemaDefinition(object schemaDefinition) { }

        public override void i(string constraintType, string operationName) { }

        public override AuditSession Kd() { return session; }

        public override ConnectionStore GM() { return store; }

        public override TableCatalog GetCatalog() { return catalog; }

        public override ParserSettings KK() { return defaults.Parser; }

        public override DataTypeResolver k() { return new DataTypeResolver(); }

        public override void aY(string message, int level)
        {
            string file = GetConnectionProperty("logfile");
            if (!StringUtil.IsNullOrEmpty(file) && level <= StringUtil.GetInteger(GetConnectionProperty("verbosity"), 1))
            {
                Logger.getInstance(file).Log(level, message);
            }
        }

        public override string Gi() { return GetConnectionProperty("location") ?? Environment.CurrentDirectory; }

        public override ILogger GetLogger() { return new ConnectionLogger(this); }

        public override void RegisterFunction(IFunction function) { FunctionRegistry.S(function); }

        public override IFunctionResolver GetFunctionResolver(SqlStatement statement) { return new FunctionRegistry(); }

        public override CatalogInfo[] GetCatalogs() { return new CatalogInfo[] { new CatalogInfo(GetCatalogName(), null) }; }

        public override SchemaInfo[] GetSchemas(string catalogName) { return new SchemaInfo[] { new SchemaInfo(GetCatalogName(), GetSchemaName(), null) }; }

        public override SpInfo[] GetProcedures(string catalogName, string schema, string procedure) { return new SpInfo[0]; }

        public override SpParameterInfo[] GetProcedureParameters(string catalogName, string schema, string procedure) { return new SpParameterInfo[0]; }

        public override TableInfo[] GetViews(string catalogName, string schema, string view) { return new TableInfo[0]; }

        public override TableCollection D(string catalogName, string schema, string table) { return new TableCollection(GetTables(catalogName, schema, table)); }

        /// <summary>Opens the connection through the data-access chain.</summary>
        public void Connect()
        {
            GetDataAccess().Connect();
        }

        /// <summary>Closes the connection through the data-access chain, which is built anew on the next open.</summary>
        public void Disconnect()
        {
            if (dataAccess == null)
            {
                connected = false;
                return;
            }
            dataAccess.Disconnect();
            dataAccess = null;
        }

        public void TestConnection()
        {
            GetDataAccess().TestConnection();
        }

        public override TableInfo[] GetTables(string catalogName, string schema, string table)
        {
            return GetDataAccess().GetTables(catalogName, schema, table, null);
        }

        public override ColumnInfo[] GetColumns(string catalogName, string schema, string table)
        {
            return GetDataAccess().GetColumns(catalogName, schema, table);
        }

        /// <summary>The open, at the end of the chain; the first operation logs in and the session is kept (SessionConfigurator).</summary>
        internal void Open()
        {
            connected = true;
        }

        internal void Close()
        {
            connected = false;
        }

        /// <summary>Runs the Sys_Connect script: the TESTCONNECTION operation, a login and a describe of the objects.</summary>
        internal void RunConnectionTest()
        {
            RunScript("SYS_CONNECT.RSD", null);
        }

        /// <summary>The tables (LISTTABLES), kept for the connection; filtered by name when one is given.</summary>
        internal TableInfo[] ReadTables(string table)
        {
            if (tableCache == null)
            {
                List<TableInfo> tables = new List<TableInfo>();
                foreach (DataRow2 row in RunOperation("LISTTABLES", new DataRow2(), null))
                {
                    List<string> extras = new List<string>();
                    foreach (string name in row.ListNames())
                    {
                        extras.Add(name);
                        extras.Add(row.GetValue(name));
                    }
                    tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), row.GetValue("tablename"), row.GetValue("tabletype") ?? "TABLE", null, row.GetValue("description"), false, extras));
                }
                tableCache = tables.ToArray();
            }
            if (string.IsNullOrEmpty(table)) return tableCache;
            return Array.FindAll(tableCache, t => string.Equals(t.GetTableName(), table, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The columns of the table (LISTCOLUMNS; those its script declares when the script stands
        /// in Location), kept for the connection.
        /// </summary>
        internal ColumnInfo[] ReadColumns(string table)
        {
            if (string.IsNullOrEmpty(table)) return new ColumnInfo[0];
            ColumnInfo[] cached;
            if (columnCache.TryGetValue(table, out cached)) return cached;
            DataRow2 input = new DataRow2();
            input.SetValue("tablename", table);
            List<ColumnInfo> columns = new List<ColumnInfo>();
            string script = ViewScript(table);
            foreach (DataRow2 row in script != null ? ScriptColumns(table, script) : RunOperation("LISTCOLUMNS", input, null))
            {
                columns.Add(ToColumnInfo(columns.Count, table, row));
            }
            cached = columns.ToArray();
            columnCache[table] = cached;
            return cached;
        }

        /// <summary>The columns a table script declares (its attr lines), as LISTCOLUMNS gives them.</summary>
        private static List<DataRow2> ScriptColumns(string table, string script)
        {
            List<DataRow2> rows = new List<DataRow2>();
            foreach (EvdeFen.Script.ScriptInfoField attr in EvdeFen.Script.ScriptDocument.Parse(table, script).Info.Attrs)
            {
                DataRow2 row = new DataRow2();
                rows.Add(row.SetValue("ColumnName", attr.Name).SetValue("DataTypeName", attr.Get("xs:type")).SetValue("ColumnSize", attr.Get("columnsize")).SetValue("IsKey", attr.Get("key")).SetValue("IsReadOnly", attr.Get("readonly")).SetValue("Description", attr.Description));
            }
            return rows;
        }

        /// <summary>Forgets the tables and columns read, after a CREATE, ALTER or DROP TABLE.</summary>
        public void ClearMetadata()
        {
            tableCache = null;
            columnCache.Clear();
        }

        private ColumnInfo ToColumnInfo(int ordinal, string table, DataRow2 row)
        {
            List<string> extras = new List<string>();
            foreach (string name in row.ListNames())
            {
                extras.Add(name);
                extras.Add(row.GetValue(name));
            }
            int dataType = TypeMapper.j(row.GetValue("DataTypeName"));
            return new ColumnInfo(ordinal, GetCatalogName(), GetSchemaName(), table, row.GetValue("ColumnName"), dataType, dataType,
                StringUtil.GetInteger(row.GetValue("ColumnSize"), 0), StringUtil.GetInteger(row.GetValue("NumericPrecision"), 0), StringUtil.GetInteger(row.GetValue("NumericScale"), 0),
                StringUtil.GetBoolean(row.GetValue("isdbgenerated"), false), false, false, StringUtil.GetBoolean(row.GetValue("IsNullable"), true),
                StringUtil.GetBoolean(row.GetValue("IsReadOnly"), false), StringUtil.GetBoolean(row.GetValue("IsKey"), false), false,
                row.GetValue("Description"), row.GetValue("referenceto"), extras);
        }

        /// <summary>
        /// Runs a registered operation (ProviderConfiguration.OperationTypes) with the input and
        /// returns the rows it pushed. The statement, when given, is handed as "query".
        /// </summary>
        public List<DataRow2> RunOperation(string operation, DataRow2 input, SqlParser statement)
        {
            CommandContext context = NewContext(statement);
            List<DataRow2> rows = new List<DataRow2>();
            try
            {
                context.Call("MELMETRO.SALESFORCEADOOPS." + operation, input, row => rows.Add((DataRow2)row));
            }
            catch (EvdeFen.Script.ScriptException e)
            {
                throw ScriptError(e, operation);
            }
            return rows;
        }

        private CommandContext NewContext(SqlParser statement)
        {
            CommandContext context = new CommandContext();
            foreach (KeyValuePair<string, Type> entry in ProviderConfiguration.OperationTypes)
            {
                context.Operations.Register(entry.Key, entry.Value);
            }
            context.SetParameter("connection", this);
            context.SetParameter("statement", statementInfo);
            context.SetParameter("statestore", stateStore);
            context.SetParameter("QueryPageBuffer", new PageBuffer());
            context.SetParameter("pageprovider", new PageProvider());
            if (statement != null) context.SetParameter("query", statement);
            context.BaseDirectory = Environment.CurrentDirectory;
            return context;
        }

        /// <summary>
        /// Runs a SQL statement: SELECT, INSERT, UPDATE, UPSERT, DELETE, GETDELETED and the table
        /// DDL go to their operations with the parsed statement; EXEC runs the procedure script
        /// of the same name. The rows pushed come back as a table.
        /// </summary>
        public DataTable ExecuteSql(string sql, QueryParameterCollection parameters, bool isProcedure)
        {
            if (isProcedure) return ToTable(RunProcedure(sql.Trim(), parameters), null);
            SqlParser parser = new SqlParser(sql);
            if (parameters != null && parameters.Count > 0) parser.BindParameters(parameters);
            StatementType type = parser.GetStatementType();
            if (type == StatementType.EXEC || type == StatementType.CALL)
            {
                return ToTable(RunProcedure(parser), null);
            }
            if (type == StatementType.SELECT && (ScriptRegistry.ForSalesforce().HasScript(parser.GetStatement().GetTableName().ToUpperInvariant() + ".RSD") || ViewScript(parser.GetStatement().GetTableName()) != null))
            {
                return ToTable(RunTableScript(parser), parser.GetStatement());
            }
            string operation;
            switch (type)
            {
                case StatementType.SELECT: operation = "SELECT"; break;
                case StatementType.INSERT: case StatementType.UPSERT: operation = "ADD"; break;
                case StatementType.UPDATE: operation = "UPDATE"; break;
                case StatementType.DELETE: operation = "DELETE"; break;
                case StatementType.GETDELETED: operation = "GETDELETED"; break;
                case StatementType.CREATE: operation = "CREATETABLE"; break;
                case StatementType.ALTERTABLE: operation = "ALTERTABLE"; break;
                case StatementType.DROP: operation = "DROPTABLE"; break;
                default: throw new ApiException("NotSupported", "The statement is not supported: " + sql);
            }
            if ((type == StatementType.UPDATE || type == StatementType.DELETE) && !IsIdCriteria(parser.GetStatement().GetCriteria()))
            {
                return ToTable(RunPerRecord(sql, parser, operation, parameters), null);
            }
            List<DataRow2> rows = RunStatement(operation, parser, type);
            if (type == StatementType.CREATE || type == StatementType.ALTERTABLE || type == StatementType.DROP) ClearMetadata();
            return ToTable(rows, type == StatementType.SELECT ? parser.GetStatement() : null);
        }

        /// <summary>
        /// Runs the statement's operation; for a SELECT, the WHERE conditions the service cannot
        /// run are applied to the rows read.
        /// </summary>
        private List<DataRow2> RunStatement(string operation, SqlParser parser, StatementType type)
        {
            DataRow2 input = new DataRow2();
            input.SetValue("tablename", parser.GetStatement().GetTableName());
            input.SetValue("table", parser.GetStatement().GetTableName());
            SqlQueryStatement select = type == StatementType.SELECT ? parser.GetStatement() as SqlQueryStatement : null;
            List<SqlConditionNode> local = select == null ? new List<SqlConditionNode>() : TakeLocalCriteria(select);
            SqlCollection<SqlColumn> shown = select == null ? null : select.GetColumns();
            int limit = select == null ? -1 : select.GetLimit(), offset = select == null ? -1 : select.GetOffset();
            bool here = local.Count > 0 || offset > 0;
            if (here)
            {
                // The service reads the rows without LIMIT and OFFSET (the SOQL carries no OFFSET),
                // and with the columns the local conditions need; the conditions, then OFFSET and
                // LIMIT, apply here.
                select.SetLimitExpr(null);
                select.SetOffsetExpr(null);
                select.SetColumns(WithColumnsOf(shown, local));
            }
            List<DataRow2> rows;
            try
            {
                rows = RunOperation(operation, input, parser);
            }
            finally
            {
                if (here) select.SetColumns(shown);
            }
            if (here) rows = ApplyLocally(rows, local, null, limit, offset);
            // The trial row cap (MaxRows, set on the DataSync_ OEM path) bounds every SELECT.
            if (select != null && MaxRows > 0 && rows.Count > MaxRows) rows = rows.GetRange(0, MaxRows);
            return rows;
        }

        /// <summary>
        /// Runs the query evaluation (DbOptions.QueryEvaluation, ReportFilterRewriter): the AND
        /// terms of the WHERE clause that hold a condition SoqlBuilder cannot send are taken out of
        /// the statement and returned, to be applied to the rows read.
        /// </summary>
        private List<SqlConditionNode> TakeLocalCriteria(SqlQueryStatement select)
        {
            List<SqlConditionNode> local = new List<SqlConditionNode>();
            Type evaluationType = GetDbOption(DbOptions.QueryEvaluation) as Type;
            if (select.GetCriteria() == null || evaluationType == null) return local;
            SqlVisitorBase evaluation = (SqlVisitorBase)Activator.CreateInstance(evaluationType, true);
            evaluation.SetConnection(this);
            ItemList<object> skipped = evaluation.Evaluate(select).GetUnsupportedOperations().Get(OperationRank.Where);
            if (skipped == null || skipped.Count == 0) return local;
            List<SqlConditionNode> terms = new List<SqlConditionNode>();
            AndTerms(select.GetCriteria(), terms);
            SqlConditionNode sent = null;
            foreach (SqlConditionNode term in terms)
            {
                if (Holds(term, skipped)) local.Add(term);
                else sent = sent == null ? term : new SqlCondition(sent, SqlLogicalOperator.And, term);
            }
            select.SetCriteria(sent);
            return local;
        }

        private static void AndTerms(SqlConditionNode node, List<SqlConditionNode> terms)
        {
            SqlCondition condition = node as SqlCondition;
            if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And)
            {
                AndTerms(condition.GetLeft(), terms);
                AndTerms(condition.GetRight(), terms);
            }
            else if (node != null)
            {
                terms.Add(node);
            }
        }

        /// <summary>True when the expression is, or holds, one of the items.</summary>
        private static bool Holds(SqlExpression node, ItemList<object> items)
        {
            if (node == null) return false;
            if (items.Contains(node)) return true;
            SqlCondition condition = node as SqlCondition;
            if (condition != null) return Holds(condition.GetLeft(), items) || Holds(condition.GetRight(), items);
            SqlConditionNot not = node as SqlConditionNot;
            if (not != null) return Holds(not.GetCondition(), items);
            if (node is SqlConditionInSelect) return items.Contains(((SqlConditionInSelect)node).GetRight());
            SqlCriteria criteria = node as SqlCriteria;
            return criteria != null && (Holds(criteria.GetLeft(), items) || Holds(criteria.GetRight(), items));
        }

        /// <summary>The select list with the columns the conditions read that it does not name.</summary>
        private static SqlCollection<SqlColumn> WithColumnsOf(SqlCollection<SqlColumn> columns, List<SqlConditionNode> conditions)
        {
            SqlCollection<SqlColumn> result = new SqlCollection<SqlColumn>(columns);
            List<SqlGeneralColumn> read = new List<SqlGeneralColumn>();
            foreach (SqlConditionNode condition in conditions) ColumnsRead(condition, read);
            foreach (SqlGeneralColumn column in read)
            {
                bool listed = false;
                foreach (SqlColumn item in result)
                {
                    listed |= item is SqlWildcardColumn || StringUtil.EqualsIgnoreCase(item.GetColumnName(), column.GetColumnName());
                }
                if (!listed) result.Add(new SqlGeneralColumn(column.GetColumnName()));
            }
            return result;
        }

        private static void ColumnsRead(SqlExpression node, List<SqlGeneralColumn> read)
        {
            if (node is SqlGeneralColumn) { read.Add((SqlGeneralColumn)node); return; }
            SqlCondition condition = node as SqlCondition;
            if (condition != null) { ColumnsRead(condition.GetLeft(), read); ColumnsRead(condition.GetRight(), read); return; }
            SqlConditionNot not = node as SqlConditionNot;
            if (not != null) { ColumnsRead(not.GetCondition(), read); return; }
            if (node is SqlConditionInSelect) { ColumnsRead(((SqlConditionInSelect)node).GetLeft(), read); return; }
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria != null) { ColumnsRead(criteria.GetLeft(), read); ColumnsRead(criteria.GetRight(), read); }
        }

        /// <summary>The rows that meet every condition, in the ORDER BY's order when one is given, then cut by OFFSET and LIMIT.</summary>
        private List<DataRow2> ApplyLocally(List<DataRow2> rows, List<SqlConditionNode> conditions, SqlCollection<SqlOrderSpec> order, int limit, int offset)
        {
            List<DataRow2> kept = rows.FindAll(row => conditions.TrueForAll(condition => Matches(condition, row)));
            if (order != null && order.Size() > 0) kept = kept.OrderBy(row => row, Comparer<DataRow2>.Create((a, b) => Compare(order, a, b))).ToList();
            if (offset > 0) kept = kept.GetRange(Math.Min(offset, kept.Count), kept.Count - Math.Min(offset, kept.Count));
            if (limit >= 0 && kept.Count > limit) kept = kept.GetRange(0, limit);
            return kept;
        }

        /// <summary>The two rows by the ORDER BY items, their values compared as a condition compares them (nulls first).</summary>
        private static int Compare(SqlCollection<SqlOrderSpec> order, DataRow2 a, DataRow2 b)
        {
            foreach (SqlOrderSpec spec in order)
            {
                SqlExpression x = ValueIn(spec.GetExpr(), a), y = ValueIn(spec.GetExpr(), b);
                bool xNull = x.Evaluate().IsNull(), yNull = y.Evaluate().IsNull();
                int c = xNull || yNull ? (xNull ? 0 : 1) - (yNull ? 0 : 1) : new SqlCriteria(x, ComparisonType.SMALLER, y).Evaluate().GetValueAsBool() ? -1 : new SqlCriteria(y, ComparisonType.SMALLER, x).Evaluate().GetValueAsBool() ? 1 : 0;
                if (c != 0) return spec.GetOrder() == SortOrder.Desc ? -c : c;
            }
            return 0;
        }

        private bool Matches(SqlConditionNode node, DataRow2 row)
        {
            SqlCondition condition = node as SqlCondition;
            if (condition != null)
            {
                return condition.GetLogicOp() == SqlLogicalOperator.Or
                    ? Matches(condition.GetLeft(), row) || Matches(condition.GetRight(), row)
                    : Matches(condition.GetLeft(), row) && Matches(condition.GetRight(), row);
            }
            SqlConditionNot not = node as SqlConditionNot;
            if (not != null) return !Matches(not.GetCondition(), row);
            SqlConditionInSelect inSelect = node as SqlConditionInSelect;
            if (inSelect != null)
            {
                string value = ValueIn(inSelect.GetLeft(), row).Evaluate().GetValueAsString(null);
                bool found = value != null && SubqueryValues(inSelect).Contains(value);
                return inSelect.GetOperator() == ComparisonType.NOT_IN ? !found : found;
            }
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria == null) return node.Evaluate().GetValueAsBool();
            return new SqlCriteria(ValueIn(criteria.GetLeft(), row), criteria.GetOperator(), criteria.GetCustomOp(), ValueIn(criteria.GetRight(), row), criteria.GetEscape()).Evaluate().GetValueAsBool();
        }

        private readonly Dictionary<SqlConditionInSelect, HashSet<string>> subqueryValues = new Dictionary<SqlConditionInSelect, HashSet<string>>();

        /// <summary>The values of the first column of the subquery, run once as a SELECT of its own.</summary>
        private HashSet<string> SubqueryValues(SqlConditionInSelect inSelect)
        {
            HashSet<string> values;
            if (subqueryValues.TryGetValue(inSelect, out values)) return values;
            SqlQueryStatement query = inSelect.GetRightQuery();
            SqlColumn column = query.GetColumns().Get(0);
            values = new HashSet<string>();
            foreach (DataRow2 row in RunStatement("SELECT", new SqlParser(query), StatementType.SELECT))
            {
                string value = row.GetValue(column.HasAlias() ? column.GetAlias() : column.GetColumnName());
                if (value != null) values.Add(value);
            }
            subqueryValues[inSelect] = values;
            return values;
        }

        /// <summary>A column as its value in the row; any other expression as it is.</summary>
        private static SqlExpression ValueIn(SqlExpression expression, DataRow2 row)
        {
            SqlGeneralColumn column = expression as SqlGeneralColumn;
            if (column == null) return expression;
            string value = row.GetValue(column.GetColumnName());
            return new SqlValueExpression(value == null ? SqlValue.GetNullValueInstance() : new SqlValue(SqlValueType.STRING, value));
        }

        /// <summary>True when the WHERE clause names records by Id only (Id = x, Id IN (...), joined by AND).</summary>
        private static bool IsIdCriteria(SqlConditionNode criteria)
        {
            SqlCondition node = criteria as SqlCondition;
            if (node != null)
            {
                return node.GetLogicOp() == SqlLogicalOperator.And && (IsIdCriteria(node.GetLeft() as SqlConditionNode) || IsIdCriteria(node.GetRight() as SqlConditionNode));
            }
            SqlCriteria single = criteria as SqlCriteria;
            SqlColumn column = single == null ? null : single.GetLeft() as SqlColumn;
            return column != null && StringUtil.EqualsIgnoreCase(column.GetColumnName(), "Id") && (single.GetOperator() == ComparisonType.EQUAL || single.GetOperator() == ComparisonType.IN);
        }

        /// <summary>
        /// An UPDATE or DELETE whose WHERE clause does not name Ids: the Ids of the records it
        /// matches are selected first, and the operation runs for each of them.
        /// </summary>
        private List<DataRow2> RunPerRecord(string sql, SqlParser parser, string operation, QueryParameterCollection parameters)
        {
            string table = parser.GetStatement().GetTableName();
            int where = sql.LastIndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase);
            string head = where < 0 ? sql : sql.Substring(0, where);
            List<string> ids = new List<string>();
            DataTable matches = ExecuteSql("SELECT Id FROM " + table + (where < 0 ? "" : sql.Substring(where)), parameters, false);
            foreach (DataRow match in matches.Rows) ids.Add(Convert.ToString(match["Id"]));
            List<DataRow2> rows = new List<DataRow2>();
            foreach (string id in ids)
            {
                SqlParser single = new SqlParser(head + " WHERE Id = @RecordId");
                QueryParameterCollection bound = new QueryParameterCollection(parameters ?? new QueryParameterCollection());
                bound.Add(new QueryParameter("RecordId", id));
                single.BindParameters(bound);
                DataRow2 input = new DataRow2();
                input.SetValue("tablename", table);
                input.SetValue("table", table);
                rows.AddRange(RunOperation(operation, input, single));
            }
            return rows;
        }

        private List<DataRow2> RunProcedure(SqlParser parser)
        {
            SqlStatement statement = parser.GetStatement();
            QueryParameterCollection arguments = new QueryParameterCollection();
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            for (int i = 0; columns != null && i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                SqlExpression value = column.GetValueExpr();
                arguments.Add(new QueryParameter(column.GetColumnName(), value == null ? null : value.Evaluate().GetValueAsString(null)));
            }
            return RunProcedure(statement.GetTableName(), arguments, parser);
        }

        /// <summary>
        /// A SELECT from a table the ScriptRegistry serves (NAME.RSD), or whose script stands in
        /// Location: its script runs with the Col = value conditions of the WHERE clause as inputs.
        /// The rows of a view's query (OnView) take the view's OFFSET and LIMIT, then the statement's
        /// WHERE, ORDER BY, OFFSET and LIMIT here.
        /// </summary>
        private List<DataRow2> RunTableScript(SqlParser parser)
        {
            SqlStatement statement = parser.GetStatement();
            QueryParameterCollection inputs = new QueryParameterCollection();
            CollectInputs(statement.GetCriteria(), inputs);
            viewStatement = null;
            List<DataRow2> rows = RunScript(statement.GetTableName().ToUpperInvariant() + ".RSD", inputs, parser);
            SqlQueryStatement select = statement as SqlQueryStatement;
            if (viewStatement == parser && select != null)
            {
                List<SqlConditionNode> where = new List<SqlConditionNode>();
                AndTerms(select.GetCriteria(), where);
                rows = ApplyLocally(ApplyLocally(rows, new List<SqlConditionNode>(), null, viewLimit, viewOffset), where, select.GetOrderBy(), select.GetLimit(), select.GetOffset());
            }
            // The trial row cap (MaxRows) bounds these SELECTs too.
            return MaxRows > 0 && rows.Count > MaxRows ? rows.GetRange(0, MaxRows) : rows;
        }

        private static void CollectInputs(SqlConditionNode criteria, QueryParameterCollection inputs)
        {
            SqlCondition node = criteria as SqlCondition;
            if (node != null)
            {
                if (node.GetLogicOp() == SqlLogicalOperator.And)
                {
                    CollectInputs(node.GetLeft() as SqlConditionNode, inputs);
                    CollectInputs(node.GetRight() as SqlConditionNode, inputs);
                }
                return;
            }
            SqlCriteria single = criteria as SqlCriteria;
            SqlColumn column = single == null ? null : single.GetLeft() as SqlColumn;
            if (column != null && single.GetOperator() == ComparisonType.EQUAL && single.GetRight() != null)
            {
                inputs.Add(new QueryParameter(column.GetColumnName(), single.GetRight().Evaluate().GetValueAsString(null)));
            }
        }

        /// <summary>Runs the procedure script (ScriptRegistry NAME.RSB) with the arguments as its input.</summary>
        public List<DataRow2> RunProcedure(string name, QueryParameterCollection arguments)
        {
            return RunProcedure(name, arguments, null);
        }

        /// <summary>The operations of the script see the EXEC statement as "query" (an EXEC of the name when none is given).</summary>
        private List<DataRow2> RunProcedure(string name, QueryParameterCollection arguments, SqlParser statement)
        {
            if (!ScriptRegistry.ForSalesforce().HasScript(name.ToUpperInvariant() + ".RSB")) throw new ApiException("NotFound", "The stored procedure " + name + " was not found.");
            return RunScript(name.ToUpperInvariant() + ".RSB", arguments, statement ?? new SqlParser("EXEC " + name));
        }

        private List<DataRow2> RunScript(string scriptName, QueryParameterCollection arguments)
        {
            return RunScript(scriptName, arguments, null);
        }

        /// <summary>
        /// The text of the script of a table that stands in the Location folder (TABLE.rsd, in any
        /// letter case) and is none of the service's objects: a view CreateSchema or
        /// CreateReportSchema wrote. The script of an object there only describes it. Else null.
        /// </summary>
        private string ViewScript(string table)
        {
            string location = GetConnectionProperty("location");
            if (!string.IsNullOrEmpty(location) && System.IO.Directory.Exists(location))
            {
                foreach (string file in System.IO.Directory.GetFiles(location))
                {
                    if (StringUtil.EqualsIgnoreCase(System.IO.Path.GetFileName(file), table + ".rsd") && ReadTables(table).Length == 0) return System.IO.File.ReadAllText(file);
                }
            }
            return null;
        }

        /// <summary>The SELECT on a view whose script handed its query to the SELECT operation (OnView).</summary>
        private SqlParser viewStatement;

        /// <summary>The LIMIT and OFFSET of that view's query, which RunTableScript applies to its rows.</summary>
        private int viewLimit, viewOffset;

        /// <summary>
        /// The SELECT a view's script (CreateSchema) hands its Query to: that query as it is (without
        /// OFFSET and LIMIT when it has an OFFSET, which the SOQL does not carry), whose rows
        /// RunTableScript cuts by the view's OFFSET and LIMIT, then by the statement. Any other statement as it is.
        /// </summary>
        internal SqlParser OnView(string query, SqlParser statement)
        {
            if (StringUtil.IsNullOrEmpty(query) || statement == null || statement.GetStatementType() != StatementType.SELECT) return statement;
            viewStatement = statement;
            SqlParser view = new SqlParser(query);
            viewLimit = view.GetSelect().GetLimit();
            viewOffset = view.GetSelect().GetOffset();
            if (viewOffset > 0) { view.GetSelect().SetLimitExpr(null); view.GetSelect().SetOffsetExpr(null); }
            return view;
        }

        private List<DataRow2> RunScript(string scriptName, QueryParameterCollection arguments, SqlParser statement)
        {
            ScriptRegistry registry = ScriptRegistry.ForSalesforce();
            DataRow2 input = new DataRow2();
            for (int i = 0; arguments != null && i < arguments.Count; i++)
            {
                QueryParameter argument = arguments[i];
                input.SetValue(argument.GetName().TrimStart('@'), argument.GetValue() == null ? null : Convert.ToString(argument.GetValue(), System.Globalization.CultureInfo.InvariantCulture));
            }
            CommandContext context = NewContext(statement);
            context.ScriptName = scriptName;
            context.SetInputItem(input);
            List<DataRow2> rows = new List<DataRow2>();
            context.SetSink(row => rows.Add((DataRow2)row));
            try
            {
                EvdeFen.Script.ScriptDocument.Parse(scriptName, registry.GetScript(scriptName) ?? ViewScript(scriptName.Substring(0, scriptName.Length - 4))).Run(context);
            }
            catch (EvdeFen.Script.ScriptException e)
            {
                throw ScriptError(e, scriptName);
            }
            return rows;
        }

        /// <summary>A script's error, or an unknown operation, as the part's own exception, with the script's name.</summary>
        private static ApiException ScriptError(EvdeFen.Script.ScriptException e, string scriptName)
        {
            return new ApiException(e.Code ?? "rsb:Script", "[" + (e.ScriptName ?? scriptName) + "] " + e.Description, e);
        }

        /// <summary>A GetSchema collection: Tables, Columns, Indexes, MetaDataCollections.</summary>
        public DataTable GetSchema(string collection, string[] restrictions)
        {
            string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
            switch ((collection ?? "").ToLowerInvariant())
            {
                case "tables":
                    {
                        List<DataRow2> rows = new List<DataRow2>();
                        foreach (TableInfo info in GetTables(null, null, table))
                        {
                            DataRow2 row = new DataRow2();
                            row.SetValue("TABLE_CATALOG", info.GetCatalogName()).SetValue("TABLE_SCHEMA", info.GetSchemaName()).SetValue("TABLE_NAME", info.GetTableName()).SetValue("TABLE_TYPE", info.GetTableType()).SetValue("DESCRIPTION", info.GetRemark());
                            rows.Add(row);
                        }
                        return ToTable(rows, null, "Tables");
                    }
                case "columns":
                    {
                        List<DataRow2> rows = new List<DataRow2>();
                        foreach (TableInfo info in GetTables(null, null, table))
                        {
                            foreach (ColumnInfo column in GetColumns(null, null, info.GetTableName()))
                            {
                                DataRow2 row = new DataRow2();
                                row.SetValue("TABLE_CATALOG", column.GetCatalogName()).SetValue("TABLE_SCHEMA", column.GetSchemaName()).SetValue("TABLE_NAME", column.GetTableName())
                                   .SetValue("COLUMN_NAME", column.GetColumnName()).SetValue("DATA_TYPE", TypeMapper.b(column.GetDataType()))
                                   .SetValue("CHARACTER_MAXIMUM_LENGTH", column.GetColumnSize().ToString()).SetValue("IS_NULLABLE", column.GetIsNullable() ? "YES" : "NO")
                                   .SetValue("IS_KEY", column.GetIsKey() ? "true" : "false").SetValue("IS_READONLY", column.GetIsReadonly() ? "true" : "false").SetValue("DESCRIPTION", column.GetDescription());
                                rows.Add(row);
                            }
                        }
                        return ToTable(rows, null, "Columns");
                    }
                case "indexes":
                    {
                        List<DataRow2> rows = new List<DataRow2>();
                        foreach (TableInfo info in GetTables(null, null, table))
                        {
                            DataRow2 input = new DataRow2();
                            input.SetValue("tablename", info.GetTableName());
                            rows.AddRange(RunOperation("LISTINDEXES", input, null));
                        }
                        return ToTable(rows, null, "Indexes");
                    }
                case "":
                case "metadatacollections":
                    {
                        List<DataRow2> rows = new List<DataRow2>();
                        foreach (string name in new string[] { "MetaDataCollections", "Tables", "Columns", "Indexes" })
                        {
                            DataRow2 row = new DataRow2();
                            row.SetValue("CollectionName", name);
                            rows.Add(row);
                        }
                        return ToTable(rows, null, "MetaDataCollections");
                    }
                default: throw new ApiException("NotSupported", "The schema collection [" + collection + "] is not supported.");
            }
        }

        private DataTable ToTable(List<DataRow2> rows, SqlStatement select)
        {
            return ToTable(rows, select, "Result");
        }

        /// <summary>
        /// The rows as a table; a SELECT names the columns (by alias) in the order it lists them. A
        /// plain field is read under its own name, as the SOQL carries no alias for it, and takes
        /// the type the table's metadata (GetColumns) gives it; any other column, and a column of a
        /// table the ScriptRegistry serves, is text.
        /// </summary>
        private DataTable ToTable(List<DataRow2> rows, SqlStatement select, string name)
        {
            DataTable table = new DataTable(name);
            bool described = select != null && !ScriptRegistry.ForSalesforce().HasScript(select.GetTableName().ToUpperInvariant() + ".RSD");
            ColumnInfo[] metadata = described ? GetColumns(null, null, select.GetTableName()) : new ColumnInfo[0];
            List<string> names = new List<string>();
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            SqlCollection<SqlColumn> columns = select == null ? null : select.GetColumns();
            bool wildcard = false;
            for (int i = 0; columns != null && i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                if (column is SqlWildcardColumn) { wildcard = true; continue; }
                names.Add(column.HasAlias() ? column.GetAlias() : column.GetColumnName());
                if (column is SqlGeneralColumn) fields[column.GetAlias()] = column.GetColumnName();
            }
            if (columns == null || wildcard)
            {
                foreach (DataRow2 row in rows)
                {
                    foreach (string attribute in row.ListNames())
                    {
                        if (!names.Exists(n => string.Equals(n, attribute, StringComparison.OrdinalIgnoreCase))) { names.Add(attribute); fields[attribute] = attribute; }
                    }
                }
            }
            foreach (string column in names)
            {
                string field;
                ColumnInfo info = fields.TryGetValue(column, out field) ? Array.Find(metadata, c => StringUtil.EqualsIgnoreCase(c.GetColumnName(), field)) : null;
                if (!table.Columns.Contains(column)) table.Columns.Add(column, info == null ? typeof(string) : TypeMapper.FieldType(info.GetDataType()));
            }
            foreach (DataRow2 row in rows)
            {
                DataRow dataRow = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    string field;
                    string value = row.GetValue(fields.TryGetValue(column.ColumnName, out field) ? field : column.ColumnName);
                    dataRow[column] = value == null ? DBNull.Value : TypeMapper.FieldValue(value, column.DataType);
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }
    }
}
