using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The bottom of the data access that JiraDataAccessFactory stacks: it runs a statement by the operation that JiraDataAccessFactory
    /// registers for it (MELMETRO.JIRAADOOPS.SELECT, INSERT, UPDATE, DELETE; EXECUTEOPERATION for
    /// EXEC, COREOPS.CREATESCHEMA for EXEC CreateSchema) in a context holding the connection's settings, the table, the "connection" and the
    /// "query", and hands back the rows it pushed as a result set.
    /// </summary>
    class OperationLayer : DataAccessLayer {
        private const string Operations = "MELMETRO.JIRAADOOPS.";

        /// <summary>The script block (by method) that calls each operation.</summary>
        private static readonly LookupMap<string, string> Methods = new LookupMap<string, string>();

        static OperationLayer() {
            Methods.Put("SELECT", "GET");
            Methods.Put("INSERT", "POST");
            Methods.Put("UPDATE", "MERGE");
            Methods.Put("DELETE", "DELETE");
        }

        public OperationLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        public override IDataStatement CreateStatement(SQLQuery query) {
            return new Statement(Connection, query);
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            SqlParser parser = statement.GetQuery().GetQuery();
            if (parameters != null) {
                parser.BindParameters(parameters);
            }
            SqlStatement sql = parser.GetStatement();
            switch (parser.GetStatementType()) {
                case StatementType.SELECT:
                    return new OperationRows(sql.GetTableName(), Run("SELECT", sql.GetTableName(), parser).Rows, -1);
                case StatementType.EXEC:
                    var arguments = new List<string> { "operationName", parser.GetExec().GetProcedureName() };
                    foreach (SqlColumn argument in sql.GetColumns()) {
                        arguments.Add(argument.GetColumnName().TrimStart('@'));
                        arguments.Add(argument.EvaluateValue().GetValueAsString(null));
                    }
                    // The core procedures (CreateSchema) have operations of their own; the rest are the part's.
                    string core = "COREOPS." + parser.GetExec().GetProcedureName().ToUpperInvariant();
                    return new OperationRows(null, Run(JiraDataAccessFactory.TypeRegistry.Get(core) != null ? core : "EXECUTEOPERATION", null, null, arguments.ToArray()).Rows, -1);
                case StatementType.INSERT:
                case StatementType.UPDATE:
                case StatementType.DELETE:
                    if (parser.GetStatementType() == StatementType.INSERT && sql.GetTableName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
                        // The rows of a temporary table stay with the connection, for an INSERT ... SELECT from it.
                        return new OperationRows(sql.GetTableName(), new List<ValueRow>(), ((JiraDataConnection)Connection).CreateSubConnection().Keep(parser.GetInsert()));
                    }
                    OperationContext change = Run(parser.GetStatementType().ToString(), sql.GetTableName(), parser);
                    return new OperationRows(sql.GetTableName(), new List<ValueRow>(), change.GetObject("RowsAffected") as int? ?? change.Rows.Count);
                default:
                    throw new NotSupportedException(parser.GetStatementType() + " statements are not supported.");
            }
        }

        public override void TestConnection() {
            Run("TESTCONNECTION", null, null);
        }

        /// <summary>
        /// Runs the operation registered under that name: its context holds the connection's
        /// settings, the table and the extra settings (name, value...), the connection and the query.
        /// </summary>
        internal OperationContext Run(string operation, string table, SqlParser query, params string[] extra) {
            var row = new ValueRow();
            var connection = Connection as JiraDataConnection;
            if (connection != null) {
                row.Cd(false);
                foreach (var pair in connection.Settings.Pairs) {
                    row.SetValue(pair.Key, pair.Value);
                }
                row.Cd(true);
            }
            foreach (var name in Connection.ListConnectionPropertyNames()) {
                if (row.GetValue(name) == null) {
                    row.SetValue(name, Connection.GetConnectionProperty(name));
                }
            }
            if (table != null) {
                row.SetValue("TableName", table);
                // A table with a script of its own: the inputs its block for the statement sets
                // before it calls the operation (XPath...).
                foreach (var input in RsdSchema.Inputs(table + ".rsd", Methods.Get(operation.ToUpperInvariant()) ?? operation)) {
                    if (row.GetValue(input.Key) == null) {
                        row.SetValue(input.Key, input.Value);
                    }
                }
            }
            for (int i = 0; i + 1 < extra.Length; i += 2) {
                row.SetValue(extra[i], extra[i + 1]);
            }
            var context = new OperationContext(row, row);
            context.SetObject("connection", Connection);
            if (query != null) {
                context.SetObject("query", query);
            }
            ((IOperationStep)Activator.CreateInstance(JiraDataAccessFactory.TypeRegistry.Get(operation.Contains(".") ? operation : Operations + operation))).RunStep(context);
            return context;
        }

        /// <summary>A statement of the data access: the query and its settings.</summary>
        private sealed class Statement : IDataStatement {
            private readonly IDataConnection connection;
            private SQLQuery query;
            private QueryParameterCollection parameters;
            private int timeout;
            private bool passThrough;
            private bool disableThreading;

            public Statement(IDataConnection connection, SQLQuery query) {
                this.connection = connection;
                this.query = query;
            }

            public IDataConnection GetConnection() { return connection; }
            public string GetUserStatementId() { return query == null ? null : query.GetQueryId(); }
            public int GetTimeout() { return timeout; }
            public void SetTimeout(int value) { timeout = value; }
            public bool GetQueryPassThrough() { return passThrough; }
            public void SetQueryPassThrough(bool value) { passThrough = value; }
            public SQLQuery GetQuery() { return query; }
            public void SetQuery(SQLQuery value) { query = value; }
            public QueryParameterCollection GetQueryParameters() { return parameters; }
            public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
            public void Close() { }
            public void SetDisableThreading(bool value) { disableThreading = value; }
            public bool GetDisableThreading() { return disableThreading; }
        }
    }
}
