using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;
using dcp210L;
using Xunit;

namespace BackEnd.Tests.dcp210L
{
    /// <summary>
    /// The jobs of the Access provider. Opening, testing and GetSchema run from the public
    /// connection; statements run through the connection's statement (Yf), right behind the
    /// licence check that AccessCommand makes before every execution.
    /// </summary>
    public class AccessJobTests
    {
        /// <summary>Runs a statement behind the licence check, with the command's parameters.</summary>
        private static AccessDataReader Run(AccessConnection connection, string sql, params AccessParameter[] parameters)
        {
            AccessCommand command = new AccessCommand(sql, connection);
            foreach (AccessParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            Yf statement = connection.R(1, sql);
            AccessDataReader reader = new AccessDataReader(statement.vY(command.DeriveParameters()), "Table", 0);
            reader.E();
            return reader;
        }

        private static List<string> Column(AccessDataReader reader, string name)
        {
            List<string> values = new List<string>();
            using (reader)
            {
                while (reader.Read())
                {
                    values.Add(reader.IsDBNull(reader.GetOrdinal(name)) ? null : Convert.ToString(reader[name], System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return values;
        }

        [Fact]
        public void OpenTestAndClose()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                List<string> log = new List<string>();
                connection.Log += (sender, message) => log.Add(message);
                connection.Open();
                Assert.Equal(ConnectionState.Open, connection.State);
                connection.TestConnection();
                Assert.Contains(log, line => line.Contains("File format"));
                connection.Close();
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void TestConnectionFailsForAMissingDatabase()
        {
            using (AccessConnection connection = new AccessConnection("Data Source=/nonexistent/none.mdb"))
            {
                Exception error = Assert.ThrowsAny<Exception>(() => connection.TestConnection());
                Assert.Contains("Database file does not exist", error.GetBaseException().Message);
            }
        }

        [Fact]
        public void CommandsAreRefusedWithoutALicence()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                AccessCommand command = new AccessCommand("SELECT * FROM Customers", connection);
                Assert.ThrowsAny<Exception>(() => command.ExecuteReader());
            }
            Assert.Throws<System.ComponentModel.LicenseException>(() => new AccessConnection("Data Source=x.mdb", "any-runtime-key"));
            Assert.Throws<System.ComponentModel.LicenseException>(() => new AccessConnection("Data Source=x.mdb;OEMKey=any-oem-key", "any-runtime-key"));
        }

        [Fact]
        public void SelectWithWhereOrderByAndLimit()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                AccessDataReader reader = Run(connection, "SELECT Name, Balance FROM Customers WHERE City = @city OR Balance < @low ORDER BY Balance DESC LIMIT 2",
                    new AccessParameter("@city", "Paris"), new AccessParameter("@low", 50));
                Assert.Equal(2, reader.FieldCount);
                Assert.Equal(new[] { "Ann", "Cid" }, Column(reader, "Name"));
            }
        }

        [Fact]
        public void SelectSavedQueryAndDefinedViews()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Assert.Equal(new[] { "Ann", "Cid" }, Column(Run(connection, "SELECT * FROM BigSpenders ORDER BY Name"), "Name"));
                Assert.Equal(new[] { "BigSpenders" }, Column(Run(connection, "SELECT * FROM mdbDefinedViews"), "Name"));
            }
        }

        [Fact]
        public void DistinctRowSavedQueryKeepsDifferentRowsWithEqualCombinedHashes()
        {
            using (AccessFixture db = new AccessFixture())
            {
                Stubs.Access.AccessFileStore store = Stubs.Access.AccessFileStore.Open(db.Path);
                Stubs.Access.StoredTable pairs = new Stubs.Access.StoredTable { Name = "Pairs" };
                pairs.Columns.Add(new Stubs.Access.StoredColumn { Name = "A", Type = "LONG", Size = 4 });
                pairs.Columns.Add(new Stubs.Access.StoredColumn { Name = "B", Type = "LONG", Size = 4 });
                // (1, 0) and (0, 31) both combine to 31 * (31 + A) + B = 992.
                pairs.Rows.Add(new object[] { 1, 0 });
                pairs.Rows.Add(new object[] { 0, 31 });
                pairs.Rows.Add(new object[] { 1, 0 });
                store.Write(pairs);
                store.WriteQueries(new List<Stubs.Access.StoredQuery> { new Stubs.Access.StoredQuery { Id = 1, Name = "DistinctPairs", Sql = "SELECT DISTINCTROW A, B FROM Pairs" } });
                using (AccessConnection connection = new AccessConnection(db.ConnectionString))
                {
                    connection.Open();
                    Assert.Equal(new[] { "1", "0" }, Column(Run(connection, "SELECT * FROM DistinctPairs"), "A"));
                }
            }
        }

