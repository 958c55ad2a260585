using System;
using System.Collections.Generic;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The part's data connection: the connection settings by name (case-insensitive), the
    /// database options of the SharePoint schema and the metadata calls the statements make.
    /// SharePointConnection creates it once the licence check has passed.
    /// </summary>
    internal class ConnectionInfo : IDataConnection
    {
        /// <summary>
        /// Setting names compare without case, so URL and url are one setting, and a later set
        /// overwrites the earlier value.
        /// </summary>
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly DbOptionBuilder options = new DbOptionBuilder();

        public ConnectionInfo()
        {
            // Options are configured once here; GetDbOption reads them for the life of the
            // connection.
            SharePointProviderRegistry.ConfigureOptions(options);
        }

        /// <summary>The site URL of the URL setting, ending in "/".</summary>
        public string GetSiteUrl()
        {
            string url = GetConnectionProperty("URL") ?? "";
            // sites/a becomes sites/a/. An empty or missing URL stays empty rather than becoming
            // "/".
            return url.Length == 0 || url.EndsWith("/") ? url : url + "/";
        }

        public string GetCatalogName()
        {
            return "CData";
        }

        public string GetSchemaName()
        {
            string schema = GetConnectionProperty("Schema");
            // An empty or missing Schema means SOAP. Other values are returned as given, without
            // case change.
            return string.IsNullOrEmpty(schema) ? "SOAP" : schema;
        }

        public ItemList<string> ListConnectionPropertyNames()
        {
            return new ItemList<string>(properties.Keys);
        }

        public string GetConnectionProperty(string name)
        {
            string value;
            // A null name returns null instead of throwing from the dictionary.
            return name != null && properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetConnectionProperty(string name, string value)
        {
            // A null name throws ArgumentNullException from the dictionary.
            properties[name] = value;
        }

        public CatalogInfo[] GetCatalogs()
        {
            return new CatalogInfo[0];
        }

        public SchemaInfo[] GetSchemas(string catalog)
        {
            return new SchemaInfo[0];
        }

        public TableInfo[] GetTables(string catalog, string schema, string table)
        {
            // SYS_TABLES tables come first, then the schema's own table scripts. The catalog and
            // schema arguments are ignored.
            List<TableInfo> tables = new List<TableInfo>(ReadTables("TABLE", table));
            foreach (string name in SchemaRegistry.ForProvider(GetSchemaName()).GetSchemaNames())
            {
                // Every schema name is taken to end in a four-character extension such as .RSD. A
                // name shorter than four characters throws from Substring.
                string tableName = name.Substring(0, name.Length - 4);
                ScriptDocument script = TableScript(tableName);
                // The filter compares with the script's Title, not its file name.
                if (script != null && (table == null || StringHelper.EqualsIgnoreCase(table, script.Info.Title)))
                {
                    tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), script.Info.Title, "TABLE", null, script.Info.Description, false, new List<string>()));
                }
            }
            return tables.ToArray();
        }

        /// <summary>
        /// The table script of the schema that serves the table (USERS.RSD for Users...), or null:
        /// the lists of the site go through SYS_DATA; system and internal scripts serve no table.
        /// </summary>
        internal ScriptDocument TableScript(string table)
        {
            // Names starting with SYS_, in any case, are system scripts and never serve a table.
            if (table == null || table.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string text = SchemaRegistry.ForProvider(GetSchemaName()).GetSchema(table + ".RSD");
            if (text == null)
            {
                return null;
            }
            ScriptDocument script = ScriptDocument.Parse(table.ToUpperInvariant() + ".RSD", text);
            return script.Info == null || StringHelper.ToBoolean(script.Info.Settings == null ? null : script.Info.Settings.Get("other:isinternal"), false) ? null : script;
        }

        public TableInfo[] GetViews(string catalog, string schema, string view)
        {
            return ReadTables("VIEW", view);
        }

        /// <summary>The tables and views, by the schema's SYS_TABLES script.</summary>
        private TableInfo[] ReadTables(string tableType, string name)
        {
            ConnectionParameters input = new ConnectionParameters();
            input.SetValue("TableType", tableType);
            List<TableInfo> tables = new List<TableInfo>();
            foreach (ScriptItem row in RunScript("SYS_TABLES.RSD", input))
            {
                string tableName = row.GetAttr("TableName");
                // A row without TableType counts as the requested type. Rows of another type or
                // name are skipped, both compared without case.
                string type = row.GetAttr("TableType") ?? tableType;
                if (!string.Equals(type, tableType, StringComparison.OrdinalIgnoreCase) || (name != null && !string.Equals(name, tableName, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                tables.Add(new TableInfo(GetCatalogName(), GetSchemaName(), tableName, type, null, row.GetAttr("Description"), false, Extras(row)));
            }
            return tables.ToArray();
        }

        public ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            // A null table returns no columns, not the columns of every table.
            if (table == null)
            {
                return new ColumnInfo[0];
            }
            ScriptDocument script = TableScript(table);
            if (script != null)
            {
                List<ColumnInfo> attrs = new List<ColumnInfo>();
                foreach (ScriptInfoField attr in script.Info.Attrs)
                {
                    // Trailing # characters are trimmed, so ID# becomes ID. Ordinals count from 0
                    // in attribute order, and every column has length 2000.
                    attrs.Add(new ColumnInfo(attrs.Count, GetCatalogName(), GetSchemaName(), script.Info.Title, attr.Name.TrimEnd('#'), DataTypeOf(attr.Get("xs:type")), 0, 2000, 0, 0, false, false, false, true,
                        StringHelper.ToBoolean(attr.Get("readonly"), false), StringHelper.ToBoolean(attr.Get("key"), false), false, attr.Get("desc"), null, new List<string>()));
                }
                return attrs.ToArray();
            }
            ConnectionParameters input = new ConnectionParameters();
            input.SetValue("TableName", table);
            List<ColumnInfo> columns = new List<ColumnInfo>();
            foreach (ScriptItem row in RunScript("SYS_TABLECOLUMNS.RSD", input))
            {
                // Rows naming another table are skipped. Rows without TableName are kept and
                // assigned to the requested table.
                if (row.GetAttr("TableName") != null && table != null && !StringHelper.EqualsIgnoreCase(row.GetAttr("TableName"), table))
                {
                    continue;
                }
                // DataTypeName wins over SystemDataType, and IsKey is read under either spelling.
                columns.Add(new ColumnInfo(columns.Count, GetCatalogName(), GetSchemaName(), table, row.GetAttr("ColumnName"), DataTypeOf(row.GetAttr("DataTypeName") ?? row.GetAttr("SystemDataType")), 0, 2000, 0, 0, false, false, false, true,
                    StringHelper.ToBoolean(row.GetAttr("IsReadOnly"), false), StringHelper.ToBoolean(row.GetAttr("IsKey") ?? row.GetAttr("iskey"), false), false, row.GetAttr("Description"), null, Extras(row)));
            }
            return columns.ToArray();
        }

        /// <summary>The DbType number of a column's type name.</summary>
        internal static int DataTypeOf(string typeName)
        {
            // Matching ignores case. Null, empty or unknown names map to String: guid gives
            // String, while Int32 gives Int32.
            switch ((typeName ?? "").ToLowerInvariant())
            {
                case "bool": case "boolean": return (int)System.Data.DbType.Boolean;
                case "int": case "integer": case "int32": return (int)System.Data.DbType.Int32;
                case "long": case "int64": return (int)System.Data.DbType.Int64;
                case "double": case "float": return (int)System.Data.DbType.Double;
                case "decimal": return (int)System.Data.DbType.Decimal;
                case "datetime": case "date": return (int)System.Data.DbType.DateTime;
            }
            return (int)System.Data.DbType.String;
        }

        /// <summary>Every attribute of the row as an extra name/value pair.</summary>
        private static IList<string> Extras(ScriptItem row)
        {
            List<string> extras = new List<string>();
            foreach (string attr in row.ListAttrs())
            {
                // The list is flat, with a name at each even index and its value at the next one,
                // such as TableName, Users, Description, then its text.
                extras.Add(attr);
                extras.Add(row.GetAttr(attr));
            }
            return extras;
        }

        /// <summary>
        /// Runs a script of the connection's schema (SchemaRegistry) and returns the rows it pushes.
        /// </summary>
        internal ScriptItem[] RunScript(string name, ConnectionParameters input)
        {
            return RunScript(name, input, null, null);
        }

        internal ScriptItem[] RunScript(string name, ConnectionParameters input, SqlParser query, QueryParameterCollection parameters)
        {
            return RunScript(name, input, query, parameters, "GET");
        }

        /// <summary>Runs the script's blocks of the method (GET, POST, MERGE, DELETE).</summary>
        internal ScriptItem[] RunScript(string name, ConnectionParameters input, SqlParser query, QueryParameterCollection parameters, string method)
        {
            string text = SchemaRegistry.ForProvider(GetSchemaName()).GetSchema(name);
            if (text == null)
            {
                // A missing script throws error 500 rather than returning no rows.
                throw ExceptionFactory.Create("500", "The script {0} is not found.", name);
            }
            ScriptDocument script = ScriptDocument.Parse(name, text);
            RequestContext context = NewContext(input, query, parameters, script.Info.Inputs);
            // Method is set before Run so the script runs the blocks of that method.
            context.Method = method;
            List<ScriptItem> rows = new List<ScriptItem>();
            // Rows are kept in push order and returned only after the whole script has run.
            context.SetSink(rows.Add);
            script.Run(context);
            return rows.ToArray();
        }

        /// <summary>Runs an operation and returns the rows it pushes.</summary>
        internal ScriptItem[] RunOperation(object operation, ConnectionParameters input, SqlParser query, QueryParameterCollection parameters)
        {
            return RunOperation(operation, input, query, parameters, new StatementStateStore());
        }

        /// <summary>Runs an operation with the state store the pages of one statement share.</summary>
        internal ScriptItem[] RunOperation(object operation, ConnectionParameters input, SqlParser query, QueryParameterCollection parameters, StatementStateStore stateStore)
        {
            RequestContext context = NewContext(null, query, parameters);
            // This replaces the store NewContext set, so all pages of one SELECT share the
            // caller's store.
            context.SetObject("statestore", stateStore);
            ConnectionParameters item = (ConnectionParameters)context.GetInputItem();
            if (input != null)
            {
                // NewContext got no input here, so every setting is in the item first and the
                // input is copied in after them.
                item.CopyFrom(input);
            }
            return context.Query(operation, item);
        }

        /// <summary>
        /// A context of this connection: the objects "connection", "query", "parameters" and
        /// "statestore", the connection's settings as the item "_connection" and (with siteurl
        /// and url from URL) as its input, with the input's values over them. A setting named as one of the script's declared
        /// inputs is left out: that input holds only the caller's value or its declared default.
        /// </summary>
        private RequestContext NewContext(ConnectionParameters input, SqlParser query, QueryParameterCollection parameters, List<ScriptInfoField> declared = null)
        {
            // With no declared inputs, own is false for every name, so every setting goes into the
            // item.
            Predicate<string> own = n => declared != null && declared.Exists(f => string.Equals(f.Name, n, StringComparison.OrdinalIgnoreCase));
            RequestContext context = new RequestContext();
            context.SetObject("connection", this);
            context.SetObject("query", query);
            context.SetObject("parameters", parameters);
            // Each context starts with its own state store, which RunOperation may replace.
            context.SetObject("statestore", new StatementStateStore());
            ConnectionParameters item = new ConnectionParameters(), settings = new ConnectionParameters();
            foreach (KeyValuePair<string, string> property in properties)
            {
                // _connection always holds every setting, including those a declared input keeps
                // out of the item.
                settings.SetValue(property.Key, property.Value);
                if (!own(property.Key)) item.SetValue(property.Key, property.Value);
            }
            context.SetItem("_connection", settings);
            // siteurl and url carry the raw URL setting, without the trailing "/" that GetSiteUrl
            // adds.
            if (!own("siteurl")) item.SetValue("siteurl", GetConnectionProperty("URL"));
            if (!own("url")) item.SetValue("url", GetConnectionProperty("URL"));
            if (input != null)
            {
                // The input is copied after the settings, siteurl and url are in place.
                item.CopyFrom(input);
            }
            context.SetInputItem(item);
            return context;
        }

        /// <summary>The tables named so, with their extra infos.</summary>
        public ISchemaRecord E(string catalog, string schema, string table, bool includeViews)
        {
            List<TableInfo> tables = new List<TableInfo>(GetTables(catalog, schema, table));
            // GetTables already returns both SYS_TABLES tables and script tables; views are added
            // only on request.
            if (includeViews)
            {
                tables.AddRange(GetViews(catalog, schema, table));
            }
            return new ISchemaRecord(tables.ToArray());
        }

        public ISchemaRecord B(string catalog, string schema, string table)
        {
            // B never includes views.
            return E(catalog, schema, table, false);
        }

        private readonly SchemaReader temporaryTables = new SchemaReader();

        /// <summary>The connection's temporary tables.</summary>
        public SchemaReader WJ()
        {
            // Every call returns the same reader, with its connection set to this one.
            temporaryTables.connection = this;
            return temporaryTables;
        }

        /// <summary>A boolean setting, or the default.</summary>
        public bool nD(string name, bool defaultValue)
        {
            return StringHelper.ToBoolean(GetConnectionProperty(name), defaultValue);
        }

        /// <summary>The folder schema files are written to (Location setting).</summary>
        public string tW()
        {
            return GetConnectionProperty("Location");
        }

        /// <summary>The id the connection's log lines carry.</summary>
        public string tt()
        {
            return connectionId;
        }

        /// <summary>
        /// Eight hex characters of a new GUID, fixed for the life of this connection object.
        /// </summary>
        private readonly string connectionId = Guid.NewGuid().ToString("N").Substring(0, 8);

        public SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return new SpInfo[0];
        }

        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return new SpParameterInfo[0];
        }

        public object GetDbOption(DbOptions option)
        {
            return options.GetConfigAsObject(option);
        }

        public void RegisterFunction(IFunction function)
        {
        }

        public IFunctionResolver GetFunctionResolver(SqlStatement statement)
        {
            return null;
        }

        public ILogger GetLogger()
        {
            return null;
        }
    }
}
