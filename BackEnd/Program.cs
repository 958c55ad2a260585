using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using DALRITRO.Infrastructure;

namespace BackEnd
{
    /// <summary>
    /// The program's start: opens a data-provider part's connection and runs one statement, prints a
    /// part's GetSchema table, or sends the DALRITRO web client's request.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The data-provider parts in the build, by folder number and by name: each creates the part's
        /// own connection (or the class the part opens itself with) from a connection string.
        /// </summary>
        internal static readonly Dictionary<string, Func<string, DbConnection>> Parts =
            new Dictionary<string, Func<string, DbConnection>>(StringComparer.OrdinalIgnoreCase)
            {
                { "002", cs => new System.Data.CData.Access.AccessConnection(cs) },
                { "dcp210L", cs => new System.Data.CData.Access.AccessConnection(cs) },
                { "004", cs => new System.Data.CData.Excel.ExcelConnection(cs) },
                { "ConnectorMetadata", cs => new System.Data.CData.Excel.ExcelConnection(cs) },
                { "005", cs => new System.Data.CData.HubSpot.HubSpotConnection(cs) },
                { "dho210N", cs => new System.Data.CData.HubSpot.HubSpotConnection(cs) },
                { "007", cs => new System.Data.CData.MicrosoftProject.MicrosoftProjectConnection(cs) },
                { "cos210O", cs => new System.Data.CData.MicrosoftProject.MicrosoftProjectConnection(cs) },
                { "008", cs => new System.Data.CData.MySQL.MySQLConnection(cs) },
                { "ProviderMetadata", cs => new System.Data.CData.MySQL.MySQLConnection(cs) },
                { "009", cs => new System.Data.CData.OData.ODataConnection(cs) },
                { "rds210v", cs => new System.Data.CData.OData.ODataConnection(cs) },
                { "010", cs => new System.Data.CData.REST.RESTConnection(cs) },
                { "SharePointConnector", cs => new System.Data.CData.REST.RESTConnection(cs) },
                { "012", cs => new System.Data.CData.SharePoint.SharePointConnection(cs) },
                { "SharePointDataProvider", cs => new System.Data.CData.SharePoint.SharePointConnection(cs) },
                { "011", cs => new System.Data.CData.Salesforce.SalesforceConnection(cs) },
                { "SalesforceConnector", cs => new System.Data.CData.Salesforce.SalesforceConnection(cs) },
            };

        /// <summary>
        /// The parts without an ADO.NET connection class, keyed like Parts: each opens the part through the
        /// class its code opens itself with, runs the statement (or "schema" [collection]) and prints as Run does.
        /// </summary>
        internal static readonly Dictionary<string, Func<string, string[], System.IO.TextWriter, int>> Runners =
            new Dictionary<string, Func<string, string[], System.IO.TextWriter, int>>(StringComparer.OrdinalIgnoreCase)
            {
                { "003", DevOpsConnector.DevOpsStart.Run },
                { "DevOpsConnector", DevOpsConnector.DevOpsStart.Run },
                { "006", JiraStart.Run },
                { "bj210Q", JiraStart.Run },
                { "013", ClusterFailoverStart.Run },
                { "ClusterFailover", ClusterFailoverStart.Run },
            };

