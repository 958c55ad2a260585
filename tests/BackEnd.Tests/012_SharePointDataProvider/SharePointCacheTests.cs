using System.Collections.Generic;
using System.Data.CData.SharePoint;
using Stubs.SharePoint;
using Npgsql;
using SharePointDataProvider;
using Xunit;

namespace BackEnd.Tests.SharePointDataProvider
{
    /// <summary>
    /// CACHE and REPLICATE statements write the rows of a list into the PostgreSQL cache
    /// database (CacheProvider, CacheConnection), from right behind the licence check.
    /// </summary>
    public class SharePointCacheTests
    {
        /// <summary>
        /// This database belongs to these tests, so it can be created and its tables dropped
        /// without touching others.
        /// </summary>
        private const string CacheDatabase = "backend_c012";

        private static string CacheConnection(string database)
        {
            // POSTGRES_HOST overrides the host, otherwise the local machine is used. The port and
            // credentials are fixed.
            return "Host=" + (System.Environment.GetEnvironmentVariable("POSTGRES_HOST") ?? "127.0.0.1") + ";Port=5432;Username=postgres;Password=postgres;Database=" + database;
        }

        /// <summary>
        /// Runs before every test. It creates the database only if it is missing, then drops both
        /// target tables so each test starts empty.
        /// </summary>
        public SharePointCacheTests()
        {
            using (NpgsqlConnection admin = new NpgsqlConnection(CacheConnection("postgres")))
            {
                admin.Open();
                using (NpgsqlCommand exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", admin))
                {
                    exists.Parameters.AddWithValue("name", CacheDatabase);
                    if (exists.ExecuteScalar() == null)
                    {
                        // CREATE DATABASE takes no parameters. The name is a constant, and only
                        // its existence check is parameterized.
                        new NpgsqlCommand("CREATE DATABASE " + CacheDatabase, admin).ExecuteNonQuery();
                    }
                }
            }
            // "Tasks" is quoted because the cache creates the table with the list's mixed-case
            // name. tasks_copy is plain lower case.
            Postgres("DROP TABLE IF EXISTS \"Tasks\"; DROP TABLE IF EXISTS tasks_copy;");
        }

        private static object Postgres(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(CacheConnection(CacheDatabase)))
            {
                connection.Open();
                // ExecuteScalar returns the first column of the first row, or null when there are
                // no rows.
                return new NpgsqlCommand(sql, connection).ExecuteScalar();
            }
        }

        [Fact]
        public void CacheWritesTheRowsOfAListIntoPostgreSql()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "one" }, { "Owner", "ann" } });
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "two" }, { "Owner", "bob" } });
                // The cache connection string contains semicolons, so it is wrapped in single
                // quotes to stay one value.
                ConnectionInfo connection = new SharePointConnection("URL=" + site.Url + ";Schema=SOAP;SharePointEdition=SharePoint OnPremise;CacheProvider=Npgsql;CacheConnection='" + CacheConnection(CacheDatabase) + "'").CreateDataConnection();
                BaseDataAccess access = new BaseDataAccess(connection, null);
                // Without a table name, CACHE writes into a table named after the list, with all
                // its columns.
                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("CACHE SELECT * FROM Tasks"))), null, 0);
                Assert.Equal(2, result.GetRowsAffected());
                Assert.Equal(2L, System.Convert.ToInt64(Postgres("SELECT COUNT(*) FROM \"Tasks\"")));
                Assert.Equal("bob", Postgres("SELECT \"Owner\" FROM \"Tasks\" WHERE \"Title\" = 'two'"));

                // Here the target table is named, so only the one matching row and its Title
                // column are written.
                result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("CACHE tasks_copy SELECT Title FROM Tasks WHERE Owner = 'ann'"))), null, 0);
                Assert.Equal(1, result.GetRowsAffected());
                Assert.Equal("one", Postgres("SELECT \"Title\" FROM tasks_copy"));
            }
        }
    }
}
