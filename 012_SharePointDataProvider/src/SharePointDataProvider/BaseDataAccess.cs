using System;
using System.Collections.Generic;
using EvdeFen.Cache;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The last link of the data-access chain. Metadata comes from the connection (the schema's
    /// SYS_ scripts); a statement runs the operation SharePointProviderRegistry registers for it
    /// in the connection's schema (SOAP: EXECUTESELECT, EXECUTEINSERT...; REST: EXECUTESEARCH,
    /// EXECUTEINSERT...) or, for EXEC, the schema's procedure script, and its rows come back as
    /// a MetaResultSet.
    /// </summary>
    internal class BaseDataAccess : IDataAccess
    {
        private readonly ConnectionInfo connection;
        private readonly IDataAccess next;
        /// <summary>
        /// autoCommit and isolationLevel are only stored and returned. The transaction methods
        /// below are empty, so they do not change how a statement runs.
        /// </summary>
        private bool autoCommit = true;
        private int isolationLevel;

        public BaseDataAccess(IDataConnection connection, IDataAccess next)
        {
            // The cast throws InvalidCastException for any IDataConnection that is not a
            // ConnectionInfo.
            this.connection = (ConnectionInfo)connection;
            this.next = next;
        }

        public IDataAccess GetNext() { return next; }
        public int GetIsolationLevel() { return isolationLevel; }
        public void SetIsolationLevel(int level) { isolationLevel = level; }
        public bool GetAutoCommit() { return autoCommit; }
        public void SetAutoCommit(bool commitOption) { autoCommit = commitOption; }
        public CatalogInfo[] GetCatalogs() { return connection.GetCatalogs(); }
        public SchemaInfo[] GetSchemas(string catalog) { return connection.GetSchemas(catalog); }

        public TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            List<TableInfo> tables = new List<TableInfo>();
            // A null types array returns both tables and views. Types match without case, and an
            // array naming neither gives an empty result.
            if (types == null || Array.Exists(types, t => StringHelper.EqualsIgnoreCase(t, "TABLE")))
            {
                tables.AddRange(connection.GetTables(catalog, schema, table));
            }
            if (types == null || Array.Exists(types, t => StringHelper.EqualsIgnoreCase(t, "VIEW")))
            {
                tables.AddRange(connection.GetViews(catalog, schema, table));
            }
            return tables.ToArray();
        }

        public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }
        /// <summary>
        /// Keys, foreign keys and indexes are never reported. Each call returns a new empty array.
        /// </summary>
        public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return new PrimaryKeyInfo[0]; }
        public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return new ForeignKeyInfo[0]; }
        public IndexInfo[] GetIndexes(string catalog, string schema, string table) { return new IndexInfo[0]; }
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return connection.GetProcedures(catalog, schema, procedure); }
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return connection.GetProcedureParameters(catalog, schema, procedure); }

        public IDataStatement CreateStatement(SQLQuery query)
        {
            return new DataStatement2(connection, query);
        }

        public PreparedResult PrepareQuery(IDataStatement statement)
        {
            return null;
        }

        /// <summary>Runs the statement's operation and returns the rows it pushed.</summary>
        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            SqlParser parser = statement.GetQuery().GetQuery();
            if (commandParameters != null)
            {
                // Parameters are bound before the type and values are read, so the EXEC arguments
                // and INSERT/UPDATE values below evaluate with them.
                parser.BindParameters(commandParameters);
            }
            StatementType type = parser.GetStatementType();
            // Schema REST (any case) picks the REST key prefix and EXECUTESEARCH. Every other
            // schema, including the SOAP default, uses the SOAP names.
            bool rest = StringHelper.EqualsIgnoreCase(connection.GetSchemaName(), "REST");
            ConnectionParameters input = new ConnectionParameters();
            ScriptItem[] rows;
            ColumnInfo[] columns;
            if (type == StatementType.CACHE || type == StatementType.REPLICATE)
            {
                // The query's rows go into the cache database (CacheProvider, CacheConnection);
                // REPLICATE resumes from the newest value of the lists' modified columns.
                string[] timeCheckColumns = connection.GetDbOption(DbOptions.ExtendedMetadataUniqueNames) as string[];
                // timeCheckColumns is null when the option holds no string array, and the same
                // columns are handed over for every table.
                return new CacheExecutor(this, () => CacheDatabase.Create(connection)).Execute((SqlCacheStatement)parser.GetStatement(), commandParameters, table => timeCheckColumns);
            }
            if (type == StatementType.EXEC)
            {
                SqlExecStatement exec = (SqlExecStatement)parser.GetStatement();
                SqlCollection<SqlColumn> arguments = exec.GetColumns();
                for (int i = 0; arguments != null && i < arguments.Size(); i++)
                {
                    SqlColumn argument = arguments.Get(i);
                    // An argument without a value expression is set to null rather than skipped.
                    input.SetValue(argument.GetColumnName(), argument.GetValueExpr() == null ? null : argument.GetValueExpr().Evaluate().GetValueAsString(null));
                }
                // A procedure runs from its NAME.RSB script. Its columns are the first row's
                // attributes, limited to the outputs that script declares.
                string name = exec.GetProcedureName() + ".RSB";
                rows = connection.RunScript(name, input, parser, commandParameters);
                columns = ColumnsOf(rows, ScriptDocument.Parse(name, new ResourceReader(connection, null).g(name)).Info.Outputs);
            }
            else if (connection.TableScript(parser.GetStatement().GetTableName()) != null)
            {
                // A table of the schema's own scripts (Users, Groups, Views...): its script runs
                // the statement, the INSERT and UPDATE values as its inputs.
                string table = parser.GetStatement().GetTableName();
                SqlCollection<SqlColumn> given = type == StatementType.INSERT || type == StatementType.UPDATE ? parser.GetStatement().GetColumns() : null;
                for (int i = 0; given != null && i < given.Size(); i++)
                {
                    SqlColumn value = given.Get(i);
                    input.SetValue(value.GetColumnName(), value.GetValueExpr() == null ? null : value.GetValueExpr().Evaluate().GetValueAsString(null));
                }
                rows = connection.RunScript(table + ".RSD", input, parser, commandParameters, Method(type));
                columns = type == StatementType.SELECT ? Selected(parser.GetSelect(), connection.GetColumns(null, null, table)) : ColumnsOf(rows);
            }
            else
            {
                // The key is a prefix plus the operation name. A SOAP SELECT looks up
                // MELMETRO.SHAREPOINTADOOPS.EXECUTESELECT, a REST SELECT
                // MELMETRO.SHAREPOINTRESTADOOPS.EXECUTESEARCH.
                string key = (rest ? "MELMETRO.SHAREPOINTRESTADOOPS." : "MELMETRO.SHAREPOINTADOOPS.") + OperationName(type, rest);
                Type operation = SharePointProviderRegistry.OperationTypes.l(key);
                if (operation == null)
                {
                    // When no operation type comes back, the statement fails with error 500 and
                    // the original SQL text.
                    throw ExceptionFactory.Create("500", "The statement is not supported: {0}", parser.GetOriginal());
                }
                string table = parser.GetStatement().GetTableName();
                input.SetValue("tablename", table);
                // Only SELECT reads page after page; other statements run the operation once.
                // Every run creates a new instance, non-public constructors included.
                rows = type == StatementType.SELECT ? ReadPages(operation, input, parser, commandParameters) : connection.RunOperation(Activator.CreateInstance(operation, true), input, parser, commandParameters);
                columns = type == StatementType.SELECT ? Selected(parser.GetSelect(), connection.GetColumns(null, null, table)) : ColumnsOf(rows);
            }
            RowList<ValueList> values = new RowList<ValueList>();
            foreach (ScriptItem row in rows)
            {
                ValueList value = new ValueList();
                foreach (ColumnInfo column in columns)
                {
                    // Values follow the order of columns, so attributes of a row outside columns
                    // are dropped.
                    value.Add(Typed(row.GetAttr(column.GetColumnName()), column.GetDataType()));
                }
                values.Add(value);
            }
            MetaResultSet result = new MetaResultSet(connection, columns, values);
            // SELECT passes -1 here; other statements pass the number of rows returned.
            result.d(type == StatementType.SELECT ? -1 : rows.Length);
            return result;
        }

        /// <summary>
        /// The rows of every page of a SELECT: while the last row of a page carries the marker of
        /// the next (rows@next), the operation runs again from that marker, with the state store
        /// (the rows pushed so far) of the pages before.
        /// </summary>
        private ScriptItem[] ReadPages(Type operation, ConnectionParameters input, SqlParser parser, QueryParameterCollection commandParameters)
        {
            List<ScriptItem> rows = new List<ScriptItem>();
            StatementStateStore stateStore = new StatementStateStore();
            string marker = null;
            while (true)
            {
                ScriptItem[] page = connection.RunOperation(Activator.CreateInstance(operation, true), input, parser, commandParameters, stateStore);
                rows.AddRange(page);
                // Paging stops on an empty page, a last row without a marker, or a marker equal to
                // the one just used. The last check keeps a repeated marker from looping forever.
                string next = page.Length == 0 ? null : page[page.Length - 1].GetAttr("rows@next");
                if (StringHelper.IsNullOrEmpty(next) || next == marker)
                {
                    return rows.ToArray();
                }
                marker = next;
                // The same input object and state store carry into the next run, which starts from
                // this marker.
                input.SetValue("rows@next", next);
            }
        }

        /// <summary>The text of a value as the column's type; text that does not read as that type stays text.</summary>
        private static object Typed(string text, int dataType)
        {
            if (text == null)
            {
                return null;
            }
            Type type = TypeMapper.GetClrType(dataType);
            try
            {
                // Invariant culture, so 1.5 reads as one and a half on any machine. Only
                // FormatException is caught: 12abc for Int32 stays text, but 99999999999 for Int32
                // throws OverflowException.
                return type == typeof(string) ? text : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return text;
            }
        }

        /// <summary>The table's columns the SELECT names, in its order; all of them for "*".</summary>
        private static ColumnInfo[] Selected(SqlQueryStatement select, ColumnInfo[] tableColumns)
        {
            if (select == null || select.IsAsteriskQuery())
            {
                return tableColumns;
            }
            List<ColumnInfo> columns = new List<ColumnInfo>();
            SqlCollection<SqlColumn> named = select.GetColumns();
            for (int i = 0; i < named.Size(); i++)
            {
                // Names match without case. An unknown name fails the query with error 500 instead
                // of being skipped, and a column named twice appears twice.
                ColumnInfo column = Array.Find(tableColumns, c => StringHelper.EqualsIgnoreCase(c.GetColumnName(), named.Get(i).GetColumnName()));
                if (column == null)
                {
                    throw ExceptionFactory.Create("500", "The column {0} is not found.", named.Get(i).GetColumnName());
                }
                columns.Add(column);
            }
            return columns.ToArray();
        }

        /// <summary>The script method of a statement: GET, POST, MERGE or DELETE.</summary>
        private static string Method(StatementType type)
        {
            switch (type)
            {
                case StatementType.INSERT: return "POST";
                case StatementType.UPDATE: return "MERGE";
                case StatementType.DELETE: return "DELETE";
            }
            // SELECT and every other statement type use GET.
            return "GET";
        }

        private static string OperationName(StatementType type, bool rest)
        {
            switch (type)
            {
                case StatementType.SELECT: return rest ? "EXECUTESEARCH" : "EXECUTESELECT";
                case StatementType.INSERT: return "EXECUTEINSERT";
                case StatementType.UPDATE: return "EXECUTEUPDATE";
                case StatementType.DELETE: return "EXECUTEDELETE";
            }
            // Other types fall back to the enum name, which finds an operation only if one is
            // registered under that name.
            return type.ToString();
        }

        /// <summary>The columns of a procedure's rows: the attributes of its first row but the paging marker rows@next; where its script declares outputs, only those.</summary>
        private static ColumnInfo[] ColumnsOf(ScriptItem[] rows, List<ScriptInfoField> outputs = null)
        {
            List<ColumnInfo> columns = new List<ColumnInfo>();
            // With no rows there are no columns, even when outputs are declared. An empty outputs
            // list keeps every attribute, and every column is a string of size 2000.
            if (rows.Length > 0)
            {
                foreach (string name in rows[0].ListAttrs())
                {
                    if (name != "rows@next" && (outputs == null || outputs.Count == 0 || outputs.Exists(o => StringHelper.EqualsIgnoreCase(o.Name, name))))
                    {
                        columns.Add(new ColumnInfo(name, (int)System.Data.DbType.String, 2000));
                    }
                }
            }
            return columns.ToArray();
        }

        public void TestConnection()
        {
            bool rest = StringHelper.EqualsIgnoreCase(connection.GetSchemaName(), "REST");
            // REST checks the connection by running SiteRetryHandler. Other schemas run
            // SYS_CONNECT.RSD, which throws error 500 when the schema lacks that script.
            if (rest)
            {
                connection.RunOperation(new SiteRetryHandler(), new ConnectionParameters(), null, null);
            }
            else
            {
                connection.RunScript("SYS_CONNECT.RSD", new ConnectionParameters());
            }
        }

        /// <summary>
        /// These are empty, so BeginTransaction, CommitTransaction and RollbackTransaction have no
        /// effect on any statement.
        /// </summary>
        public void Connect() { }
        public void Disconnect() { }
        public void Reset() { }
        public void BeginTransaction() { }
        public void CommitTransaction() { }
        public void RollbackTransaction() { }
        public void CancelQuery(IDataStatement statement) { }
    }
}
