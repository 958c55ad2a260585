using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Linq;

namespace ConnectorMetadata
{
    /// <summary>
    /// The data connection of a workbook: its settings (names match without case or spaces, so
    /// "Excel File" and "ExcelFile" are one), the objects handed with them (an ExcelFile stream),
    /// and the request runtime that runs the part's operations on it.
    /// </summary>
    internal class ConnectionAdapter : IDataConnection
    {
        /// <summary>
        /// Keys go through Key and compare ignoring case, so "Excel File", "excelfile" and
        /// "ExcelFile" are one entry.
        /// </summary>
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly ConnectionService service = new ConnectionService();
        private readonly Dictionary<string, object> requestObjects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly ProviderConnection providerConnection;
        private QueryParameterCollection parameters;

        public ConnectionAdapter(IDictionary<string, object> settings)
        {
            // Set before the settings are read, so every adapter gets its own id. A
            // "_userconnection" setting overrides it.
            SetConnectionProperty("_userconnection", Guid.NewGuid().ToString("N"));
            // Created before the null-settings return, so it always exists.
            providerConnection = new ProviderConnection(SelectRecords);
            if (settings == null) return;
            foreach (KeyValuePair<string, object> entry in settings)
            {
                // A stream is kept as an object. Other values are stored as invariant text, so 1.5
                // becomes "1.5" under any culture.
                if (entry.Value is Stream) SetObject(entry.Key, entry.Value);
                else SetConnectionProperty(entry.Key, entry.Value == null ? null : Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private static string Key(string name)
        {
            // Only spaces are removed; tabs stay. Null maps to the "" key.
            return name == null ? "" : name.Replace(" ", "");
        }

        public string GetConnectionProperty(string name)
        {
            string value;
            return properties.TryGetValue(Key(name), out value) ? value : null;
        }

        public void SetConnectionProperty(string name, string value)
        {
            properties[Key(name)] = value;
        }

        /// <summary>An object setting, such as a stream given as ExcelFile; else the text setting.</summary>
        public object GetSettingObject(string name)
        {
            object value;
            // Returns the object if one is set, else the text setting or null.
            return objects.TryGetValue(Key(name), out value) ? value : GetConnectionProperty(name);
        }

        /// <summary>A stream setting also names the stream under a key in the text setting.</summary>
        public void SetObject(string name, object value)
        {
            objects[Key(name)] = value;
            // The stream's text setting becomes the key ReaderFactory returns, replacing any
            // earlier text under that name.
            if (value is Stream) SetConnectionProperty(name, ReaderFactory.RegisterStream((Stream)value));
        }

        public bool GetBoolProperty(string name, bool defaultValue)
        {
            return ConnectionUtils.ToBoolean(GetConnectionProperty(name), defaultValue);
        }

        /// <summary>Writes a line to the LogFile setting's file when Verbosity reaches the level.</summary>
        public void Log(int level, string message)
        {
            string logFile = GetConnectionProperty("LogFile");
            // Verbosity defaults to 1, so level-1 messages are written by default and level 2
            // needs Verbosity 2 or more.
            if (string.IsNullOrEmpty(logFile) || ConnectionUtils.ToInt32(GetConnectionProperty("Verbosity"), 1) < level) return;
            try
            {
                // Local time in the sortable "s" form. Only IOException is ignored; other
                // exceptions, such as UnauthorizedAccessException, reach the caller.
                File.AppendAllText(logFile, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The connection's runner of SELECT texts for operations, keeping their result records.</summary>
        public ProviderConnection GetProviderConnection()
        {
            return providerConnection;
        }

        /// <summary>
        /// Runs an operation with this connection, the parsed query and the given inputs
        /// (a Stream ExcelFile goes along as the "file" object) and returns its rows. Objects an
        /// operation keeps in its context (a downloaded TemporaryExcelFile) last for the
        /// connection's later requests.
        /// </summary>
        public List<ConnectionProperties> Run(ActionBase operation, ConnectionProperties input, SqlParser query)
        {
            // A copy of the kept objects. The request keys set below overwrite any kept entries
            // with the same name.
            Dictionary<string, object> context = new Dictionary<string, object>(requestObjects, StringComparer.OrdinalIgnoreCase);
            context["connection"] = this;
            context["query"] = query;
            context["queryid"] = Guid.NewGuid().ToString("N");
            context["language.service"] = service;
            // The service's "_connection" record gets this adapter's id before every run.
            service.GetRecord("_connection").SetValue("connectionobject", GetConnectionProperty("_userconnection"));
            object file = GetSettingObject("ExcelFile");
            // A text ExcelFile setting is not passed as "file". Only a stream is.
            if (file is Stream) context["file"] = file;
            try
            {
                return OperationContext.Run(operation, input ?? new ConnectionProperties(), context);
            }
            finally
            {
                // Runs even when the operation throws, so objects stored before the failure are
                // kept. The five request keys are never kept.
                foreach (KeyValuePair<string, object> entry in context)
                {
                    if (Array.IndexOf(RequestKeys, entry.Key.ToLowerInvariant()) < 0) requestObjects[entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>
        /// Must stay lower case, because keys are lowered with ToLowerInvariant before the lookup.
        /// </summary>
        private static readonly string[] RequestKeys = { "connection", "query", "queryid", "language.service", "file" };

        /// <summary>A new instance of the operation registered under the name in ProviderRegistry.</summary>
        public static ActionBase Operation(string name)
        {
            Type type = ProviderRegistry.typeRegistry.Get(name);
            if (type == null)
            {
                throw new ExcelFastException("ExecuteOperationException", "The operation [" + name + "] is not registered.");
            }
            // The registered type needs a public parameterless constructor and must implement
            // ActionBase, or this throws.
            return (ActionBase)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Runs one SQL statement through the part's registered operations: SELECT through the
        /// select operation (WHERE, ORDER BY and their paging applied here), INSERT, UPDATE and
        /// DELETE through the row operation, CREATE TABLE and DROP TABLE through the sheet ones.
        /// </summary>
        public StatementResult Execute(string sql)
        {
            return Execute(sql, null);
        }

        /// <summary>Runs a statement with values for its "?" and "@name" placeholders.</summary>
        public StatementResult Execute(string sql, QueryParameterCollection values)
        {
            SqlParser parser = new SqlParser(sql);
            // Kept so SelectRecords can bind the same values into SELECTs made during this
            // statement. The next Execute replaces them.
            parameters = values;
            // Binding happens only when there are placeholders, so values may be null otherwise.
            if (parser.GetStatement().GetParameterList() != null && parser.GetStatement().GetParameterList().Size() > 0) parser.BindParameters(values);
            ConnectionProperties input = new ConnectionProperties();
            // Set for every statement type, including SELECT, which builds its own input.
            input.SetValue("Table", parser.GetStatement().GetTableName());
            StatementResult result;
            switch (parser.GetStatementType())
            {
                case StatementType.SELECT:
                    return Select(parser);
                case StatementType.INSERT:
                    return Change(parser, input, "AppendRow");
                case StatementType.UPDATE:
                    return Change(parser, input, "UpdateRow");
                case StatementType.DELETE:
                    return Change(parser, input, "DeleteRow");
                case StatementType.CREATE:
                    // CREATE and DROP always report 0 rows affected.
                    Run(Operation("MELMETRO.EXCELADOOPS.CREATE"), input, parser);
                    result = new StatementResult();
                    result.RecordsAffected = 0;
                    return result;
                case StatementType.DROP:
                    Run(Operation("MELMETRO.EXCELADOOPS.DROP"), input, parser);
                    result = new StatementResult();
                    result.RecordsAffected = 0;
                    return result;
            }
            // Any other statement type throws with the SQL text.
            throw new ExcelFastException("ExecuteOperationException", "The statement [" + sql + "] is not supported.");
        }

        private StatementResult Change(SqlParser parser, ConnectionProperties input, string operation)
        {
            input.SetValue("operation", operation);
            providerConnection.StartResults(null);
            List<ConnectionProperties> rows = Run(Operation("MELMETRO.EXCELADOOPS.EXECUTEOPERATION"), input, parser);
            StatementResult result = new StatementResult();
            // The default is the number of LastResultInfo results. An "@affectedrows" value in a
            // returned row overrides it, and the last such row wins.
            result.RecordsAffected = providerConnection.GetResults("LastResultInfo").Count;
            foreach (ConnectionProperties row in rows)
            {
                if (row.GetValue("@affectedrows") != null) result.RecordsAffected = ConnectionUtils.ToInt32(row.GetValue("@affectedrows"), 0);
            }
            return result;
        }

        /// <summary>The rows of a SELECT text as records by column name, for operations that change the rows they select.</summary>
        private ConnectionProperties[] SelectRecords(string sql)
        {
            // The SELECT keeps the placeholders of the statement it was made from, in their order.
            SqlParser parser = new SqlParser(sql);
            // Binds the outer statement's stored values, which are null when Execute got none.
            if (parser.GetStatement().GetParameterList() != null && parser.GetStatement().GetParameterList().Size() > 0) parser.BindParameters(parameters);
            StatementResult selected = Select(parser);
            List<ConnectionProperties> records = new List<ConnectionProperties>();
            foreach (object[] row in selected.Rows)
            {
                ConnectionProperties record = new ConnectionProperties();
                // Each selected value must be a string or null for this cast.
                for (int i = 0; i < selected.Columns.Count; i++) record.SetValue(selected.Columns[i], (string)row[i]);
                records.Add(record);
            }
            return records.ToArray();
        }

        private StatementResult Select(SqlParser parser)
        {
            SqlQueryStatement select = parser.GetSelect();
            string table = select.GetTableName();
            ColumnInfo[] columns = GetColumns(null, null, table);
            // WHERE or a non-empty ORDER BY means rows are filtered, sorted and paged here instead
            // of by the reader.
            bool filtered = select.GetCriteria() != null || (select.GetOrderBy() != null && select.GetOrderBy().Size() > 0);
            SqlParser query = parser;
            if (filtered)
            {
                // The reader pages and limits unfiltered rows, so with WHERE or ORDER BY it gets
                // the statement without LIMIT and OFFSET, and they apply after the filter here.
                SqlQueryStatement copy = (SqlQueryStatement)select.Clone();
                copy.SetLimitExpr(null);
                copy.SetOffsetExpr(null);
                query = new SqlParser(copy);
            }
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            ConnectionProperties input = new ConnectionProperties();
            input.SetValue("Table", table);
            foreach (ConnectionProperties row in Run(Operation("MELMETRO.EXCELADOOPS.SELECT"), input, query))
            {
                Dictionary<string, string> record = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The row id goes in first. The listing's own row-id column is skipped, so it
                // cannot overwrite the id.
                record[ExcelOperationBase.RowIdColumn] = row.GetValue("rowid");
                foreach (ColumnInfo column in columns)
                {
                    string internalName = column.GetExtraInfo("internalcolumnname");
                    if (ConnectionUtils.EqualsIgnoreCase(internalName, ExcelOperationBase.RowIdColumn)) continue;
                    // Records are keyed by display name and filled from each column's internal
                    // name.
                    record[column.GetColumnName()] = row.GetValue(internalName);
                }
                records.Add(record);
            }
            if (filtered)
            {
                // Criteria resolve names against display names. An unknown name throws
                // QueryException.
                records = records.FindAll(r => RowFilter.Matches(select.GetCriteria(), name => Lookup(r, name)));
                SqlCollection<SqlOrderSpec> order = select.GetOrderBy();
                if (order != null && order.Size() > 0)
                {
                    List<Dictionary<string, string>> sorted = new List<Dictionary<string, string>>(records);
                    Comparison<Dictionary<string, string>> comparison = (a, b) =>
                    {
                        foreach (SqlOrderSpec spec in order)
                        {
                            // Nulls sort first ascending and last descending, because Desc negates
                            // the whole comparison.
                            int c = CompareNullsFirst(RowFilter.Value(spec.GetExpr(), n => Lookup(a, n)), RowFilter.Value(spec.GetExpr(), n => Lookup(b, n)));
                            if (c != 0) return spec.GetOrder() == SortOrder.Desc ? -c : c;
                        }
                        return 0;
                    };
                    // Rows equal on every key keep the reader's order, with the original index
                    // breaking the tie.
                    records = sorted.Select((r, i) => new KeyValuePair<int, Dictionary<string, string>>(i, r))
                        .OrderBy(p => p, Comparer<KeyValuePair<int, Dictionary<string, string>>>.Create((x, y) => { int c = comparison(x.Value, y.Value); return c != 0 ? c : x.Key.CompareTo(y.Key); }))
                        .Select(p => p.Value).ToList();
                }
                // A negative offset counts as 0 and a negative limit as no limit. OFFSET 10 LIMIT
                // 5 over 12 rows gives the last 2.
                int offset = Math.Max(select.GetOffset(), 0);
                int limit = select.GetLimit();
                records = records.Skip(offset).Take(limit >= 0 ? limit : int.MaxValue).ToList();
            }
            StatementResult result = new StatementResult();
            List<SqlExpression> values = new List<SqlExpression>();
            foreach (SqlColumn column in select.GetColumns())
            {
                if (column is SqlWildcardColumn)
                {
                    // "*" expands to the row id first, then each listed column, with the listed
                    // row-id column skipped so it appears once.
                    result.Columns.Add(ExcelOperationBase.RowIdColumn);
                    result.Types.Add(TypeOf(columns, ExcelOperationBase.RowIdColumn));
                    values.Add(new SqlGeneralColumn(ExcelOperationBase.RowIdColumn));
                    foreach (ColumnInfo info in columns)
                    {
                        if (ConnectionUtils.EqualsIgnoreCase(info.GetColumnName(), ExcelOperationBase.RowIdColumn)) continue;
                        result.Columns.Add(info.GetColumnName());
                        result.Types.Add(DataTypeNames.TypeOf(info.GetDataType()));
                        values.Add(new SqlGeneralColumn(info.GetColumnName()));
                    }
                    continue;
                }
                result.Columns.Add(string.IsNullOrEmpty(column.GetAlias()) ? column.GetColumnName() : column.GetAlias());
                // Only plain columns get their listed type. Expressions, and columns the listing
                // lacks, report string.
                result.Types.Add(column is SqlGeneralColumn ? TypeOf(columns, column.GetColumnName()) : typeof(string));
                values.Add(column);
            }
            foreach (Dictionary<string, string> record in records)
            {
                object[] row = new object[values.Count];
                // Each output value is computed per record by display name.
                for (int i = 0; i < values.Count; i++) row[i] = RowFilter.Value(values[i], n => Lookup(record, n));
                result.Rows.Add(row);
            }
            return result;
        }

        /// <summary>The type the column listing gives a column; text where it lists none.</summary>
        private static Type TypeOf(ColumnInfo[] columns, string name)
        {
            // Takes the first column that matches ignoring case.
            ColumnInfo info = Array.Find(columns, c => ConnectionUtils.EqualsIgnoreCase(c.GetColumnName(), name));
            return info == null ? typeof(string) : DataTypeNames.TypeOf(info.GetDataType());
        }

        private static string Lookup(Dictionary<string, string> record, string name)
        {
            string value;
            if (record.TryGetValue(name, out value)) return value;
            throw new ExcelFastException("QueryException", "The column [" + name + "] does not exist.");
        }

        private static int CompareNullsFirst(string a, string b)
        {
            // Null orders before any value, and two nulls are equal.
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            return RowFilter.Compare(a, b);
        }

        /// <summary>An object an earlier request of this connection kept, or null.</summary>
        public object RequestObject(string name)
        {
            object value;
            return requestObjects.TryGetValue(name, out value) ? value : null;
        }

        public string GetCatalogName()
        {
            return null;
        }

        public string GetSchemaName()
        {
            return ProviderSettings.DataSource;
        }

        public DevOpsConnector.ItemList<string> ListConnectionPropertyNames()
        {
            DevOpsConnector.ItemList<string> names = new DevOpsConnector.ItemList<string>();
            // Names come back as stored, with spaces removed.
            foreach (string name in properties.Keys) names.Add(name);
            return names;
        }

        public CatalogInfo[] GetCatalogs() { return new CatalogInfo[0]; }

        public SchemaInfo[] GetSchemas(string catalog) { return new SchemaInfo[0]; }

        /// <summary>The sheets, named ranges and defined tables, from the list-tables operation.</summary>
        public TableInfo[] GetTables(string catalog, string schema, string table)
        {
            ConnectionProperties input = new ConnectionProperties();
            // The operation may return other names, so only an exact name match, ignoring case, is
            // kept. Rows with no name are dropped.
            if (!string.IsNullOrEmpty(table)) input.SetValue("TableName", table);
            List<TableInfo> tables = new List<TableInfo>();
            foreach (ConnectionProperties row in Run(new ListTablesCommand(), input, null))
            {
                string name = row.GetValue("tablename");
                if (string.IsNullOrEmpty(name)) continue;
                if (!string.IsNullOrEmpty(table) && !ConnectionUtils.EqualsIgnoreCase(name, table)) continue;
                tables.Add(new TableInfo(catalog, schema, name, row.GetValue("TableType"), null, row.GetValue("description"), false, null));
            }
            return tables.ToArray();
        }

        public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }

        /// <summary>The columns of a sheet or range, from the list-columns operation.</summary>
        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            ConnectionProperties input = new ConnectionProperties();
            input.SetValue("Table", table);
            List<ColumnInfo> columns = new List<ColumnInfo>();
            foreach (ConnectionProperties row in Run(new ListColumnsCommand(), input, null))
            {
                string name = row.GetValue("ColumnName");
                if (string.IsNullOrEmpty(name)) continue;
                List<string> extras = new List<string> { "internalcolumnname", row.GetValue("InternalColumnName") };
                // The ordinal counts kept columns from 0, so skipped rows leave no gaps. The
                // internal name rides along as an extra, for Select.
                columns.Add(new ColumnInfo(columns.Count, catalog, schema, table, name, DataTypeNames.ToCode(row.GetValue("DataTypeName")), 0, 0, 0, 0,
                    false, false, false, true, ConnectionUtils.ToBoolean(row.GetValue("IsReadOnly"), false), ConnectionUtils.ToBoolean(row.GetValue("IsKey"), false), false,
                    row.GetValue("Description"), null, extras));
            }
            return columns.ToArray();
        }

        /// <summary>
        /// A GetSchema collection: Tables (restrictions: catalog, schema, table), Columns (catalog,
        /// schema, table, column); MetaDataCollections, or no name, lists the collections.
        /// </summary>
        public System.Data.DataTable GetSchema(string collection, string[] restrictions)
        {
            // The table restriction is the third entry. Catalog and schema restrictions are
            // ignored.
            string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
            System.Data.DataTable result;
            if (ConnectionUtils.EqualsIgnoreCase(collection, SchemaCollections.Tables))
            {
                result = new System.Data.DataTable(SchemaCollections.Tables);
                foreach (string name in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE", "DESCRIPTION" }) result.Columns.Add(name, typeof(string));
                foreach (TableInfo info in GetTables(null, null, table))
                {
                    result.Rows.Add(GetCatalogName(), GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetRemark());
                }
                return result;
            }
            if (ConnectionUtils.EqualsIgnoreCase(collection, SchemaCollections.Columns))
            {
                string column = restrictions != null && restrictions.Length > 3 ? restrictions[3] : null;
                result = new System.Data.DataTable(SchemaCollections.Columns);
                foreach (string name in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME", "ORDINAL_POSITION", "DATA_TYPE", "IS_KEY", "IS_READONLY", "DESCRIPTION" })
                {
                    // ORDINAL_POSITION is int, the IS_ columns are bool, and the rest are string.
                    result.Columns.Add(name, name == "ORDINAL_POSITION" ? typeof(int) : name.StartsWith("IS_") ? typeof(bool) : typeof(string));
                }
                // With no table restriction every table is listed, each with its own list-columns
                // run.
                foreach (TableInfo info in GetTables(null, null, table))
                {
                    foreach (ColumnInfo info2 in GetColumns(null, null, info.GetTableName()))
                    {
                        if (!string.IsNullOrEmpty(column) && !ConnectionUtils.EqualsIgnoreCase(info2.GetColumnName(), column)) continue;
                        result.Rows.Add(GetCatalogName(), GetSchemaName(), info.GetTableName(), info2.GetColumnName(), info2.GetOrdinal(),
                            DataTypeNames.FromCode(info2.GetDataType()), info2.GetIsKey(), info2.GetIsReadonly(), info2.GetDescription());
                    }
                }
                return result;
            }
            // A null or empty name lists the collections.
            if (!string.IsNullOrEmpty(collection) && !ConnectionUtils.EqualsIgnoreCase(collection, SchemaCollections.MetaDataCollections))
            {
                throw new ArgumentException("The schema collection [" + collection + "] is not defined (MetaDataCollections, Tables, Columns).");
            }
            result = new System.Data.DataTable(SchemaCollections.MetaDataCollections);
            result.Columns.Add("CollectionName", typeof(string));
            result.Columns.Add("NumberOfRestrictions", typeof(int));
            result.Rows.Add(SchemaCollections.MetaDataCollections, 0);
            // The restriction counts match the positions read above: table at index 2, column at
            // index 3.
            result.Rows.Add(SchemaCollections.Tables, 3);
            result.Rows.Add(SchemaCollections.Columns, 4);
            return result;
        }

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return new SpInfo[0]; }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return new SpParameterInfo[0]; }

        public object GetDbOption(DbOptions option) { return null; }

        public void RegisterFunction(IFunction function) { }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }

        public ILogger GetLogger() { return null; }
    }
}