        [Fact]
        public void OrderByNamesSelectListColumnsByPositionOrAlias()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Assert.Equal(new[] { "Ann", "Cid", "Bob", "Dee" }, Column(Run(connection, "SELECT Name AS N, Balance FROM Customers ORDER BY 2 DESC"), "N"));
                Assert.Equal(new[] { "Dee", "Cid", "Bob", "Ann" }, Column(Run(connection, "SELECT Name AS N FROM Customers ORDER BY N DESC"), "N"));
            }
        }

        [Fact]
        public void AggregatesByGroup()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                AccessDataReader groups = Run(connection, "SELECT City, COUNT(*) AS N, SUM(Balance) AS Total, MAX(Name) AS Last FROM Customers WHERE City IS NOT NULL GROUP BY City ORDER BY City");
                Assert.True(groups.Read());
                Assert.Equal(new object[] { "Lyon", 1, 40m, "Bob" }, new[] { groups[0], groups[1], groups[2], groups[3] });
                Assert.True(groups.Read());
                Assert.Equal(new object[] { "Paris", 2, 370m, "Cid" }, new[] { groups[0], groups[1], groups[2], groups[3] });
                Assert.False(groups.Read());
                groups.Close();
                Assert.Equal(new[] { "4" }, Column(Run(connection, "SELECT COUNT(*) AS N FROM Customers"), "N"));
                Assert.Equal(new[] { "0" }, Column(Run(connection, "SELECT COUNT(City) AS N FROM Customers WHERE Id > 3"), "N"));
                Assert.Equal(new[] { "Paris" }, Column(Run(connection, "SELECT City FROM Customers GROUP BY City HAVING COUNT(*) > 1"), "City"));
            }
        }

        [Fact]
        public void MaxRowsLimitsEveryResult()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString + ";MaxRows=3"))
            {
                connection.Open();
                Assert.Equal(3, Column(Run(connection, "SELECT Name FROM Customers"), "Name").Count);
                Assert.Equal(2, Column(Run(connection, "SELECT Name FROM Customers LIMIT 2"), "Name").Count);
            }
        }

        [Fact]
        public void WhereNullsAndLikeFollowSqlRules()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Assert.Equal(new[] { "Dee" }, Column(Run(connection, "SELECT Name FROM Customers WHERE City IS NULL"), "Name"));
                Assert.Equal(new[] { "Ann", "Bob", "Cid" }, Column(Run(connection, "SELECT Name FROM Customers WHERE NOT City = 'Rome' ORDER BY Name"), "Name"));
                Assert.Equal(new[] { "Bob" }, Column(Run(connection, "SELECT Name FROM Customers WHERE City LIKE 'l%'"), "Name"));
            }
        }

        [Fact]
        public void InsertUpdateDeleteWithParameters()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "INSERT INTO Customers (Name, City, Balance) VALUES (@name, @city, @balance)",
                    new AccessParameter("@name", "Eve"), new AccessParameter("@city", "Nice"), new AccessParameter("@balance", 75.5m)).Close();
                Assert.Equal(new[] { "5" }, Column(Run(connection, "SELECT Id FROM Customers WHERE Name = 'Eve'"), "Id"));

                Run(connection, "UPDATE Customers SET City = @city WHERE Name = @name",
                    new AccessParameter("@city", "Lyon"), new AccessParameter("@name", "Eve")).Close();
                Assert.Equal(new[] { "Bob", "Eve" }, Column(Run(connection, "SELECT Name FROM Customers WHERE City = 'Lyon' ORDER BY Name"), "Name"));

                Run(connection, "DELETE FROM Customers WHERE City = @city", new AccessParameter("@city", "Lyon")).Close();
                Assert.Equal(new[] { "Ann", "Cid", "Dee" }, Column(Run(connection, "SELECT Name FROM Customers ORDER BY Name"), "Name"));
            }
        }

        [Fact]
        public void UpdateWorksOutValuesThatNameColumnsOnEachRow()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "UPDATE Customers SET Balance = Balance + @add, Name = Name + 'x' WHERE City = 'Paris'", new AccessParameter("@add", 5)).Close();
                Assert.Equal(new[] { "255", "40", "125", "0" }, Column(Run(connection, "SELECT Balance FROM Customers ORDER BY Id"), "Balance"));
                Assert.Equal(new[] { "Annx", "Bob", "Cidx", "Dee" }, Column(Run(connection, "SELECT Name FROM Customers ORDER BY Id"), "Name"));
            }
        }

        [Fact]
        public void DateParametersAndUnknownNames()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "UPDATE Customers SET City = @when WHERE Id = 4", new AccessParameter("@when", new DateTime(2026, 12, 1))).Close();
                Assert.Equal(new[] { "12/01/2026 00:00:00" }, Column(Run(connection, "SELECT City FROM Customers WHERE Id = 4"), "City"));
                Assert.Equal("Table or view with name 'Suppliers' does not exist.", Assert.ThrowsAny<Exception>(() => Run(connection, "INSERT INTO Suppliers (Id) VALUES (1)")).Message);
                Assert.Equal("Unknown column: Colour", Assert.ThrowsAny<Exception>(() => Run(connection, "INSERT INTO Customers (Name, Colour) VALUES ('Eve', 'red')")).Message);
            }
        }

        [Fact]
        public void InsertFromASubSelect()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "INSERT INTO Orders (OrderId, CustomerId, Amount) SELECT Id, Id, Balance FROM Customers WHERE City = 'Paris'").Close();
                Assert.Equal(new[] { "1", "3", "10" }, Column(Run(connection, "SELECT OrderId FROM Orders ORDER BY OrderId"), "OrderId"));
            }
        }

        [Fact]
        public void UpdateAndDeleteFromASubSelectMatchRowsByKey()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "CREATE TABLE Changes (Id INT, Balance MONEY)").Close();
                Run(connection, "INSERT INTO Changes (Id, Balance) VALUES (1, 11.25)").Close();
                Run(connection, "INSERT INTO Changes (Id, Balance) VALUES (3, 33)").Close();
                Run(connection, "UPDATE Customers (Id, Balance) SELECT Id, Balance FROM Changes").Close();
                Assert.Equal(new[] { "11.25", "40", "33", "0" }, Column(Run(connection, "SELECT Balance FROM Customers ORDER BY Id"), "Balance"));

                Run(connection, "DELETE FROM Customers SELECT Id FROM Changes").Close();
                Assert.Equal(new[] { "Bob", "Dee" }, Column(Run(connection, "SELECT Name FROM Customers ORDER BY Id"), "Name"));
            }
        }

        [Fact]
        public void ViewBatchResultWritesTheColumnsOfAShortRow()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                AccessFileDataAccess access = (AccessFileDataAccess)connection.X().BD().GetNext();
                EvdeFen.Sql.IResultSet customers = access.SELECT("Customers", new RtR<string[]> { new[] { "*", null } });
                Type type = typeof(AccessFileDataAccess).GetNestedType("ViewResultSet", System.Reflection.BindingFlags.NonPublic);
                object view = Activator.CreateInstance(type, connection.X().vY(), customers);
                type.GetMethod("NotifyResult").Invoke(view, new object[] { null, new object[] { 5, "Eve" } });
                System.Collections.Hashtable info = (System.Collections.Hashtable)connection.X().h()["LastResultInfo"];
                Assert.Equal("True", info["Success"]);
                Assert.Equal("Eve", info["Name"]);
                Assert.True(info.ContainsKey("City"));
            }
        }

        [Fact]
        public void CreateAndDropTable()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                Run(connection, "CREATE TABLE Notes (NoteId LONG AUTOINCREMENT, Body TEXT(20), Done BOOL)").Close();
                Run(connection, "INSERT INTO Notes (Body, Done) VALUES ('hello', 1)").Close();
                Assert.Equal(new[] { "hello" }, Column(Run(connection, "SELECT Body FROM Notes WHERE Done = 1"), "Body"));
                Assert.Equal(3, connection.GetSchema("Tables").Rows.Count);

                Run(connection, "DROP TABLE Notes").Close();
                Assert.Equal(2, connection.GetSchema("Tables").Rows.Count);
            }
        }

        [Fact]
        public void GetSchemaCollections()
        {
            using (AccessFixture db = new AccessFixture())
            using (AccessConnection connection = new AccessConnection(db.ConnectionString))
            {
                connection.Open();
                DataTable tables = connection.GetSchema("Tables");
                Assert.Equal(new[] { "Customers", "Orders" }, new[] { (string)tables.Rows[0]["TABLE_NAME"], (string)tables.Rows[1]["TABLE_NAME"] });
                Assert.Single(connection.GetSchema("Tables", new[] { null, null, "orders" }).Rows);
                Assert.Equal(7, connection.GetSchema("Columns").Rows.Count);
                DataTable views = connection.GetSchema("Views");
                Assert.Equal("BigSpenders", views.Rows[0]["TABLE_NAME"]);
                DataTable columns = connection.GetSchema("Columns", new[] { null, null, "Customers" });
                Assert.Equal(4, columns.Rows.Count);
                Assert.Equal("Name", columns.Rows[1]["COLUMN_NAME"]);
                DataTable keys = connection.GetSchema("PrimaryKeys", new[] { null, null, "Customers" });
                Assert.Equal("Id", keys.Rows[0]["COLUMN_NAME"]);
                DataTable foreignKeys = connection.GetSchema("ForeignKeys", new[] { null, null, "Orders" });
                Assert.Equal("CustomerId", foreignKeys.Rows[0]["COLUMN_NAME"]);
                Assert.Equal("Customers", foreignKeys.Rows[0]["REFERENCED_TABLE_NAME"]);
                DataTable indexes = connection.GetSchema("Indexes", new[] { null, null, "Orders" });
                Assert.Equal("ByCustomer", indexes.Rows[0]["INDEX_NAME"]);
            }
        }

        [Fact]
        public void ConnectionStringBuilderParsesAndWrites()
        {
            AccessConnectionStringBuilder builder = new AccessConnectionStringBuilder("Data Source='C:\\db\\a;b.mdb';Readonly=true;MaxRows=5");
            Assert.Equal("C:\\db\\a;b.mdb", builder.DataSource);
            Assert.True(builder.Readonly);
            Assert.Equal(5, builder.MaxRows);
            builder.MaxRows = 10;
            AccessConnectionStringBuilder copy = new AccessConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal(10, copy.MaxRows);
            Assert.Equal("C:\\db\\a;b.mdb", copy.DataSource);
        }
    }
}