        /// <summary>
        /// Any exception prints only its message to stderr and exits 1; bad usage exits 2.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                return Run(args, Console.Out);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        internal static int Run(string[] args, System.IO.TextWriter output)
        {
            // A get needs exactly 3 args and a post exactly 4. Other counts fall through, and
            // "get" is not a part key, so they end at the usage text.
            if ((args.Length == 3 && args[0].Equals("get", StringComparison.OrdinalIgnoreCase)) ||
                (args.Length == 4 && args[0].Equals("post", StringComparison.OrdinalIgnoreCase)))
            {
                // The global base address is set before Send; Send also passes args[1] to its
                // client.
                AppGlobal.Current.BaseUri = args[1];
                return Send(args, output);
            }
            // PartKey runs first so "002_dcp210L" is looked up as "002".
            if (args.Length >= 3 && Parts.TryGetValue(PartKey(args[0]), out var create))
            {
                using (var connection = create(args[1]))
                {
                    // The connection must be open before GetSchema or the command.
                    connection.Open();
                    if (args[2].Equals("schema", StringComparison.OrdinalIgnoreCase))
                    {
                        // With no collection named, GetSchema() returns the provider's default
                        // collection table.
                        Print(args.Length > 3 ? connection.GetSchema(args[3]) : connection.GetSchema(), output);
                        return 0;
                    }
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = args[2];
                        using (var reader = command.ExecuteReader())
                        {
                            Print(reader, output);
                        }
                    }
                }
                return 0;
            }
            if (args.Length >= 3 && Runners.TryGetValue(PartKey(args[0]), out var run))
            {
                return run(args[1], args.Skip(2).ToArray(), output);
            }
            Console.Error.WriteLine("usage: BackEnd <part> \"<connection string>\" \"<SQL>\"");
            Console.Error.WriteLine("       BackEnd <part> \"<connection string>\" schema [collection]");
            Console.Error.WriteLine("       BackEnd get <base address> <resource>");
            Console.Error.WriteLine("       BackEnd post <base address> <resource> <json>");
            Console.Error.WriteLine("parts: " + string.Join(", ", Parts.Keys.Concat(Runners.Keys)));
            return 2;
        }

        /// <summary>
        /// Sends the DALRITRO web client's GET or POST of a JSON resource and prints the reply; an error
        /// reply prints its message (and body) and fails.
        /// </summary>
        private static int Send(string[] args, System.IO.TextWriter output)
        {
            var client = new TinyLight(args[1]);
            var reply = args.Length == 3 ? client.GetJsonResource(args[2]) : client.PostJSONResource(args[2], args[3]);
            TinyLightResultReceivedEventArgs result = null;
            using (var done = new ManualResetEventSlim())
            {
                reply.Subscribe(r => { result = r; done.Set(); });
                // Subscribe comes before Wait, so a reply delivered during Subscribe has already
                // set the event and Wait returns at once. After 100 s with no reply, the timeout
                // reaches Main and exits 1.
                if (!done.Wait(TimeSpan.FromSeconds(100)))
                {
                    throw new TimeoutException("No reply for " + args[1] + args[2]);
                }
            }
            // On an error, stdout gets nothing; the message and any body go to stderr.
            if (result.Error != null)
            {
                Console.Error.WriteLine(result.Error.Message);
                if (!string.IsNullOrEmpty(result.Result))
                {
                    Console.Error.WriteLine(result.Result);
                }
                return 1;
            }
            output.WriteLine(result.Result);
            return 0;
        }

        /// <summary>A part is named by its folder number, its name, or both ("002_dcp210L").</summary>
        private static string PartKey(string part)
        {
            // Only an underscore after the first character counts; a leading "_" leaves the whole
            // text as the key.
            var underscore = part.IndexOf('_');
            var number = underscore > 0 ? part.Substring(0, underscore) : null;
            // "002_dcp210L" gives "002"; "999_x" stays "999_x", because 999 is not a known number.
            return number != null && (Parts.ContainsKey(number) || Runners.ContainsKey(number)) ? number : part;
        }

        internal static void Print(IDataReader reader, System.IO.TextWriter output)
        {
            // do/while prints the first result without calling NextResult. The continue jumps to
            // the NextResult test, so a row-less result cannot loop forever.
            do
            {
                if (reader.FieldCount == 0)
                {
                    PrintAffected(reader.RecordsAffected, output);
                    continue;
                }
                output.WriteLine(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(reader.GetName)));
                while (reader.Read())
                {
                    // Convert.ToString turns DBNull into "", so nulls print as empty fields.
                    // Values and names are joined by tabs as they are.
                    output.WriteLine(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
                }
            }
            while (reader.NextResult());
        }

        internal static void PrintAffected(int count, System.IO.TextWriter output)
        {
            output.WriteLine(count + " row(s) affected");
        }

        internal static void Print(DataTable table, System.IO.TextWriter output)
        {
            // A DataTable reader gives exactly one result.
            using (var reader = table.CreateDataReader())
            {
                Print(reader, output);
            }
        }
    }
}
