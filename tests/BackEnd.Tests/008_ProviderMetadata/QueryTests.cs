using System;
using System.Data;
using System.Data.CData.MySQL;
using EvdeFen.Sql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// A SELECT with parameters, read through MySQLDataReader with the column types the
    /// readers of TextColumnReader.cs decode. The statement runs on the engine connection that
    /// MySQLConnection opens once its licence passes.
    /// </summary>
    public class QueryTests : IClassFixture<MariaDbFixture>
    {
        public QueryTests()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + ";"
                + " DROP TABLE IF EXISTS typed;"
                + " CREATE TABLE typed (id INT PRIMARY KEY, small SMALLINT, big BIGINT, price DECIMAL(10,2), ratio DOUBLE,"
                + " name VARCHAR(40), born DATE, seen DATETIME, spent TIME, data BLOB, note TEXT, tiny TINYINT UNSIGNED, huge BIGINT UNSIGNED, tally INT UNSIGNED);"
                + " INSERT INTO typed VALUES (1, -7, 9000000000, 12.34, 0.5, 'first', '2020-02-29', '2021-03-04 05:06:07', '01:02:03', x'00ff10', NULL, 1, 1, 1),"
                + " (2, 8, -1, 0.01, 2.25, 'zweite ü', '1999-12-31', '2000-01-01 00:00:00', '23:59:59', NULL, 'text', 200, 18446744073709551615, 7);");
        }

        [Fact]
        public void SelectWithParameterReadsTypedValues()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                IDataStatement statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT * FROM typed WHERE name = @name ORDER BY id"), 1));
                QueryParameterCollection parameters = new QueryParameterCollection();
                QueryParameter name = new QueryParameter("name", "zweite ü");
                name.SetDirection(0);
                parameters.Add(name);
                IResultSet result = dataAccess.ExecuteQuery(statement, parameters, (int)CommandBehavior.Default);
                using (MySQLDataReader reader = new MySQLDataReader(new MySQLCommand(), result, statement, CommandBehavior.Default))
                {
                    Assert.Equal(14, reader.FieldCount);
                    Assert.Equal("price", reader.GetName(3));
                    Assert.True(reader.Read());
                    Assert.Equal(2, reader.GetInt32(reader.GetOrdinal("id")));
                    Assert.Equal((short)8, reader.GetInt16(1));
                    Assert.Equal(-1L, reader.GetInt64(2));
                    Assert.Equal(0.01m, reader.GetDecimal(3));
                    Assert.Equal(2.25, reader.GetDouble(4));
                    Assert.Equal("zweite ü", reader.GetString(5));
                    Assert.Equal(new DateTime(1999, 12, 31), reader.GetDateTime(6));
                    Assert.Equal(new DateTime(2000, 1, 1), reader.GetDateTime(7));
                    Assert.Equal(new TimeSpan(23, 59, 59), reader.GetValue(8));
                    Assert.True(reader.IsDBNull(9));
                    Assert.Equal("text", reader.GetString(10));
                    Assert.Equal((byte)200, reader.GetValue(11));
                    Assert.Equal(ulong.MaxValue, reader.GetValue(12));
                    Assert.Equal(7u, reader.GetValue(13));
                    Assert.False(reader.Read());
                }
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// A DECIMAL with scale 0 has no decimal point in its display length, so its precision is
        /// the declared one. A TIME with microseconds keeps its fraction, and a negative TIME under
        /// one hour (hour field "-00") stays negative.
        /// </summary>
        [Fact]
        public void DecimalPrecisionAndTimeFractionAndSignAreRead()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP TABLE IF EXISTS timed;"
                + " CREATE TABLE timed (id INT PRIMARY KEY, amount DECIMAL(10,0), spent TIME(6));"
                + " INSERT INTO timed VALUES (1, 1234567890, '01:02:03.250000'), (2, 0, '-00:30:00');");
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                IDataStatement statement = dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT amount, spent FROM timed ORDER BY id"), 1));
                IResultSet result = dataAccess.ExecuteQuery(statement, new QueryParameterCollection(), (int)CommandBehavior.Default);
                Assert.Equal(10, result.GetMetadata()[0].GetPrecision());
                using (MySQLDataReader reader = new MySQLDataReader(new MySQLCommand(), result, statement, CommandBehavior.Default))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(new TimeSpan(0, 1, 2, 3, 250), reader.GetValue(1));
                    Assert.True(reader.Read());
                    Assert.Equal(TimeSpan.FromMinutes(-30), reader.GetValue(1));
                }
            }
            finally
            {
                session.Close();
            }
        }
    }
}
