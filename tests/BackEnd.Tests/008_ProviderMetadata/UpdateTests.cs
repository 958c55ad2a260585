using System.Data;
using EvdeFen.Sql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// INSERT, UPDATE and DELETE with their affected row counts, and transactions
    /// that commit and roll back, on the engine connection that MySQLConnection opens once its
    /// licence passes.
    /// </summary>
    public class UpdateTests : IClassFixture<MariaDbFixture>
    {
        public UpdateTests()
        {
            // xUnit builds a new instance for every test, so each test starts on an empty items
            // table. The AUTO_INCREMENT ids, counts and sums checked below all rely on that.
            // InnoDB is needed for the rollback test to undo its insert.
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP TABLE IF EXISTS items;"
                + " CREATE TABLE items (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(20), qty INT) ENGINE=InnoDB;");
        }

        /// <summary>
        /// nameValues alternates name and value, so ("name", "bolt", "qty", 5) gives two
        /// parameters. An odd count throws on the last name. The result is closed before the
        /// affected row count is returned.
        /// </summary>
        private static int Execute(IDataAccess dataAccess, string sql, params object[] nameValues)
        {
            QueryParameterCollection parameters = new QueryParameterCollection();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                QueryParameter parameter = new QueryParameter((string)nameValues[i], nameValues[i + 1]);
                parameter.SetDirection(0);
                parameters.Add(parameter);
            }
            IResultSet result = dataAccess.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), parameters, (int)CommandBehavior.Default);
            int rows = result.GetRowsAffected();
            result.Close();
            return rows;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        private static object Scalar(IDataAccess dataAccess, string sql)
        {
            IResultSet result = dataAccess.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), new QueryParameterCollection(), (int)CommandBehavior.Default);
            object value = result.Next() ? result.GetValue(0) : null;
            result.Close();
            return value;
        }

        [Fact]
        public void InsertUpdateDelete()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                Assert.Equal(1, Execute(dataAccess, "INSERT INTO items (name, qty) VALUES (@name, @qty)", "name", "bolt", "qty", 5));
                Assert.Equal(1, Execute(dataAccess, "INSERT INTO items (name, qty) VALUES (@name, @qty)", "name", "nut", "qty", 7));
                // Both rows match, so 2: bolt goes 5 to 15 and nut goes 7 to 17.
                Assert.Equal(2, Execute(dataAccess, "UPDATE items SET qty = qty + @add", "add", 10));
                Assert.Equal(1, Execute(dataAccess, "DELETE FROM items WHERE name = @name", "name", "bolt"));
                // nut is 7 + 10 = 17. Deleting bolt did not touch it.
                Assert.Equal(17, System.Convert.ToInt32(Scalar(dataAccess, "SELECT qty FROM items WHERE name = 'nut'")));
            }
            finally
            {
                // Closing in finally keeps a failed assert from leaving the session open.
                session.Close();
            }
        }

        private static QueryParameterCollection Set(string name, int qty)
        {
            QueryParameterCollection parameters = new QueryParameterCollection();
            QueryParameter nameParameter = new QueryParameter("name", name);
            nameParameter.SetDirection(0);
            parameters.Add(nameParameter);
            QueryParameter qtyParameter = new QueryParameter("qty", qty);
            qtyParameter.SetDirection(0);
            parameters.Add(qtyParameter);
            return parameters;
        }

        [Fact]
        public void BatchesRunEveryParameterSet()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            // With rewriting off, each parameter set runs as its own statement, so the result has
            // one count per AddBatch.
            session.SetConnectionProperty("RewriteBatchedStatements", "false");
            session.Open();
            try
            {
                IBatchOperationMgr batch = (IBatchOperationMgr)session.GetDataAccess();
                SqlParser insert = SqlParser.Parse("INSERT INTO items (name, qty) VALUES (@name, @qty)");
                batch.AddBatch(insert, Set("a", 1));
                batch.AddBatch(insert, Set("b", 2));
                // Only @name binds in this UPDATE, so the qty of 0 is ignored. b goes from 2 to
                // 20.
                batch.AddBatch(SqlParser.Parse("UPDATE items SET qty = qty * 10 WHERE name = @name"), Set("b", 0));
                Assert.Equal(new[] { 1, 1, 1 }, batch.ExecuteBatch());
                Assert.Equal(3, batch.GetBatchCount());
                Assert.Null(batch.GetBatchError(2));
                // a = 1 plus b = 20 gives 21.
                Assert.Equal(21, System.Convert.ToInt32(Scalar(session.GetDataAccess(), "SELECT SUM(qty) FROM items")));
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void RewrittenBatchInsertsTheRowsInOneStatement()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IBatchOperationMgr batch = (IBatchOperationMgr)session.GetDataAccess();
                SqlParser insert = SqlParser.Parse("INSERT INTO items (name, qty) VALUES (@name, @qty)");
                // The quote in x'1 must survive when both parameter sets are folded into one
                // INSERT.
                batch.AddBatch(insert, Set("x'1", 3));
                batch.AddBatch(insert, Set("y", 4));
                // Even when the rows go in one statement, each parameter set still reports one
                // row.
                Assert.Equal(new[] { 1, 1 }, batch.ExecuteBatch());
                Assert.Equal("x'1", Scalar(session.GetDataAccess(), "SELECT name FROM items WHERE qty = 3"));
                Assert.Equal(7, System.Convert.ToInt32(Scalar(session.GetDataAccess(), "SELECT SUM(qty) FROM items")));
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void CommandTimeoutKillsTheQuery()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                IDataStatement statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT SLEEP(20)"), 1));
                // The 1-second timeout is set against a 20-second sleep.
                statement.SetTimeout(1);
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                System.Exception error = Assert.ThrowsAny<System.Exception>(() =>
                {
                    IResultSet result = dataAccess.ExecuteQuery(statement, new QueryParameterCollection(), (int)CommandBehavior.Default);
                    // Next is inside the lambda because the error may surface on the first read
                    // rather than on execute.
                    result.Next();
                });
                Assert.Contains("1317", error.Message);
                // Finishing well under 10 seconds shows the query was stopped, not waited out.
                Assert.True(watch.Elapsed.TotalSeconds < 10);
                // The session must still run queries after the timeout.
                Assert.Equal(1, System.Convert.ToInt32(Scalar(dataAccess, "SELECT 1")));
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void TransactionCommitsAndRollsBack()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                session.q((int)System.Data.IsolationLevel.ReadCommitted);
                session.E();
                Execute(dataAccess, "INSERT INTO items (name, qty) VALUES (@name, 1)", "name", "kept");
                session.CommitTransaction();
                session.E();
                Execute(dataAccess, "INSERT INTO items (name, qty) VALUES (@name, 1)", "name", "dropped");
                session.RollbackTransaction();
                // Only one row remains: the committed insert stays and the rolled-back one is
                // gone.
                Assert.Equal(1, System.Convert.ToInt32(Scalar(dataAccess, "SELECT COUNT(*) FROM items")));
                Assert.Equal("kept", Scalar(dataAccess, "SELECT name FROM items"));
            }
            finally
            {
                session.Close();
            }
        }
    }
}
