using System;
using System.Collections.Generic;
using System.Linq;
using bj210Q;
using EvdeFen.JIRA;
using EvdeFen.Sql;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace BackEnd
{
    /// <summary>
    /// Part 006 (JIRA) has no ADO.NET connection: it opens itself with its data connection (Sq),
    /// BaseDataConnection's two steps, and its data provider over xAB's data-access chain; each
    /// statement runs the operation that xAB registers for it by name, in a context holding the
    /// connection and the parsed statement.
    /// </summary>
    internal static class JiraStart
    {
        private const string Operations = "MELMETRO.JIRAADOOPS.";

        internal static int Run(string connectionString, string[] request, System.IO.TextWriter output)
        {
            var connection = new Sq(connectionString);
            var settings = new NameValueCollection();
            foreach (var name in connection.ListConnectionPropertyNames())
            {
                settings.Set(name, connection.GetConnectionProperty(name));
            }
            var opener = new BaseDataConnection(new ActionProperties(connection, settings), connection, settings);
            opener.PreEngineInitialize();
            opener.PostEngineInitialize();

            if (request[0].Equals("schema", StringComparison.OrdinalIgnoreCase))
            {
                return Schema(connection, settings, request.Length > 1 ? request[1] : "Tables", request.Length > 2 ? request[2] : null, output);
            }
            var parser = SqlParser.Parse(request[0]);
            new bj210Q.JiraDataProvider(connection, xAB.b(connection, DataAccessOptions.EnhancedQuery)).BZ(new SQLQuery(parser));
            var statement = parser.GetStatement();
            switch (parser.GetStatementType())
            {
                case StatementType.SELECT:
                    var select = Execute("SELECT", Context(connection, settings, statement.GetTableName(), parser));
                    var named = statement.GetColumns().Where(c => !(c is SqlWildcardColumn)).ToList();
                    var columns = named.Select(c => c.GetColumnName()).ToList();
                    if (columns.Count == 0)
                    {
                        // ExpandAsteriskColumn (xAB's options): * stands for the table's columns.
                        columns = Execute("LISTCOLUMNS", Context(connection, settings, statement.GetTableName(), null)).Rows.Select(r => r.Cx("ColumnName")).ToList();
                    }
                    var result = Table(select.Rows, columns.Count > 0 ? columns : null);
                    for (int i = 0; i < named.Count; i++)
                    {
                        result.Columns[i].ColumnName = named[i].HasAlias() ? named[i].GetAlias() : columns[i];
                    }
                    Program.Print(result, output);
                    return 0;
                case StatementType.EXEC:
                    var arguments = new List<string> { "operationName", parser.GetExec().GetProcedureName() };
                    foreach (SqlColumn argument in statement.GetColumns())
                    {
                        arguments.Add(argument.GetColumnName().TrimStart('@'));
                        arguments.Add(argument.EvaluateValue().GetValueAsString(null));
                    }
                    Program.Print(Table(Execute("EXECUTEOPERATION", Context(connection, settings, null, null, arguments.ToArray())).Rows, null), output);
                    return 0;
                case StatementType.INSERT:
                case StatementType.UPDATE:
                case StatementType.DELETE:
                    var change = Execute(parser.GetStatementType().ToString(), Context(connection, settings, statement.GetTableName(), parser));
                    Program.PrintAffected(change.CC("RowsAffected") as int? ?? change.Rows.Count, output);
                    return 0;
                default:
                    throw new NotSupportedException(parser.GetStatementType() + " statements are not supported.");
            }
        }

        /// <summary>Tables and Views list the part's tables and views; Columns lists one table's columns, or every table's.</summary>
        private static int Schema(Sq connection, NameValueCollection settings, string collection, string table, System.IO.TextWriter output)
        {
            switch (collection.ToLowerInvariant())
            {
                case "tables":
                    Program.Print(Table(Execute("LISTTABLES", Context(connection, settings, null, null)).Rows, null), output);
                    return 0;
                case "views":
                    Program.Print(Table(Execute("LISTVIEWS", Context(connection, settings, null, null)).Rows, null), output);
                    return 0;
                case "columns":
                    var tables = table != null ? new[] { table } : Execute("LISTTABLES", Context(connection, settings, null, null)).Rows.Select(r => r.Cx("TableName")).ToArray();
                    var rows = new List<koi>();
                    foreach (var name in tables)
                    {
                        foreach (var row in Execute("LISTCOLUMNS", Context(connection, settings, name, null)).Rows)
                        {
                            row.wB("TableName", name);
                            rows.Add(row);
                        }
                    }
                    Program.Print(Table(rows, null), output);
                    return 0;
                default:
                    throw new ArgumentException("Unknown schema collection: " + collection + " (Tables, Views, Columns).");
            }
        }

        /// <summary>An operation's context: the connection's settings, the table, the extra settings, the connection and the statement.</summary>
        private static kMG Context(Sq connection, NameValueCollection settings, string table, SqlParser query, params string[] extra)
        {
            var row = new koi();
            row.Cd(false);
            foreach (var pair in settings.Pairs)
            {
                row.wB(pair.Key, pair.Value);
            }
            row.Cd(true);
            foreach (var name in connection.ListConnectionPropertyNames().Where(n => row.Cx(n) == null))
            {
                row.wB(name, connection.GetConnectionProperty(name));
            }
            if (table != null)
            {
                row.wB("TableName", table);
            }
            for (int i = 0; i + 1 < extra.Length; i += 2)
            {
                row.wB(extra[i], extra[i + 1]);
            }
            var context = new kMG(row, row);
            context.QR("connection", connection);
            if (query != null)
            {
                context.QR("query", query);
            }
            return context;
        }

        private static kMG Execute(string operation, kMG context)
        {
            ((JE)Activator.CreateInstance(xAB.h.b(Operations + operation))).uZ(context);
            return context;
        }

        /// <summary>The rows as a table: the given columns, or every name the rows carry, in order.</summary>
        private static DataTable Table(List<koi> rows, List<string> columns)
        {
            var table = new DataTable();
            foreach (var name in columns ?? rows.SelectMany(r => r.CS()).Distinct(StringComparer.OrdinalIgnoreCase).ToList())
            {
                table.Columns.Add(name);
            }
            foreach (var row in rows)
            {
                table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => (object)row.Cx(c.ColumnName)).ToArray());
            }
            return table;
        }
    }
}
