using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using EvdeFen.Script;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The connection behind RESTConnection once its licence check has passed: it runs the part's
    /// scripts (SYS_CONNECT, SYS_DATA, SYS_TABLES... or the .rsd/.rsb files in Location) through
    /// the data-access chain ProviderRegistry builds.
    /// </summary>
    internal class CoreConnection : ConnectionInfo
    {
        private IDataAccess access;
        private bool connected;
        private object logListener;
        private object dynamicSchema;
        private Hashtable lastResult = new Hashtable();

        private static ScriptOperationRegistry registry;

        /// <summary>
        /// The runtime's registry holding ProviderRegistry.OperationTypes, built once.
        /// </summary>
        internal static ScriptOperationRegistry OperationRegistry
        {
            get
            {
                if (registry == null)
                {
                    ScriptOperationRegistry operations = new ScriptOperationRegistry();
                    foreach (KeyValuePair<string, Type> entry in ProviderRegistry.OperationTypes)
                    {
                        operations.Register(entry.Key, entry.Value);
                    }
                    // The registry is assigned only once it is filled. Two first callers at once
                    // may each build one, and the later assignment is the one kept.
                    registry = operations;
                }
                return registry;
            }
        }

        public CoreConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString ?? "";
            foreach (string key in builder.Keys)
            {
                // DbConnectionStringBuilder matches keys without regard to case, so duplicates are
                // already merged here. Lower-casing gives the form that every
                // GetConnectionProperty call in this class asks for.
                properties[key.ToLowerInvariant()] = Convert.ToString(builder[key]);
            }
        }

        public void SetProps(ConnectionProperties props)
        {
            foreach (string name in props.Names())
            {
                // Names are copied as given, not lower-cased, and they overwrite any existing
                // value.
                properties[name] = props.GetProperty(name);
            }
        }

        internal IDataAccess Access
        {
            get
            {
                if (access == null)
                {
                    // The chain is built on first use and then kept, so the settings read while
                    // building it have no effect if they change later.
                    access = ProviderRegistry.CreateDataAccess(this, xv("supportenhancedsql", true) ? DataAccessOptions.EnhancedQuery : DataAccessOptions.Default);
                }
                return access;
            }
        }

        public bool IsConnected()
        {
            return connected;
        }

        public void Connect()
        {
            // Connect does nothing once connected.
            if (!connected)
            {
                // InitiateOAuth must run first, so that a token it fetches is the one copied into
                // the header below.
                InitiateOAuth();
                // With AuthScheme OAuth the requests carry the access token (HttpRequestConfig's
                // "authentication" attribute, the Authorization header).
                if (StringUtil.EqualsIgnoreCase(GetConnectionProperty("authscheme"), "OAuth") && !StringUtil.IsNullOrEmpty(GetConnectionProperty("oauthaccesstoken")) && StringUtil.IsNullOrEmpty(GetConnectionProperty("authentication")))
                {
                    // An explicit authentication setting wins; the bearer value is only filled in
                    // when none is set.
                    properties["authentication"] = "Bearer " + GetConnectionProperty("oauthaccesstoken");
                }
                Access.Connect();
                // This is set only after Access.Connect returns. If that throws, the next Connect
                // retries the whole sequence, OAuth included.
                connected = true;
            }
        }

        /// <summary>
        /// InitiateOAuth: with GETANDREFRESH a connection that holds no OAuthAccessToken gets one
        /// through the part's GetOAuthAccessToken procedure (the OAuthGrantType setting's grant),
        /// with REFRESH (or a refresh token at hand) through RefreshOAuthAccessToken, before it
        /// opens; the tokens are kept in the connection's settings. OFF leaves them to the caller.
        /// </summary>
        private void InitiateOAuth()
        {
            string initiate = (GetConnectionProperty("initiateoauth") ?? "OFF").ToUpperInvariant();
            // Any value other than GETANDREFRESH or REFRESH (in any case, with null meaning OFF)
            // does nothing. An access token that is already present is used as it is, with no
            // refresh.
            if ((initiate != "GETANDREFRESH" && initiate != "REFRESH") || !StringUtil.IsNullOrEmpty(GetConnectionProperty("oauthaccesstoken")))
            {
                return;
            }
            QueryParameterCollection parameters = new QueryParameterCollection();
            string sql;
            // A refresh token at hand means a refresh even under GETANDREFRESH. Under REFRESH with
            // no refresh token, the parameter is bound as null.
            if (initiate == "REFRESH" || !StringUtil.IsNullOrEmpty(GetConnectionProperty("oauthrefreshtoken")))
            {
                sql = "EXEC RefreshOAuthAccessToken OAuthRefreshToken = @token";
                parameters.Add(new EvdeFen.Sql.QueryParameter("@token", GetConnectionProperty("oauthrefreshtoken")));
            }
            else
            {
                sql = "EXEC GetOAuthAccessToken GrantType = @grant";
                parameters.Add(new EvdeFen.Sql.QueryParameter("@grant", StringUtil.IfEmpty(GetConnectionProperty("oauthgranttype"), "CODE")));
            }
            // This runs through Access, so the data-access chain is built here, before
            // Access.Connect.
            IResultSet result = ExecuteQuery(sql, parameters, 0);
            ColumnInfo[] columns = result.GetMetadata();
            // Only the first row is read. Of its columns, only the two token columns are taken,
            // and an empty value never overwrites a stored token.
            if (result.Next())
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    string name = columns[i].GetColumnName().ToLowerInvariant();
                    object value = result.GetValue(i);
                    if ((name == "oauthaccesstoken" || name == "oauthrefreshtoken") && value != null && !StringUtil.IsNullOrEmpty(value.ToString()))
                    {
                        properties[name] = value.ToString();
                    }
                }
            }
        }

        public void Disconnect()
        {
            if (connected)
            {
                // The flag is cleared before Access.Disconnect, so a throwing disconnect still
                // leaves the connection closed and a second Disconnect does not call it again.
                connected = false;
                Access.Disconnect();
            }
        }

        public void Test()
        {
            Access.TestConnection();
        }

        public bool SupportsOption(DbOptions option, bool defaultValue)
        {
            object value = GetDbOption(option);
            // A missing or non-boolean option value gives the default.
            return value is bool ? (bool)value : defaultValue;
        }

        public void SetIsolationLevel(int level)
        {
            Access.SetIsolationLevel(level);
        }

        public void StartTransaction()
        {
            Access.BeginTransaction();
        }

        public void CommitTransaction()
        {
            Access.CommitTransaction();
        }

        public void RollbackTransaction()
        {
            Access.RollbackTransaction();
        }

        public void SetLogListener(object listener)
        {
            logListener = listener;
        }

        public void SetDynamicSchema(object schema)
        {
            dynamicSchema = schema;
        }

        public Hashtable GetLastResult()
        {
            // This is the live table of the last ExecuteQuery. A later query replaces it rather
            // than changing it.
            return lastResult;
        }

        /// <summary>
        /// Runs one statement: a query gives its rows, INSERT, UPDATE and DELETE their row count,
        /// EXEC the rows the procedure pushes.
        /// </summary>
        public IResultSet ExecuteQuery(string sql, QueryParameterCollection parameters, int behavior)
        {
            SqlParser parser = new SqlParser(sql);
            if (parameters != null)
            {
                // Parameters are bound into the parser and also set on the statement below.
                parser.BindParameters(parameters);
            }
            EvdeFen.Cache.DataStatement2 statement = new EvdeFen.Cache.DataStatement2(this, new SQLQuery(parser));
            statement.SetQueryParameters(parameters);
            IResultSet result = Access.ExecuteQuery(statement, parameters, behavior);
            // The table is replaced only after Access.ExecuteQuery returns, so a query that throws
            // leaves the previous count in place.
            lastResult = new Hashtable();
            lastResult["rowsaffected"] = result.GetRowsAffected();
            return result;
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table)
        {
            return Access.GetTables(catalog, schema, table, null);
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return Access.GetColumns(catalog, schema, table);
        }

        public override SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return Access.GetProcedures(catalog, schema, procedure);
        }

        public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return Access.GetProcedureParameters(catalog, schema, procedure);
        }

        /// <summary>
        /// The text of a script: NAME.rsd or NAME.rsb in the Location folder first, then the part's
        /// built-in scripts. Null when neither has it.
        /// </summary>
        public string FindScript(string name)
        {
            string location = st();
            // With the folder unset or missing, only the built-in scripts are searched.
            if (!string.IsNullOrEmpty(location) && Directory.Exists(location))
            {
                string path = Path.Combine(location, name);
                if (File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
                // Else the name in any letter case: EXEC asks for X.RSB, the GET operations for X.rsb.
                foreach (string file in Directory.GetFiles(location))
                {
                    if (string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return File.ReadAllText(file);
                    }
                }
            }
            return ScriptRegistry.GetDefault().GetScript(name);
        }

        /// <summary>The state the operations keep between this connection's calls.</summary>
        private readonly SessionStore stateStore = new SessionStore();

        /// <summary>
        /// Runs the script with the input item and method (GET, POST, MERGE, DELETE) and returns
        /// the items it pushes. The query is the parsed statement the operations read.
        /// </summary>
        public RSBItem[] RunScript(string name, string text, string method, RSBItem input, SqlParser query)
        {
            List<RSBItem> rows = new List<RSBItem>();
            RSBContext context = new RSBContext();
            context.Method = method;
            context.Operations = OperationRegistry;
            context.BaseDirectory = st();
            context.SetObject("connection", this);
            context.SetObject("statestore", stateStore);
            if (query != null)
            {
                context.SetObject("query", query);
            }
            // A null input becomes an empty item, so scripts always have an input to read.
            context.SetInputItem(input ?? new RSBItem());
            // Rows are collected in the order the script pushes them.
            context.SetSink(r => rows.Add((RSBItem)r));
            try
            {
                ScriptDocument.Parse(name, text).Run(context);
            }
            catch (ScriptException ex)
            {
                // Only ScriptException is wrapped; other exceptions pass through unchanged. On
                // either path, LastColumns keeps the previous run's value.
                throw new RSBException(ex);
            }
            // This is null when the script registered no columns or stored something other than a
            // List<ColumnInfo>.
            LastColumns = context.GetObject("resultcolumns") as List<ColumnInfo>;
            return rows.ToArray();
        }

        /// <summary>
        /// The typed columns the last script registered (ResultWriter.P), or null.
        /// </summary>
        public List<ColumnInfo> LastColumns { get; private set; }

        /// <summary>
        /// The GetSchema collections: MetaDataCollections, Tables, Views, Columns, Procedures and
        /// ProcedureParameters. Restrictions are catalog, schema, then table (or procedure).
        /// </summary>
        public DataTable GetSchemaTable(string collection, string[] restrictions)
        {
            // Only the third restriction is applied; the catalog and schema restrictions are
            // ignored.
            string table = restrictions != null && restrictions.Length > 2 ? restrictions[2] : null;
            DataTable result = new DataTable(collection);
            switch ((collection ?? "").ToLowerInvariant())
            {
                case "metadatacollections":
                    result.Columns.Add("CollectionName");
                    result.Columns.Add("NumberOfRestrictions", typeof(int));
                    foreach (string name in new[] { "Tables", "Views", "Columns", "Procedures", "ProcedureParameters" })
                    {
                        // Each collection reports three restrictions: catalog, schema and name.
                        result.Rows.Add(name, 3);
                    }
                    break;
                case "tables":
                case "views":
                    result.Columns.Add("TABLE_CATALOG");
                    result.Columns.Add("TABLE_SCHEMA");
                    result.Columns.Add("TABLE_NAME");
                    result.Columns.Add("TABLE_TYPE");
                    result.Columns.Add("DESCRIPTION");
                    // The switch matched a lower-cased copy, so this test ignores case as well.
                    TableInfo[] tables = collection.Equals("views", StringComparison.OrdinalIgnoreCase) ? GetViews(null, null, table) : GetTables(null, null, table);
                    foreach (TableInfo info in tables)
                    {
                        // Catalog and schema come from the connection, not from the table info. A
                        // table with no type is reported as TABLE.
                        result.Rows.Add(GetCatalogName(), GetSchemaName(), info.GetTableName(), info.GetTableType() ?? "TABLE", info.GetDescription());
                    }
                    break;
                case "columns":
                    result.Columns.Add("TABLE_CATALOG");
                    result.Columns.Add("TABLE_SCHEMA");
                    result.Columns.Add("TABLE_NAME");
                    result.Columns.Add("COLUMN_NAME");
                    result.Columns.Add("DATA_TYPE");
                    result.Columns.Add("ORDINAL_POSITION", typeof(int));
                    result.Columns.Add("IS_KEY", typeof(bool));
                    result.Columns.Add("DESCRIPTION");
                    List<string> names = new List<string>();
                    if (table != null)
                    {
                        names.Add(table);
                    }
                    else
                    {
                        // With no table restriction, columns are read for every table (not views),
                        // with one GetColumns call per table.
                        foreach (TableInfo info in GetTables(null, null, null))
                        {
                            names.Add(info.GetTableName());
                        }
                    }
                    foreach (string name in names)
                    {
                        int ordinal = 0;
                        foreach (ColumnInfo column in GetColumns(null, null, name))
                        {
                            // Ordinals start at 1 for each table.
                            result.Rows.Add(GetCatalogName(), GetSchemaName(), name, column.GetColumnName(), column.GetDataTypeName(), ++ordinal, column.GetIsKey(), column.GetDescription());
                        }
                    }
                    break;
                case "procedures":
                    result.Columns.Add("SPECIFIC_CATALOG");
                    result.Columns.Add("SPECIFIC_SCHEMA");
                    result.Columns.Add("SPECIFIC_NAME");
                    foreach (SpInfo info in GetProcedures(null, null, table))
                    {
                        result.Rows.Add(GetCatalogName(), GetSchemaName(), info.GetProcedureName());
                    }
                    break;
                case "procedureparameters":
                    result.Columns.Add("SPECIFIC_NAME");
                    result.Columns.Add("PARAMETER_NAME");
                    result.Columns.Add("IS_REQUIRED", typeof(bool));
                    foreach (SpParameterInfo info in GetProcedureParameters(null, null, table))
                    {
                        result.Rows.Add(info.GetProcedureName(), info.GetParameterName(), info.GetIsRequired());
                    }
                    break;
                default:
                    // A null collection reaches this branch too, since it is switched on as "".
                    throw new ArgumentException("The collection " + collection + " is not supported.");
            }
            return result;
        }
    }
}
