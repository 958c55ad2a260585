using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// The innermost data access: it answers each call by running the part's script for it on the
    /// core connection. A table is read by its own NAME.rsd in Location or else by SYS_DATA.RSD; a
    /// procedure by NAME.rsb. INSERT, UPDATE and DELETE run the table script with the POST, MERGE
    /// and DELETE methods.
    /// </summary>
    internal class ConnectionDataAccess : ProxyIDataAccess
    {
        private int isolationLevel;
        private bool autoCommit = true;

        public ConnectionDataAccess(IDataConnection connection, IDataAccess next)
            : base(connection, next)
        {
        }

        private CoreConnection Core
        {
            get { return (CoreConnection)_connection; }
        }

        private RSBItem[] Run(string name, string method, RSBItem input, SqlParser query)
        {
            // A script that cannot be found throws code "404" before anything runs.
            string text = Core.FindScript(name);
            if (text == null)
            {
                throw new RSBException("404", "The script " + name + " was not found.");
            }
            return Core.RunScript(name, text, method, input, query);
        }

        public override void TestConnection()
        {
            Run("SYS_CONNECT.RSD", "GET", null, null);
        }

        public override void Connect()
        {
            // Connecting is only the SYS_CONNECT.RSD test. Without that script, Connect throws
            // 404.
            TestConnection();
        }

        public override void Disconnect()
        {
            // Without SYS_DISCONNECT.RSD, Disconnect throws 404, and so does Close.
            Run("SYS_DISCONNECT.RSD", "GET", null, null);
        }

        public override void Reset()
        {
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            List<TableInfo> tables = new List<TableInfo>();
            foreach (RSBItem row in Run("SYS_TABLES.RSD", "GET", null, null))
            {
                string name = row.GetAttr("TableName");
                // Rows without a TableName are skipped. The table filter ignores case, and a null
                // filter keeps all rows.
                if (string.IsNullOrEmpty(name) || (table != null && !name.Equals(table, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                // ?? replaces only null, so a TableType given as "" stays empty.
                tables.Add(new TableInfo(catalog, schema, name, row.GetAttr("TableType") ?? "TABLE", null, row.GetAttr("Description"), false, Extras(row)));
            }
            return tables.ToArray();
        }

        /// <summary>
        /// The "other:" attributes of a schema row as extra info (name, value pairs), under the
        /// full name and under the name without the prefix.
        /// </summary>
        private static List<string> Extras(RSBItem row)
        {
            List<string> extras = new List<string>();
            foreach (string attr in row.ListAttrs())
            {
                if (attr.StartsWith("other:", StringComparison.OrdinalIgnoreCase))
                {
                    string value = row.GetAttr(attr);
                    // other:url = "x" gives ["other:url", "x", "url", "x"].
                    extras.Add(attr);
                    extras.Add(value);
                    extras.Add(attr.Substring("other:".Length));
                    extras.Add(value);
                }
            }
            return extras;
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            RSBItem input = new RSBItem();
            input.SetAttr("TableName", table);
            List<ColumnInfo> columns = new List<ColumnInfo>();
            foreach (RSBItem row in Run("SYS_TABLECOLUMNS.RSD", "GET", input, null))
            {
                string name = row.GetAttr("ColumnName");
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                // Ordinals come from the rows kept, so they stay 1, 2, 3... even when unnamed rows
                // are skipped. Every column is reported with size 2000, and DataTypeName wins over
                // SystemDataType.
                columns.Add(new ColumnInfo(columns.Count + 1, catalog, schema, table, name, DbTypeOf(row.GetAttr("DataTypeName") ?? row.GetAttr("SystemDataType")), 0, 2000, 0, 0,
                    false, false, false, true, Flag(row.GetAttr("IsReadOnly")), Flag(row.GetAttr("IsKey")), false, row.GetAttr("Description"), null, Extras(row)));
            }
            return columns.ToArray();
        }

        public override SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            List<SpInfo> procedures = new List<SpInfo>();
            foreach (string name in ScriptRegistry.GetDefault().ScriptNames())
            {
                // Procedures are the registry's .RSB scripts except SYS_ ones: "GetItems.rsb" is
                // listed as "GetItems".
                if (name.EndsWith(".RSB", StringComparison.OrdinalIgnoreCase) && !name.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase))
                {
                    string shortName = name.Substring(0, name.Length - 4);
                    if (procedure == null || shortName.Equals(procedure, StringComparison.OrdinalIgnoreCase))
                    {
                        procedures.Add(new SpInfo(catalog, schema, shortName, "PROCEDURE", null, null));
                    }
                }
            }
            return procedures.ToArray();
        }

        public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            List<SpParameterInfo> parameters = new List<SpParameterInfo>();
            // A null procedure or one without a script yields no parameters rather than an error.
            string text = procedure == null ? null : Core.FindScript(procedure + ".RSB");
            if (text == null)
            {
                return parameters.ToArray();
            }
            foreach (EvdeFen.Script.ScriptInfoField input in EvdeFen.Script.ScriptDocument.Parse(procedure, text).Info.Inputs)
            {
                // Every parameter is reported as String with size 2000. Only "required" and "desc"
                // come from the script's input.
                parameters.Add(new SpParameterInfo(parameters.Count + 1, input.Name, catalog, schema, procedure, input.Name, 1, (int)System.Data.DbType.String, 2000, 0, 0, true,
                    Flag(input.Get("required")), "String", input.Get("desc"), null));
            }
            return parameters.ToArray();
        }

        public override IDataStatement CreateStatement(SQLQuery query)
        {
            return new EvdeFen.Cache.DataStatement2(_connection, query);
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            SqlParser parser = statement.GetQuery().GetQuery();
            SqlStatement sql = parser.GetStatement();
            RSBItem input = new RSBItem();
            switch (parser.GetStatementType())
            {
                case StatementType.SELECT:
                {
                    string table = sql.GetTableName();
                    input.SetAttr("TableName", table);
                    List<RSBItem> rows = new List<RSBItem>(RunTable(table, "GET", input, parser));
                    // A full page marks its last row with rows@next (the offset, page or token of
                    // the next page); the script runs again with it until a page comes without.
                    string next = rows.Count == 0 ? null : rows[rows.Count - 1].GetAttr("rows@next");
                    // The same input item is reused, so each later run sees the rows@next of the
                    // page before it.
                    while (!string.IsNullOrEmpty(next))
                    {
                        input.SetAttr("rows@next", next);
                        RSBItem[] page = RunTable(table, "GET", input, parser);
                        rows.AddRange(page);
                        next = page.Length == 0 ? null : page[page.Length - 1].GetAttr("rows@next");
                    }
                    // When the core has LastColumns they are used as given. Otherwise the columns
                    // are taken from the rows read.
                    return new ItemResultSet(rows.ToArray(), Core.LastColumns == null ? Typed(table, rows) : Core.LastColumns.ToArray(), -1);
                }
                case StatementType.INSERT:
                case StatementType.UPDATE:
                case StatementType.DELETE:
                {
                    string table = sql.GetTableName();
                    input.SetAttr("TableName", table);
                    // INSERT maps to POST, UPDATE to MERGE, and DELETE to DELETE, all against the
                    // same table script.
                    string method = parser.GetStatementType() == StatementType.INSERT ? "POST" : parser.GetStatementType() == StatementType.UPDATE ? "MERGE" : "DELETE";
                    foreach (SqlColumn column in sql.GetColumns())
                    {
                        // Only columns with a value expression become inputs, each passed as its
                        // string value.
                        if (column.GetValueExpr() != null)
                        {
                            input.SetAttr(column.GetColumnName(), column.EvaluateValue().GetValueAsString());
                        }
                    }
                    // UPDATE and DELETE give the script the key the WHERE sets (id = 1 as _input.id).
                    SharePointBatchUtil.ApplyQueryCriteria(parser, input);
                    return Counted(RunTable(table, method, input, parser));
                }
                case StatementType.EXEC:
                {
                    string procedure = sql.GetTableName();
                    foreach (SqlColumn column in sql.GetColumns())
                    {
                        if (column.GetValueExpr() != null)
                        {
                            input.SetAttr(column.GetColumnName(), column.EvaluateValue().GetValueAsString());
                        }
                    }
                    // Procedures have no SYS_DATA fallback. A missing NAME.RSB throws 404.
                    return Counted(Run(procedure + ".RSB", "GET", input, parser));
                }
                default:
                    // Any other statement type throws code "500" with the original SQL.
                    throw new RSBException("500", "The statement is not supported: " + parser.GetOriginal());
            }
        }

        /// <summary>
        /// The rows a script pushed; a row holding only @affectedrows is the count the operation
        /// reports, not a result row.
        /// </summary>
        private static ItemResultSet Counted(RSBItem[] pushed)
        {
            List<RSBItem> rows = new List<RSBItem>(pushed);
            // The first row whose only attribute is @affectedrows is the count. [{id:1},
            // {@affectedrows:1}] gives one row and a count of 1. With no such row, or one that
            // does not parse, the count is -1.
            RSBItem count = rows.Find(r => r.GetAttrCount("@affectedrows") > 0 && r.ListAttrs().Length == 1);
            rows.Remove(count);
            return new ItemResultSet(rows, null, count == null ? -1 : StringUtil.ParseInt(count.GetAttr("@affectedrows"), -1));
        }

        /// <summary>
        /// The columns of the rows read, typed as the table's columns are (by its schema script,
        /// the schema.ini, or the types sampled from the document); the others are strings.
        /// </summary>
        private ColumnInfo[] Typed(string table, List<RSBItem> rows)
        {
            ColumnInfo[] columns = ItemResultSet.ColumnsOf(rows, table);
            // With no columns, the schema script is not run at all.
            if (columns.Length == 0)
            {
                return columns;
            }
            // Runs SYS_TABLECOLUMNS.RSD again on every such SELECT. Without that script, a SELECT
            // that returned rows throws 404.
            ColumnInfo[] known = GetColumns(null, null, table);
            for (int i = 0; i < columns.Length; i++)
            {
                string name = columns[i].GetColumnName();
                // Names match in any case. An unmatched column keeps the type ColumnsOf gave it.
                ColumnInfo column = Array.Find(known, c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase));
                if (column != null)
                {
                    columns[i] = new ColumnInfo(table, null, name, null, column.GetDataType(), column.GetColumnSize());
                }
            }
            return columns;
        }

        private RSBItem[] RunTable(string table, string method, RSBItem input, SqlParser parser)
        {
            string name = table + ".rsd";
            string text = Core.FindScript(name);
            if (text == null)
            {
                // A table without its own NAME.rsd falls back to the shared SYS_DATA.RSD, which
                // receives the table through the TableName input.
                name = "SYS_DATA.RSD";
                text = Core.FindScript(name);
            }
            return Core.RunScript(name, text, method, input, parser);
        }

        public override int GetIsolationLevel() { return isolationLevel; }
        public override void SetIsolationLevel(int level) { isolationLevel = level; }
        public override bool GetAutoCommit() { return autoCommit; }
        public override void SetAutoCommit(bool commitOption) { autoCommit = commitOption; }
        public override void BeginTransaction() { }
        public override void CommitTransaction() { }
        public override void RollbackTransaction() { }
        public override void CancelQuery(IDataStatement statement) { }

        public override CatalogInfo[] GetCatalogs()
        {
            return _connection.GetCatalogs();
        }

        public override SchemaInfo[] GetSchemas(string catalog)
        {
            return _connection.GetSchemas(catalog);
        }

        public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return new PrimaryKeyInfo[0]; }
        public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return new ForeignKeyInfo[0]; }
        public override IndexInfo[] GetIndexes(string catalog, string schema, string table) { return new IndexInfo[0]; }
        public override PreparedResult PrepareQuery(IDataStatement statement) { return null; }

        private static bool Flag(string value)
        {
            // Only "1" or "true" in any case is true. Null and anything else are false.
            return value != null && (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        private static int DbTypeOf(string type)
        {
            return DataTypeMapper.X(type);
        }
    }
}
