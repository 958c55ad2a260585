using System;
using System.Diagnostics;
using ProviderMetadata;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// The MariaDB server on this machine (.ci/run starts it): makes the tests' own database and
    /// user with the server's admin client, and opens engine connections to them. The host and
    /// port come from MARIADB_HOST and MARIADB_PORT (127.0.0.1 and 3306 when unset).
    /// </summary>
    public sealed class MariaDbFixture
    {
        internal const string Database = "backend_t008";
        internal const string User = "backend_u008";
        internal const string Password = "Pw-008-backend";

        internal static string Host
        {
            get { return Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "127.0.0.1"; }
        }

        internal static string Port
        {
            get { return Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3306"; }
        }

        public MariaDbFixture()
        {
            Admin("CREATE DATABASE IF NOT EXISTS " + Database + ";"
                + " CREATE USER IF NOT EXISTS '" + User + "'@'%' IDENTIFIED BY '" + Password + "';"
                + " CREATE USER IF NOT EXISTS '" + User + "'@'localhost' IDENTIFIED BY '" + Password + "';"
                + " GRANT ALL ON " + Database + ".* TO '" + User + "'@'%';"
                + " GRANT ALL ON " + Database + ".* TO '" + User + "'@'localhost';"
                + " GRANT PROCESS ON *.* TO '" + User + "'@'%';"
                + " GRANT PROCESS ON *.* TO '" + User + "'@'localhost';"
                + " GRANT SELECT ON mysql.proc TO '" + User + "'@'%';"
                + " GRANT SELECT ON mysql.proc TO '" + User + "'@'localhost';");
        }

        /// <summary>Runs SQL as the server's administrator (the mariadb client, as root).</summary>
        internal static void Admin(string sql)
        {
            ProcessStartInfo start = new ProcessStartInfo("mariadb", "-uroot --batch");
            start.RedirectStandardInput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(sql);
                process.StandardInput.Close();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("mariadb: " + error);
            }
        }

        /// <summary>An engine connection to the tests' database, not yet open.</summary>
        internal static NativeSession Session(string password)
        {
            NativeSession session = new NativeSession(ProviderInfo.EditionName);
            session.SetConnectionProperty("Server", Host);
            session.SetConnectionProperty("Port", Port);
            session.SetConnectionProperty("User", User);
            session.SetConnectionProperty("Password", password);
            session.SetConnectionProperty("Database", Database);
            return session;
        }
    }
}
