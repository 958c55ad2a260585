using System;
using System.Data.CData.MySQL;
using Npgsql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// CACHE and REPLICATE statements run on a MySQL connection write the rows of the
    /// MariaDB tables into a PostgreSQL database (the PostgreSQL server on this machine, in a
    /// database the tests make) through the part's PostgreSQL cache target.
    /// </summary>
    public class CacheTests : IClassFixture<MariaDbFixture>
    {
        private const string CacheDatabase = "backend_c008";

        private static string PostgresHost
        {
            get { return Environment.GetEnvironmentVariable("POSTGRES_HOST") ?? "127.0.0.1"; }
        }

        private static string CacheConnection(string database)
        {
            return "Host=" + PostgresHost + ";Port=5432;Username=postgres;Password=postgres;Database=" + database;
        }

        public CacheTests()
        {
            using (NpgsqlConnection admin = new NpgsqlConnection(CacheConnection("postgres")))
            {
                admin.Open();
                using (NpgsqlCommand exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", admin))
                {
                    exists.Parameters.AddWithValue("name", CacheDatabase);
                    if (exists.ExecuteScalar() == null)
                        new NpgsqlCommand("CREATE DATABASE " + CacheDatabase, admin).ExecuteNonQuery();
                }
            }
            Postgres("DROP TABLE IF EXISTS stock; DROP TABLE IF EXISTS stock_copy; DROP TABLE IF EXISTS notes_old; DROP TABLE IF EXISTS notes;");
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP TABLE IF EXISTS stock; DROP TABLE IF EXISTS notes;"
                + " CREATE TABLE stock (id INT PRIMARY KEY, name VARCHAR(30), qty INT UNSIGNED, price DECIMAL(8,2), changed DATETIME, grade TINYINT) ENGINE=InnoDB;"
                + " INSERT INTO stock VALUES (1, 'bolt', 5, 0.25, '2026-01-01 10:00:00', 1), (2, 'nut', 4294967295, 0.10, '2026-01-02 10:00:00', 2);"
                + " CREATE TABLE notes (body VARCHAR(40)) ENGINE=InnoDB; INSERT INTO notes VALUES ('one'), ('two');");
        }

        private static void Postgres(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(CacheConnection(CacheDatabase)))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static object PostgresScalar(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(CacheConnection(CacheDatabase)))
            {
                connection.Open();
                return new NpgsqlCommand(sql, connection).ExecuteScalar();
            }
        }

        private static MySQLConnection Connection()
        {
            return Connection("Npgsql");
        }

        private static MySQLConnection Connection(string cacheProvider)
        {
            MySQLConnection connection = new MySQLConnection("Server=" + MariaDbFixture.Host + ";Port=" + MariaDbFixture.Port);
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.SetConnectionProperty("CacheProvider", cacheProvider);
            session.SetConnectionProperty("CacheConnection", CacheConnection(CacheDatabase));
            session.SetConnectionProperty("ReplicateTimeCheckColumns", "changed");
            session.Open();
            connection.avf = session;
            return connection;
        }

        private static int Run(MySQLConnection connection, string sql)
        {
            return new MySQLCommand(sql, connection).ExecuteNonQuery();
        }

        [Fact]
        public void CacheAndReplicateIntoPostgreSql()
        {
            MySQLConnection connection = Connection();
            try
            {
                Assert.Equal(2, Run(connection, "CACHE SELECT * FROM stock"));
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM stock"));
                Assert.Equal("nut", PostgresScalar("SELECT name FROM stock WHERE id = 2"));
                Assert.Equal(0.25m, PostgresScalar("SELECT price FROM stock WHERE id = 1"));
                Assert.Equal(4294967295L, PostgresScalar("SELECT qty FROM stock WHERE id = 2"));
                // PostgreSQL has no tinyint: the column takes the next wider type.
                Assert.Equal("smallint", PostgresScalar("SELECT data_type FROM information_schema.columns WHERE table_name = 'stock' AND column_name = 'grade'"));

                Assert.Equal(1, Run(connection, "REPLICATE stock_copy SELECT id, name FROM stock WHERE qty > 6"));
                Assert.Equal("nut", PostgresScalar("SELECT name FROM stock_copy"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// REPLICATE of several tables copies each into a table of its name (a table cached
        /// already reads only its rows at or after the newest cached time); CACHE RENAME renames
        /// a cached table.
        /// </summary>
        [Fact]
        public void ReplicateSeveralTablesAndRenameACachedTable()
        {
            MySQLConnection connection = Connection();
            try
            {
                Run(connection, "CACHE SELECT * FROM stock");
                Assert.Equal(3, Run(connection, "REPLICATE stock, notes"));
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM notes"));
                Run(connection, "CACHE RENAME notes TO notes_old");
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM notes_old"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// A second CACHE merges by the key: changed rows are updated, new rows added, rows gone
        /// from the source stay; WITH TRUNCATE leaves only the source's rows.
        /// </summary>
        [Fact]
        public void CacheMergesByKeyAndTruncateReplacesTheRows()
        {
            MySQLConnection connection = Connection();
            try
            {
                Run(connection, "CACHE SELECT * FROM stock");
                MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; UPDATE stock SET qty = 9 WHERE id = 1; DELETE FROM stock WHERE id = 2;"
                    + " INSERT INTO stock VALUES (3, 'washer', 4, 0.05, '2026-01-03 10:00:00', 3);");

                Assert.Equal(2, Run(connection, "CACHE SELECT * FROM stock"));
                Assert.Equal(3L, PostgresScalar("SELECT COUNT(*) FROM stock"));
                Assert.Equal(9L, PostgresScalar("SELECT qty FROM stock WHERE id = 1"));
                Assert.Equal("washer", PostgresScalar("SELECT name FROM stock WHERE id = 3"));

                Assert.Equal(2, Run(connection, "CACHE WITH TRUNCATE SELECT * FROM stock"));
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM stock"));
                Assert.Null(PostgresScalar("SELECT name FROM stock WHERE id = 2"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// WITH DROPEXISTING makes the table again from the query's columns; a table without a key
        /// takes each CACHE's rows as new rows, and TRUNCATE empties it first.
        /// </summary>
        [Fact]
        public void DropExistingRemakesTheTableAndKeylessTablesAppend()
        {
            MySQLConnection connection = Connection();
            try
            {
                Run(connection, "CACHE SELECT * FROM stock");
                Assert.Equal(2, Run(connection, "CACHE WITH DROPEXISTING SELECT id, name FROM stock"));
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM information_schema.columns WHERE table_name = 'stock'"));

                Run(connection, "CACHE SELECT * FROM notes");
                Run(connection, "CACHE SELECT * FROM notes");
                Assert.Equal(4L, PostgresScalar("SELECT COUNT(*) FROM notes"));
                Run(connection, "CACHE WITH TRUNCATE SELECT * FROM notes");
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM notes"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Once the table holds rows, REPLICATE reads only the source rows whose time-check column
        /// (ReplicateTimeCheckColumns) is at or after the newest value cached, and merges them.
        /// </summary>
        [Fact]
        public void ReplicateReadsOnlyRowsChangedSinceTheNewestCached()
        {
            MySQLConnection connection = Connection();
            try
            {
                Assert.Equal(2, Run(connection, "REPLICATE stock"));
                MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; UPDATE stock SET qty = 50 WHERE id = 1;"
                    + " UPDATE stock SET qty = 70, changed = '2026-01-03 10:00:00' WHERE id = 2;"
                    + " INSERT INTO stock VALUES (3, 'washer', 4, 0.05, '2026-01-04 10:00:00', 3);");

                Assert.Equal(2, Run(connection, "REPLICATE stock"));
                Assert.Equal(3L, PostgresScalar("SELECT COUNT(*) FROM stock"));
                Assert.Equal(5L, PostgresScalar("SELECT qty FROM stock WHERE id = 1"));
                Assert.Equal(70L, PostgresScalar("SELECT qty FROM stock WHERE id = 2"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// The statements between CACHE BEGIN TRANSACTION and COMMIT write in one transaction of
        /// the cache database: nothing shows before the commit; ROLLBACK undoes them, the table
        /// they made too.
        /// </summary>
        [Fact]
        public void CacheTransactionCommitsOrRollsBackItsStatements()
        {
            MySQLConnection connection = Connection();
            try
            {
                Run(connection, "CACHE BEGIN TRANSACTION t008a");
                Assert.Equal(2, Run(connection, "CACHE WITH TRANSACTION = 't008a' SELECT * FROM stock"));
                Assert.Equal(2, Run(connection, "CACHE WITH TRANSACTION = 't008a' SELECT * FROM notes"));
                Run(connection, "CACHE ROLLBACK TRANSACTION t008a");
                Assert.Equal(0L, PostgresScalar("SELECT COUNT(*) FROM pg_tables WHERE tablename = 'stock'"));

                Run(connection, "CACHE BEGIN TRANSACTION t008a");
                Run(connection, "CACHE WITH TRANSACTION = 't008a' SELECT * FROM stock");
                Run(connection, "CACHE WITH TRANSACTION = 't008a' SELECT * FROM notes");
                Assert.Equal(0L, PostgresScalar("SELECT COUNT(*) FROM pg_tables WHERE tablename = 'notes'"));
                Run(connection, "CACHE COMMIT TRANSACTION t008a");
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM stock"));
                Assert.Equal(2L, PostgresScalar("SELECT COUNT(*) FROM notes"));
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// A transaction id is open once: a second BEGIN of it, a statement or a COMMIT naming an
        /// id that is not open, are refused with the id.
        /// </summary>
        [Fact]
        public void CacheTransactionIdsMustBeOpenAndOpenOnce()
        {
            MySQLConnection connection = Connection();
            try
            {
                Run(connection, "CACHE BEGIN TRANSACTION t008b");
                Assert.Contains("already open", Assert.ThrowsAny<Exception>(() => Run(connection, "CACHE BEGIN TRANSACTION t008b")).Message);
                Run(connection, "CACHE COMMIT TRANSACTION t008b");
                Assert.Contains("[t008b] does not exist", Assert.ThrowsAny<Exception>(() => Run(connection, "CACHE COMMIT TRANSACTION t008b")).Message);
                Assert.Contains("[t008c] does not exist", Assert.ThrowsAny<Exception>(() => Run(connection, "CACHE WITH TRANSACTION = 't008c' SELECT * FROM stock")).Message);
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// The cache database's access reads a table's columns before any Connect: it opens its
        /// connection itself.
        /// </summary>
        [Fact]
        public void CacheAccessReadsColumnsWithoutAPriorConnect()
        {
            Postgres("CREATE TABLE stock (id INT PRIMARY KEY, name VARCHAR(30));");
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.SetConnectionProperty("CacheProvider", "Npgsql");
            session.SetConnectionProperty("CacheConnection", CacheConnection(CacheDatabase));
            RealDbDataAccess access = (RealDbDataAccess)session.CreateCacheDataAccess();
            try
            {
                EvdeFen.Sql.ColumnInfo[] columns = access.GetColumns(null, "public", "stock");
                Assert.Equal(new[] { "id", "name" }, Array.ConvertAll(columns, c => c.GetColumnName()));
            }
            finally
            {
                access.Disconnect();
            }
        }

        /// <summary>
        /// The cache database's access reads the foreign keys of a table.
        /// </summary>
        [Fact]
        public void CacheAccessReadsForeignKeys()
        {
            Postgres("CREATE TABLE notes (body VARCHAR(40) PRIMARY KEY); CREATE TABLE stock (id INT PRIMARY KEY, note VARCHAR(40) REFERENCES notes (body));");
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.SetConnectionProperty("CacheProvider", "Npgsql");
            session.SetConnectionProperty("CacheConnection", CacheConnection(CacheDatabase));
            RealDbDataAccess access = (RealDbDataAccess)session.CreateCacheDataAccess();
            try
            {
                access.Connect();
                EvdeFen.Sql.ForeignKeyInfo key = Assert.Single(access.GetForeignKeys(null, "public", "stock", 0));
                Assert.Equal("note", key.GetFkColumnName());
                Assert.Equal("notes", key.GetPkTableName());
                Assert.Equal("body", key.GetPkColumnName());
            }
            finally
            {
                access.Disconnect();
            }
        }

        [Fact]
        public void CacheWithoutAProviderSaysWhichPropertyToSet()
        {
            MySQLConnection connection = Connection("");
            try
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Run(connection, "CACHE SELECT * FROM stock"));
                Assert.Contains("CacheProvider", error.Message);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
