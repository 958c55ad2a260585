using System;
using System.Diagnostics;
using System.IO;
using DevOpsConnector;
using EvdeFen.Sql;
using Npgsql;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>
    /// CACHE and REPLICATE from a DevOps connection into a PostgreSQL and a MariaDB
    /// database of this machine (the tests' own, made here when missing), through the
    /// connection's cache data access (CacheProvider, CacheConnection) and the shared cache
    /// engine.
    /// </summary>
    public class CacheTests
    {
        /// <summary>
        /// The database, user and password belong to these tests and are created by CacheSettings
        /// when missing.
        /// </summary>
        private const string Database = "backend_t003";
        private const string MariaDbUser = "backend_u003";
        private const string MariaDbPassword = "Pw-003-backend";

        private static string PostgresConnection(string database)
        {
            // Only the host can be changed, through POSTGRES_HOST; the port and the postgres
            // credentials are fixed.
            return "Host=" + (Environment.GetEnvironmentVariable("POSTGRES_HOST") ?? "127.0.0.1") + ";Port=5432;Username=postgres;Password=postgres;Database=" + database;
        }

        private static string MariaDbConnection()
        {
            // MariaDB is reached as the tests' own user, not as root; MARIADB_HOST and
            // MARIADB_PORT change where it is.
            return "Server=" + (Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "127.0.0.1") + ";Port=" + (Environment.GetEnvironmentVariable("MARIADB_PORT") ?? "3306")
                + ";User ID=" + MariaDbUser + ";Password=" + MariaDbPassword + ";Database=" + Database;
        }

        /// <summary>
        /// The cache settings of a connection to the database ("PostgreSQL" or "MariaDB"), made
        /// ready, without the tables named (tables these tests make).
        /// </summary>
        private static string CacheSettings(string database, params string[] tables)
        {
            if (database == "PostgreSQL")
            {
                using (NpgsqlConnection admin = new NpgsqlConnection(PostgresConnection("postgres")))
                {
                    admin.Open();
                    // PostgreSQL's CREATE DATABASE has no IF NOT EXISTS, so pg_database is checked
                    // first; ExecuteScalar gives null when no row matches.
                    using (NpgsqlCommand exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", admin))
                    {
                        exists.Parameters.AddWithValue("name", Database);
                        if (exists.ExecuteScalar() == null)
                            new NpgsqlCommand("CREATE DATABASE " + Database, admin).ExecuteNonQuery();
                    }
                }
                // The named tables are dropped so each run starts without the rows or columns of
                // an earlier run.
                foreach (string table in tables)
                    Run(database, "DROP TABLE IF EXISTS \"" + table + "\"");
                // The CacheConnection value is quoted because it contains semicolons of its own.
                return "CacheProvider=Npgsql;CacheConnection=\"" + PostgresConnection(Database) + "\"";
            }
            // This runs as root on every call and is repeatable because of IF NOT EXISTS. The user
            // is granted on both '%' and 'localhost' because a local login may match either host.
            MariaDbAdmin("CREATE DATABASE IF NOT EXISTS " + Database + ";"
                + " CREATE USER IF NOT EXISTS '" + MariaDbUser + "'@'%' IDENTIFIED BY '" + MariaDbPassword + "';"
                + " CREATE USER IF NOT EXISTS '" + MariaDbUser + "'@'localhost' IDENTIFIED BY '" + MariaDbPassword + "';"
                + " GRANT ALL ON " + Database + ".* TO '" + MariaDbUser + "'@'%';"
                + " GRANT ALL ON " + Database + ".* TO '" + MariaDbUser + "'@'localhost';");
            foreach (string table in tables)
                Run(database, "DROP TABLE IF EXISTS `" + table + "`");
            return "CacheProvider=MariaDB;CacheConnection=\"" + MariaDbConnection() + "\"";
        }

        private static void MariaDbAdmin(string sql)
        {
            ProcessStartInfo start = new ProcessStartInfo("mariadb", "-uroot --batch");
            start.RedirectStandardInput = true;
            start.RedirectStandardError = true;
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                // Closing stdin gives the client end of input, so it runs the batch and exits.
                process.StandardInput.Write(sql);
                process.StandardInput.Close();
                // stderr is read to the end before waiting, so a full pipe cannot stall the
                // client.
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("mariadb: " + error);
            }
        }

        /// <summary>The name quoted as the database quotes it (the cached tables keep their case).</summary>
        private static string Q(string database, string name)
        {
            // PostgreSQL folds unquoted names to lower case, so names like "Projects" must be
            // quoted to match the cached tables.
            return database == "PostgreSQL" ? "\"" + name + "\"" : "`" + name + "`";
        }

        private static void Run(string database, string sql)
        {
            Scalar(database, sql);
        }

        private static object Scalar(string database, string sql, params object[] nameValues)
        {
            if (database == "PostgreSQL")
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(PostgresConnection(Database)))
                {
                    connection.Open();
                    NpgsqlCommand command = new NpgsqlCommand(sql, connection);
                    // nameValues is read as name, value pairs.
                    for (int i = 0; i + 1 < nameValues.Length; i += 2) command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                    return command.ExecuteScalar();
                }
            }
            using (MySqlConnector.MySqlConnection connection = new MySqlConnector.MySqlConnection(MariaDbConnection()))
            {
                connection.Open();
                MySqlConnector.MySqlCommand command = new MySqlConnector.MySqlCommand(sql, connection);
                for (int i = 0; i + 1 < nameValues.Length; i += 2) command.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>Runs the statement from the part's start.</summary>
        private static void Start(string connectionString, string sql)
        {
            DevOpsStart.Run(connectionString, new[] { sql }, new StringWriter());
        }

        /// <summary>The stand-in's project of the name (its record, changed in place).</summary>
        private static System.Collections.Generic.Dictionary<string, object> Project(DevOpsSession session, string name)
        {
            // The returned record is the server's own, so a change to it shows in the server's
            // next answer.
            return session.Server.Records("/org/_apis/projects").Find(p => (string)p["name"] == name);
        }

        [Theory]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void StartCachesProjects(string database)
        {
            // The session starts with the project Alpha, so adding Beta makes two rows.
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Beta", "The second project");
                string text = session.ConnectionString(CacheSettings(database, "Projects") + ";CacheCommandTimeout=45;Logfile=" + Path.Combine(session.Folder, "cache.log") + ";Verbosity=3");
                DevOpsStart.Run(text, new[] { "CACHE SELECT * FROM Projects" }, new StringWriter());
                Assert.Equal(2L, Convert.ToInt64(Scalar(database, "SELECT COUNT(*) FROM " + Q(database, "Projects"))));
                Assert.Equal("The second project", Scalar(database, "SELECT " + Q(database, "Description") + " FROM " + Q(database, "Projects") + " WHERE " + Q(database, "Name") + " = 'Beta'"));
                // The CacheCommandTimeout setting must reach the cache connection as its
                // commandtimeout.
                Assert.Equal("45", ((RealDbDataAccess)DevOpsStart.Open(text).CreateCacheDataAccess(true)).GetConnectionProperty("commandtimeout"));
            }
        }

        [Theory]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void StartReplicatesProjects(string database)
        {
            using (var session = new DevOpsSession())
            {
                string text = session.ConnectionString(CacheSettings(database, "ProjectsCopy"));
                DevOpsStart.Run(text, new[] { "REPLICATE ProjectsCopy SELECT Id, Name FROM Projects" }, new StringWriter());
                // Alpha is the only project, so the copy has exactly one row for the scalar read.
                Assert.Equal("Alpha", Scalar(database, "SELECT " + Q(database, "Name") + " FROM " + Q(database, "ProjectsCopy")));
            }
        }

        /// <summary>
        /// A second CACHE takes the rows again by the table's key (the REST table's key column):
        /// changed rows are updated, new ones added.
        /// </summary>
        [Theory]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void CacheMergesByTheKey(string database)
        {
            using (var session = new DevOpsSession())
            {
                string text = session.ConnectionString(CacheSettings(database, "Projects"));
                Start(text, "CACHE SELECT * FROM Projects");
                // Alpha keeps its key and name; only its description changes, so the second CACHE
                // must update that row, not add another. Alpha and Gamma make two rows.
                Project(session, "Alpha")["description"] = "Changed";
                session.Server.AddProject("Gamma", "The third project");
                Start(text, "CACHE SELECT * FROM Projects");
                Assert.Equal(2L, Convert.ToInt64(Scalar(database, "SELECT COUNT(*) FROM " + Q(database, "Projects"))));
                Assert.Equal("Changed", Scalar(database, "SELECT " + Q(database, "Description") + " FROM " + Q(database, "Projects") + " WHERE " + Q(database, "Name") + " = 'Alpha'"));
            }
        }

        /// <summary>
        /// A new MariaDB table takes MariaDB's types: the key's text its length (a LONGTEXT key
        /// is refused), longer text LONGTEXT (many long VARCHARs pass no row size), times DATETIME.
        /// </summary>
        [Fact]
        public void MariaDbTableTakesItsOwnTypes()
        {
            using (var session = new DevOpsSession())
            {
                Start(session.ConnectionString(CacheSettings("MariaDB", "Projects")), "CACHE SELECT * FROM Projects");
                Func<string, object> type = column => Scalar("MariaDB", "SELECT COLUMN_TYPE FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @schema AND TABLE_NAME = 'Projects' AND COLUMN_NAME = @column", "schema", Database, "column", column);
                // MariaDB reports the display width with bigint, as in "bigint(20)".
                Assert.Equal("varchar(255)", type("Id"));
                Assert.Equal("longtext", type("Description"));
                Assert.Equal("bigint(20)", type("Revision"));
                Assert.Equal("datetime", type("LastUpdateTime"));
            }
        }

        /// <summary>
        /// REPLICATE reads again only the rows changed at or after the newest LastUpdateTime
        /// cached (one of the connection's time-check columns): an older change is not read.
        /// </summary>
        [Fact]
        public void ReplicateReadsOnlyTheRowsChangedSinceTheNewestCached()
        {
            using (var session = new DevOpsSession())
            {
                // The times order the rows as Alpha oldest, then Beta, then Gamma.
                Project(session, "Alpha")["lastUpdateTime"] = "2026-01-01T10:00:00Z";
                session.Server.AddProject("Beta", "The second project");
                Project(session, "Beta")["lastUpdateTime"] = "2026-01-05T10:00:00Z";
                string text = session.ConnectionString(CacheSettings("PostgreSQL", "Projects"));
                Start(text, "REPLICATE Projects SELECT * FROM Projects");
                // Alpha's LastUpdateTime stays older than Beta's, the newest one cached, so the
                // rename is not read: there are three rows and none is named Alpha2.
                Project(session, "Alpha")["name"] = "Alpha2";
                session.Server.AddProject("Gamma", "The third project");
                Project(session, "Gamma")["lastUpdateTime"] = "2026-01-09T10:00:00Z";
                Start(text, "REPLICATE Projects SELECT * FROM Projects");
                Assert.Equal(3L, Convert.ToInt64(Scalar("PostgreSQL", "SELECT COUNT(*) FROM \"Projects\"")));
                Assert.Equal(0L, Convert.ToInt64(Scalar("PostgreSQL", "SELECT COUNT(*) FROM \"Projects\" WHERE \"Name\" = 'Alpha2'")));
            }
        }

        /// <summary>
        /// CACHE WITH TRUNCATE backs the table's rows up first: when the write then fails, the
        /// rows cached before are back, and no backup table is left.
        /// </summary>
        [Theory]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void AFailedTruncatingCacheKeepsTheRowsCachedBefore(string database)
        {
            using (var session = new DevOpsSession())
            {
                // This name is longer than the varchar(5) Name column made below, so the write
                // fails after the truncation. "Alpha" fits in five.
                session.Server.AddProject("Gamma with a long name", "The third project");
                // The backup table is dropped too, so one left by an earlier run cannot decide the
                // last check.
                string text = session.ConnectionString(CacheSettings(database, "Kept", "Kept_evdefen_backup_table_"));
                // The table is made here rather than by CACHE, so its Name column is too narrow on
                // purpose.
                Run(database, "CREATE TABLE " + Q(database, "Kept") + " (" + Q(database, "Id") + " varchar(64) PRIMARY KEY, " + Q(database, "Name") + " varchar(5))");
                Run(database, "INSERT INTO " + Q(database, "Kept") + " VALUES ('x', 'keep')");
                Assert.ThrowsAny<Exception>(() => Start(text, "CACHE Kept WITH TRUNCATE SELECT Id, Name FROM Projects"));
                Assert.Equal("keep", Scalar(database, "SELECT " + Q(database, "Name") + " FROM " + Q(database, "Kept")));
                Assert.Equal(0L, Convert.ToInt64(Scalar(database, "SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'Kept_evdefen_backup_table_'")));
            }
        }
    }
}
