using System;
using System.Linq;
using Cluster.Failover;
using EvdeFen.Sql;

namespace BackEnd
{
    /// <summary>
    /// Part 013 (the accounting API, with retry and server switching) has no ADO.NET connection: it
    /// opens itself with its data connection ClusterConnection2 over the "ado" catalog's
    /// DataConnection, set from the connection string as the part reads connection-string text
    /// (ConnectionStringParser), and the chain XeroDataAccessFactory builds, under the
    /// FailoverDataAccess that switches a failed server of a Server/Port list for the next; with
    /// AlternateServers, the chain runs under ClusterDataAccess, whose ServerClusterConnection
    /// switches a failed server for the next its SwitchStrategy picks. A
    /// statement runs through the chain; an EXEC through ExecProcedureStatement; the schema
    /// collections are the part's system tables.
    /// </summary>
    internal static class ClusterFailoverStart
    {
        internal static int Run(string connectionString, string[] request, System.IO.TextWriter output)
        {
            var connection = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
            var settings = new ConnectionStringParser(connectionString);
            ConnectionStringPair pair;
            while ((pair = settings.RemoveNext()) != null)
            {
                connection.SetConnectionProperty(pair.Key, pair.Value);
            }
            var chain = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.EnhancedQuery);
            if (!StringHelper2.IsNullOrEmpty(connection.GetConnectionProperty("AlternateServers")))
            {
                chain = new ClusterDataAccess(connection, chain, new ServerClusterConnection(connection));
            }
            var access = new FailoverDataAccess(chain, connection);
            try
            {
                access.Connect();
                if (request[0].Equals("schema", StringComparison.OrdinalIgnoreCase))
                {
                    return Schema(access, request.Length > 1 ? request[1] : "Tables", request.Length > 2 ? request[2] : null, output);
                }
                var parser = SqlParser.Parse(request[0]);
                var type = parser.GetStatementType();
                if (type == StatementType.EXEC || type == StatementType.CALL)
                {
                    var procedure = new ExecProcedureStatement();
                    procedure.Initialize(new DataAccessAdapter(connection, access).GetConnection(), access, parser, new QueryParameterCollection());
                    Print(procedure.Execute(), output);
                    return 0;
                }
                Print(access.ExecuteQuery(access.CreateStatement(new SQLQuery(parser)), null, -1), output);
                return 0;
            }
            catch (DataAccessException ex)
            {
                // The part's own message: the cause it wraps (a refused HTTP call...) says less.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            finally
            {
                access.Disconnect();
            }
        }

        /// <summary>
        /// Tables lists the tables of the definitions; the other collections read the system table of
        /// their name, for one table (one procedure's parameters) when it is named.
        /// </summary>
        private static int Schema(IDataAccess access, string collection, string table, System.IO.TextWriter output)
        {
            if (collection.Equals("Tables", StringComparison.OrdinalIgnoreCase))
            {
                output.WriteLine("TableCatalog\tTableSchema\tTableName\tTableType\tDescription");
                foreach (var info in access.GetTables(null, null, table, null))
                {
                    output.WriteLine(string.Join("\t", info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableType(), info.GetDescription()));
                }
                return 0;
            }
            var systemTables = new[] { "Columns", "sys_tablecolumns", "PrimaryKeys", "sys_primarykeys", "ForeignKeys", "sys_foreignkeys", "Indexes", "sys_indexes", "KeyColumns", "sys_keycolumns", "ProcedureParameters", "sys_procedureparameters" };
            var at = Array.FindIndex(systemTables, n => n.Equals(collection, StringComparison.OrdinalIgnoreCase));
            if (at < 0)
            {
                throw new ArgumentException("Unknown schema collection: " + collection + " (Tables, Columns, PrimaryKeys, ForeignKeys, Indexes, KeyColumns, ProcedureParameters).");
            }
            var sql = "SELECT * FROM " + systemTables[at | 1];
            var parameters = new QueryParameterCollection();
            if (table != null)
            {
                sql += (at / 2 == 5 ? " WHERE ProcedureName = @name" : " WHERE TableName = @name");
                parameters.Add(new QueryParameter("@name", table));
            }
            Print(access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql))), parameters, -1), output);
            return 0;
        }

        /// <summary>A result without columns is a write: its count of rows; else its column names (aliases) and rows.</summary>
        private static void Print(IResultSet result, System.IO.TextWriter output)
        {
            if (result.GetColumnCount() == 0)
            {
                Program.PrintAffected(result.GetRowsAffected(), output);
                return;
            }
            output.WriteLine(string.Join("\t", result.GetMetadata().Select(c => c.GetColumnAlias())));
            while (result.Next())
            {
                output.WriteLine(string.Join("\t", Enumerable.Range(0, result.GetColumnCount()).Select(i => Convert.ToString(result.GetValue(i)))));
            }
        }
    }
}
