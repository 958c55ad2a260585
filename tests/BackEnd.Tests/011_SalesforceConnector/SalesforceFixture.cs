using System;
using System.Data;
using System.Data.CData.Salesforce;
using Stubs.Salesforce;
using SalesforceConnector;

namespace BackEnd.Tests.Salesforce
{
    /// <summary>
    /// A stand-in Salesforce service with a few accounts, and connections to it that start right
    /// behind the licence check: the connection builds its native connection (Initialize) and the
    /// native connection connects, as Open does once the check has passed.
    /// </summary>
    internal sealed class SalesforceFixture : IDisposable
    {
        public readonly SalesforceStandIn Service = new SalesforceStandIn();

        public SalesforceFixture()
        {
            Service.Seed("Account", "Name", "Acme", "Industry", "Energy", "NumberOfEmployees", "120");
            Service.Seed("Account", "Name", "Globex", "Industry", "Retail", "NumberOfEmployees", "45");
            Service.Seed("Account", "Name", "Initech", "Industry", "Energy", "NumberOfEmployees", "300");
            Service.Seed("Account", "Name", "Umbrella", "Industry", "Health", "NumberOfEmployees", "80");
        }

        public string ConnectionString(string extra = "")
        {
            return "User=" + Service.User + ";Password=" + Service.Password + ";Security Token=" + Service.SecurityToken + ";LoginURL=" + Service.LoginUrl + ";SSLServerCert=*;" + extra;
        }

        public SalesforceConnection Connect(string extra = "")
        {
            SalesforceConnection connection = new SalesforceConnection(ConnectionString(extra));
            connection.Initialize();
            ((NativeConnection)connection.DataConnection).Connect();
            return connection;
        }

        public static DataTable Query(SalesforceConnection connection, string sql, params string[] namesAndValues)
        {
            DataTable table = new DataTable();
            using (SalesforceCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                Bind(command, namesAndValues);
                using (IDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
            }
            return table;
        }

        public static DataTable Procedure(SalesforceConnection connection, string name, params string[] namesAndValues)
        {
            DataTable table = new DataTable();
            using (SalesforceCommand command = connection.CreateCommand())
            {
                command.CommandText = name;
                command.CommandType = CommandType.StoredProcedure;
                Bind(command, namesAndValues);
                using (IDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
            }
            return table;
        }

        public static int Execute(SalesforceConnection connection, string sql, params string[] namesAndValues)
        {
            using (SalesforceCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                Bind(command, namesAndValues);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The command's parameters, given as name, value, name, value...</summary>
        private static void Bind(SalesforceCommand command, string[] namesAndValues)
        {
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                command.Parameters.Add(new SalesforceParameter(namesAndValues[i], namesAndValues[i + 1]));
            }
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }
}
