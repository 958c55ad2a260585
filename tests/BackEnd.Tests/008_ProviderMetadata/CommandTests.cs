using System;
using System.Data;
using System.Data.CData.MySQL;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// The ADO.NET classes a MySQLConnection hands out once its licence passed: the connection
    /// gets the engine connection that Open would have made, then MySQLCommand, MySQLParameter,
    /// MySQLDataReader and MySQLTransaction run on it.
    /// </summary>
    public class CommandTests : IClassFixture<MariaDbFixture>
    {
        public CommandTests()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP TABLE IF EXISTS cmd_items; DROP PROCEDURE IF EXISTS cmd_twice;"
                + " CREATE TABLE cmd_items (id INT PRIMARY KEY, name VARCHAR(20)) ENGINE=InnoDB;"
                + " CREATE PROCEDURE cmd_twice(IN a INT, OUT b INT) SET b = a * 2;");
        }

        private static MySQLConnection Connection()
        {
            MySQLConnection connection = new MySQLConnection("Server=" + MariaDbFixture.Host + ";Port=" + MariaDbFixture.Port);
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            connection.avf = session;
            return connection;
        }

        [Fact]
        public void CommandsReadWriteAndCallProcedures()
        {
            MySQLConnection connection = Connection();
            try
            {
                Assert.Equal(ConnectionState.Open, connection.State);
                MySQLCommand call = new MySQLCommand("CALL cmd_twice(@a, @b)", connection);
                call.Parameters.Add("a", 21);
                MySQLParameter b = new MySQLParameter("b", DbType.Int32);
                b.Direction = ParameterDirection.Output;
                call.Parameters.Add(b);
                call.ExecuteNonQuery();
                Assert.Equal(42, Convert.ToInt32(b.Value));

                MySQLCommand procedure = new MySQLCommand("cmd_twice", connection);
                procedure.CommandType = CommandType.StoredProcedure;
                procedure.Parameters.Add("a", 5);
                MySQLParameter result = new MySQLParameter("b", DbType.Int32);
                result.Direction = ParameterDirection.Output;
                procedure.Parameters.Add(result);
                procedure.ExecuteNonQuery();
                Assert.Equal(10, Convert.ToInt32(result.Value));

                // The next command runs on the same connection, behind the procedures' output values.
                MySQLCommand insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO cmd_items (id, name) VALUES (@id, @name)";
                insert.Parameters.Add("id", 1);
                insert.Parameters.Add("@name", "one");
                Assert.Equal(1, insert.ExecuteNonQuery());

                MySQLCommand select = new MySQLCommand("SELECT name FROM cmd_items WHERE id = @id", connection);
                select.Parameters.AddWithValue("id", 1);
                Assert.Equal("one", select.ExecuteScalar());
                using (MySQLDataReader reader = select.ExecuteReader())
                {
                    Assert.Equal("name", reader.GetName(0));
                    Assert.Equal(typeof(string), reader.GetFieldType(0));
                    Assert.True(reader.Read());
                    Assert.Equal("one", reader["name"]);
                }
            }
            finally
            {
                connection.Close();
            }
        }

        [Fact]
        public void TransactionRollsBackThroughTheConnection()
        {
            MySQLConnection connection = Connection();
            try
            {
                using (MySQLTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    new MySQLCommand("INSERT INTO cmd_items (id, name) VALUES (2, 'two')", connection).ExecuteNonQuery();
                    transaction.Rollback();
                    Assert.Throws<InvalidOperationException>(() => transaction.Commit());
                }
                Assert.Equal(0L, Convert.ToInt64(new MySQLCommand("SELECT COUNT(*) FROM cmd_items WHERE id = 2", connection).ExecuteScalar()));
                Assert.Throws<MySQLException>(() => new MySQLCommand("SELECT * FROM no_such_table", connection).ExecuteReader());
                // A query the command timeout kills (the server's error 1317) ends, and the connection goes on.
                Assert.Throws<MySQLException>(() => new MySQLCommand("SELECT SLEEP(5)", connection) { CommandTimeout = 1 }.ExecuteScalar());
                Assert.Equal(0L, Convert.ToInt64(new MySQLCommand("SELECT COUNT(*) FROM cmd_items", connection).ExecuteScalar()));
            }
            finally
            {
                connection.Close();
            }
        }

        [Fact]
        public void CommandsAfterASelectRunOnTheConnectionInItsTransaction()
        {
            MySQLConnection connection = Connection();
            try
            {
                object id = new MySQLCommand("SELECT CONNECTION_ID()", connection).ExecuteScalar();
                using (MySQLTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    new MySQLCommand("INSERT INTO cmd_items (id, name) VALUES (3, 'three')", connection).ExecuteNonQuery();
                    Assert.Equal(id, new MySQLCommand("SELECT CONNECTION_ID()", connection).ExecuteScalar());
                    transaction.Rollback();
                }
                Assert.Equal(0L, Convert.ToInt64(new MySQLCommand("SELECT COUNT(*) FROM cmd_items WHERE id = 3", connection).ExecuteScalar()));
            }
            finally
            {
                connection.Close();
            }
        }

        [Fact]
        public void MaxRowsBoundsSelectsWithoutAggregation()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; INSERT INTO cmd_items VALUES (1, 'a'), (2, 'b'), (3, 'c');");
            MySQLConnection connection = new MySQLConnection("Server=" + MariaDbFixture.Host + ";Port=" + MariaDbFixture.Port + ";User=" + MariaDbFixture.User
                + ";Password=" + MariaDbFixture.Password + ";Database=" + MariaDbFixture.Database + ";MaxRows=2");
            // The engine connection Open would make from the connection string, opened behind the licence check.
            connection.DataConnection.Open();
            try
            {
                Assert.Equal(new[] { 1L, 2L }, Read(connection, "SELECT id FROM cmd_items ORDER BY id"));
                Assert.Equal(new[] { 3L }, Read(connection, "SELECT id FROM cmd_items ORDER BY id LIMIT 5 OFFSET 2"));
                Assert.Equal(3, Read(connection, "SELECT COUNT(*) FROM cmd_items GROUP BY name").Length);
            }
            finally
            {
                connection.Close();
            }
        }

        private static long[] Read(MySQLConnection connection, string sql)
        {
            System.Collections.Generic.List<long> values = new System.Collections.Generic.List<long>();
            using (MySQLDataReader reader = new MySQLCommand(sql, connection).ExecuteReader())
            {
                while (reader.Read())
                    values.Add(Convert.ToInt64(reader.GetValue(0)));
            }
            return values.ToArray();
        }
    }
}
