using System;
using System.Data;
using System.Data.CData.HubSpot;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Stubs.HubSpot;
using Xunit;

namespace BackEnd.Tests.dho210N
{
    /// <summary>
    /// A stand-in HubSpot server (reached through the part's ProxyServer/ProxyPort settings, its
    /// self-signed certificate accepted through SSLServerCert) and the connection strings that point at it.
    /// </summary>
    public sealed class HubSpotFixture : IDisposable
    {
        public readonly HubSpotStandIn Server;
        public readonly string CertificateFile;

        public HubSpotFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), "hubspot-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Run(folder, "req -x509 -newkey rsa:2048 -keyout key.pem -out cert.pem -days 1 -nodes -subj /CN=api.hubapi.com");
            Run(folder, "pkcs12 -export -out server.pfx -inkey key.pem -in cert.pem -passout pass:pw -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            CertificateFile = Path.Combine(folder, "cert.pem");
            Server = new HubSpotStandIn(new X509Certificate2(Path.Combine(folder, "server.pfx"), "pw"));
        }

        /// <summary>The stand-in's proxy address and certificate, with the given authentication settings.</summary>
        public string ConnectionString(string auth)
        {
            return auth + ";ProxyServer=127.0.0.1;ProxyPort=" + Server.Port + ";SSLServerCert=" + CertificateFile;
        }

        public string ApiKeyConnectionString()
        {
            return ConnectionString("APIKey=" + Server.ApiKey);
        }

        /// <summary>
        /// A connection opened from right behind the licence check: its data connection is opened
        /// as CDataConnection.Open does once the runtime key passes.
        /// </summary>
        public HubSpotConnection OpenBehindLicence(string connectionString)
        {
            var connection = new HubSpotConnection(connectionString);
            connection.DataConnection.Open();
            Assert.Equal(ConnectionState.Open, connection.State);
            return connection;
        }

        public DataTable Query(HubSpotConnection connection, string sql, params object[] nameValues)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                {
                    command.Parameters.Add((string)nameValues[i], nameValues[i + 1]);
                }
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }

        public int NonQuery(HubSpotConnection connection, string sql, params object[] nameValues)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i + 1 < nameValues.Length; i += 2)
                {
                    command.Parameters.Add((string)nameValues[i], nameValues[i + 1]);
                }
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        private static void Run(string folder, string arguments)
        {
            var start = new System.Diagnostics.ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
