using System;
using System.Linq;
using bj210Q;
using EvdeFen.JIRA;
using EvdeFen.Sql;
using DataTable = System.Data.DataTable;

namespace BackEnd
{
    /// <summary>
    /// Part 006 (JIRA) has no ADO.NET connection: it opens itself with its data connection (JiraDataConnection) and
    /// BaseDataConnection's two steps over the connection's settings, and runs each statement through
    /// JiraDataAccessFactory's data-access chain (CreateStatement, ExecuteQuery), reading the result set it hands back.
    /// </summary>
    internal static class JiraStart
    {
        /// <summary>
        /// From Program.Run, request is args.Skip(2), so it always has at least one item: the
        /// statement, or "schema" and its options.
        /// </summary>
        internal static int Run(string connectionString, string[] request, System.IO.TextWriter output)
        {
            var connection = new JiraDataConnection(connectionString);
            // The opener is built over the same connection and settings object that the data
            // access below uses.
            var opener = new BaseDataConnection(new ActionProperties(connection, connection.Settings), connection, connection.Settings);
            // PreEngineInitialize runs before PostEngineInitialize, and the data access is created
            // only after both have run.
            opener.PreEngineInitialize();
            opener.PostEngineInitialize();
            var access = JiraDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.EnhancedQuery);

            if (request[0].Equals("schema", StringComparison.OrdinalIgnoreCase))
            {
                // Collection defaults to Tables; a missing name stays null, which for Columns
                // means every table.
                return Schema(access, request.Length > 1 ? request[1] : "Tables", request.Length > 2 ? request[2] : null, output);
            }
            var query = new SQLQuery(SqlParser.Parse(request[0]));
            // BZ is given the parsed query before CreateStatement turns it into a statement; keep
            // that order.
            new bj210Q.JiraDataProvider(connection, access).BZ(query);
            var result = access.ExecuteQuery(access.CreateStatement(query), null, 0);
            var type = query.GetQuery().GetStatementType();
            // Only these three types print a count; every other statement type is read as rows,
            // even if it returns none.
            if (type == StatementType.INSERT || type == StatementType.UPDATE || type == StatementType.DELETE)
            {
                Program.PrintAffected(result.GetRowsAffected(), output);
                return 0;
            }
            var table = new DataTable();
            foreach (var column in result.GetMetadata())
            {
                // Only a null alias falls back to the name. An empty alias gives DataTable's
                // default name ("Column1", ...), and two equal names throw DuplicateNameException.
                table.Columns.Add(column.GetColumnAlias() ?? column.GetColumnName());
            }
            while (result.Next())
            {
                // Values are read by ordinal in metadata order, so they line up with the columns
                // added above.
                table.Rows.Add(Enumerable.Range(0, table.Columns.Count).Select(i => result.GetValue(i)).ToArray());
            }
            result.Close();
            Program.Print(table, output);
            return 0;
        }

        /// <summary>Tables and Views list the part's tables and views; Columns lists one table's columns, or every table's.</summary>
        private static int Schema(IDataAccess access, string collection, string name, System.IO.TextWriter output)
        {
            var table = new DataTable();
            switch (collection.ToLowerInvariant())
            {
                case "tables":
                case "views":
                    table.Columns.Add("TableName");
                    table.Columns.Add("Description");
                    // The filter holds one type, TABLE or VIEW, chosen from the lower-cased
                    // collection.
                    foreach (var info in access.GetTables(null, null, null, new[] { collection.ToLowerInvariant() == "tables" ? "TABLE" : "VIEW" }))
                    {
                        table.Rows.Add(info.GetTableName(), info.GetDescription());
                    }
                    break;
                case "columns":
                    table.Columns.Add("TableName");
                    table.Columns.Add("ColumnName");
                    table.Columns.Add("DataType");
                    table.Columns.Add("Description");
                    foreach (var info in access.GetColumns(null, null, name))
                    {
                        table.Rows.Add(info.GetTableName(), info.GetColumnName(), info.GetDataTypeName(), info.GetDescription());
                    }
                    break;
                default:
                    // The match is case-insensitive, so "COLUMNS" is accepted too.
                    throw new ArgumentException("Unknown schema collection: " + collection + " (Tables, Views, Columns).");
            }
            Program.Print(table, output);
            return 0;
        }
    }
}
