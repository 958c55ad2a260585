using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.CData.OData;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.rds210v {
  /// <summary>The rules, branches and error paths the OData jobs rest on.</summary>
  public class ODataRuleTests : IDisposable {
    private readonly ODataFixture f = new ODataFixture();

    public void Dispose() {
      f.Dispose();
    }

    private static List<string> Names(ODataConnection conn, string sql) {
      List<string> names = new List<string>();
      using (ODataDataReader r = new ODataCommand(sql, conn).ExecuteReader())
        while (r.Read())
          names.Add(r.GetString("Name"));
      return names;
    }

    [Fact]
    public void EveryLicenceKeyIsRefused() {
      // The constructor that takes a runtime key refuses at construction, before any Open.
      Assert.ThrowsAny<LicenseException>(() => new ODataConnection(f.ConnectionString(), "ANY-RUNTIME-KEY"));
      foreach (string extra in new[] { "OEMKey=DataSync_TRIAL", "RTK=ANY-RUNTIME-KEY" }) {
        ODataConnection conn = new ODataConnection(f.ConnectionString(extra));
        Exception e = Assert.ThrowsAny<Exception>(() => conn.Open());
        Assert.IsType<LicenseException>(e.InnerException ?? e);
        // The free row limit stays at -1 after each refused open.
        Assert.Equal(-1, conn.connectionImplementation.FREE_ROW_LIMIT);
      }
      ODataConnection behind = f.Connect();
      Assert.ThrowsAny<CDataException>(() => new ODataCommand("EXEC SYS_ACTIVATELICENSE ProductKey = 'X'", behind).ExecuteNonQuery());
      // The only requests that reached the service are $metadata fetches. Neither the refused
      // opens nor the activation procedure sent anything else.
      Assert.Empty(f.Service.Requests.Where(r => !r.StartsWith("GET /odata/$metadata")));
    }

    [Fact]
    public void WhereClauseFormsBecomeFiltersTheServiceApplies() {
      // This adds a row with an apostrophe and a null Age, used by the quoting and null cases
      // below.
      f.Service.Add("People", "Name", "O'Hara", "Age", null, "City", "Cork");
      ODataConnection conn = f.Connect();
      Assert.Equal(new[] { "Ann", "Cid", "Eve" }, Names(conn, "SELECT Name FROM People WHERE City LIKE 'Os%' ORDER BY Name"));
      Assert.Equal(new[] { "Bob" }, Names(conn, "SELECT Name FROM People WHERE Name LIKE '%ob'"));
      // Inside the LIKE pattern, '' is a single literal apostrophe.
      Assert.Equal(new[] { "O'Hara" }, Names(conn, "SELECT Name FROM People WHERE Name LIKE '%''%'"));
      Assert.Equal(new[] { "Bob", "Dee" }, Names(conn, "SELECT Name FROM People WHERE City IN ('Rome', 'Lima') ORDER BY Name"));
      Assert.Equal(new[] { "O'Hara" }, Names(conn, "SELECT Name FROM People WHERE Age IS NULL"));
      // Here, = NULL matches the same row as IS NULL.
      Assert.Equal(new[] { "O'Hara" }, Names(conn, "SELECT Name FROM People WHERE Age = NULL"));
      Assert.Equal(new[] { "Ann", "Bob" }, Names(conn, "SELECT Name FROM People WHERE Age BETWEEN 27 AND 34 ORDER BY Name"));
      Assert.Equal(new[] { "Bob", "Dee" }, Names(conn, "SELECT Name FROM People WHERE NOT City = 'Oslo' AND Age IS NOT NULL ORDER BY Name"));
      // AND binds tighter than OR: Age < 20 OR (Age > 50 AND City = 'Oslo').
      Assert.Equal(new[] { "Dee", "Eve" }, Names(conn, "SELECT Name FROM People WHERE Age < 20 OR Age > 50 AND City = 'Oslo' ORDER BY Name"));
      Assert.Equal(new[] { "O'Hara" }, Names(conn, "SELECT Name FROM [People] WHERE [Name] = 'O''Hara'"));
      // The Placed column is compared with a date string. Only order 2 passes both conditions.
      using (ODataDataReader r = new ODataCommand("SELECT OrderId, Placed FROM Orders WHERE Placed > '2021-03-15' AND Amount >= 99", conn).ExecuteReader()) {
        Assert.True(r.Read());
        Assert.Equal(2, r.GetInt32(0));
        Assert.Equal(new DateTime(2021, 4, 2, 11, 30, 0), r.GetDateTime(1));
        Assert.False(r.Read());
      }
    }

    [Fact]
    public void BadStatementsFailWithTheProvidersException() {
      ODataConnection conn = f.Connect();
      Assert.Contains("No table named Nobody", Assert.Throws<CDataException>(() => new ODataCommand("SELECT * FROM Nobody", conn).ExecuteReader()).Message);
      Assert.Contains("No column named Height", Assert.Throws<CDataException>(() => new ODataCommand("SELECT Height FROM People", conn).ExecuteReader()).Message);
      Assert.Contains("@city", Assert.Throws<CDataException>(() => new ODataCommand("SELECT * FROM People WHERE City = @city", conn).ExecuteReader()).Message);
      Assert.Throws<CDataException>(() => new ODataCommand("SELECT * FROM People WHERE", conn).ExecuteReader());
      Assert.Throws<CDataException>(() => new ODataCommand("INSERT INTO People (Name, Age) VALUES ('X')", conn).ExecuteNonQuery());
      // A missing row surfaces the service's 404 in the message.
      Assert.Contains("404", Assert.Throws<CDataException>(() => new ODataCommand("DELETE FROM People WHERE Id = 99", conn).ExecuteNonQuery()).Message);
      // An unopened connection gives InvalidOperationException, not CDataException.
      Assert.Throws<InvalidOperationException>(() => new ODataCommand("SELECT * FROM People", new ODataConnection(f.ConnectionString())).ExecuteReader());
    }

    [Fact]
    public void TheTablesScriptListsFunctionsAsViewsUnlessTurnedOff() {
      DataTable views = f.Connect().GetSchema("Views");
      Assert.Equal("PeopleOlderThan", views.Rows.Cast<DataRow>().Single()["TableName"]);
      Assert.Equal("VIEW", views.Rows[0]["TableType"]);
      Assert.Empty(f.Connect("StoredProceduresAsViews=false").GetSchema("Views").Rows);
    }

    [Fact]
    public void UpdatesUseMergeForOldVersionsAndSendTheETag() {
      ODataConnection v3 = f.Connect("ODataVersion=3.0");
      new ODataCommand("UPDATE People SET Age = 40 WHERE Id = 1", v3).ExecuteNonQuery();
      Assert.Contains("MERGE /odata/People(1)", f.Service.Requests);
      ODataConnection etags = f.Connect("UseEtags=true");
      int before = f.Service.Requests.Count;
      new ODataCommand("UPDATE People SET Age = 41 WHERE Id = 1", etags).ExecuteNonQuery();
      // With ETags on, the row is fetched first for its ETag, and then the PATCH is sent.
      Assert.Equal(new[] { "GET /odata/People(1)", "PATCH /odata/People(1)" }, f.Service.Requests.Skip(before));
      Assert.Equal(41, f.Service.Sets["People"].Rows[0]["Age"]);
      // After the two updates above, @version is 3.
      Assert.Equal(3, f.Service.Sets["People"].Rows[0]["@version"]);
    }

    [Fact]
    public void AFailedBatchChangesNothing() {
      ODataConnection conn = f.Connect();
      ODataDataAdapter adapter = new ODataDataAdapter("SELECT Id, Age FROM People", conn) { UpdateBatchSize = 0 };
      adapter.DeleteCommand = new ODataCommand("DELETE FROM People WHERE Id = @Id", conn);
      adapter.DeleteCommand.Parameters.Add(new ODataParameter("@Id", null) { SourceColumn = "Id", SourceVersion = DataRowVersion.Original });
      DataTable table = new DataTable();
      adapter.Fill(table);
      table.Rows[0].Delete();
      table.Rows[1].Delete();
      // Removing the second row on the server makes one of the two deletes fail. The count of 4 (5
      // minus the row removed by hand) and Id 1 still first show the other delete was not applied
      // either.
      f.Service.Sets["People"].Rows.RemoveAt(1);
      Assert.ThrowsAny<Exception>(() => adapter.Update(table));
      Assert.Equal(4, f.Service.Sets["People"].Rows.Count);
      Assert.Equal(1, f.Service.Sets["People"].Rows[0]["Id"]);
    }

    [Fact]
    public void CommandBuilderCommandsChangeOnlyRowsTheServerStillHolds() {
      ODataConnection conn = f.Connect();
      ODataDataAdapter adapter = (ODataDataAdapter)ODataProviderFactory.Instance.CreateDataAdapter();
      adapter.SelectCommand = new ODataCommand("SELECT Id, Name, Age FROM People", conn);
      ODataCommandBuilder builder = (ODataCommandBuilder)ODataProviderFactory.Instance.CreateCommandBuilder();
      builder.DataAdapter = adapter;
      DataTable table = new DataTable();
      adapter.Fill(table);
      table.Rows[0]["Age"] = 60;
      // The new row's Id is null and is left for the service to assign.
      table.Rows.Add(null, "Gus", 70);
      Assert.Equal(2, adapter.Update(table));
      Assert.Equal(60, f.Service.Sets["People"].Rows[0]["Age"]);
      Assert.Equal("Gus", f.Service.Sets["People"].Rows.Last()["Name"]);

      // After the server-side change, the builder's UPDATE matches no row, so it throws
      // DBConcurrencyException and Age stays 27.
      f.Service.Sets["People"].Rows[1]["Name"] = "Robert";
      table.Rows[1]["Age"] = 28;
      Assert.Throws<DBConcurrencyException>(() => adapter.Update(table));
      Assert.Equal(27, f.Service.Sets["People"].Rows[1]["Age"]);
    }

    [Fact]
    public void PagesAreRequestedAsRowsAreReadAndNotAfterTheReaderCloses() {
      f.Service.MaxPageSize = 2;
      ODataConnection conn = f.Connect();
      int before = f.Service.Requests.Count;
      using (ODataDataReader r = new ODataCommand("SELECT Name FROM People ORDER BY Id", conn).ExecuteReader()) {
        // ExecuteReader fetches only the first page. The third Read is what requests the second
        // page.
        Assert.Equal(1, f.Service.Requests.Count - before);
        Assert.True(r.Read());
        Assert.True(r.Read());
        Assert.Equal(1, f.Service.Requests.Count - before);
        Assert.True(r.Read());
        Assert.Equal("Cid", r.GetString(0));
        Assert.Equal(2, f.Service.Requests.Count - before);
      }
      // Closing the reader does not fetch the remaining page.
      Assert.Equal(2, f.Service.Requests.Count - before);
    }

    [Fact]
    public void RowLimitAndReaderRules() {
      f.Service.MaxPageSize = 2;
      ODataConnection conn = f.Connect();
      // A limit of 3 caps the result even across pages of 2, and a smaller LIMIT in the query
      // wins.
      conn.connectionImplementation.FREE_ROW_LIMIT = 3;
      Assert.Equal(3, Names(conn, "SELECT Name FROM People").Count);
      Assert.Equal(2, Names(conn, "SELECT Name FROM People LIMIT 2").Count);

      // CloseConnection makes disposing the reader also close the connection, which is checked
      // after the block.
      using (ODataDataReader r = new ODataCommand("SELECT Id, Name, City FROM People WHERE Id = 1", conn).ExecuteReader(CommandBehavior.CloseConnection)) {
        Assert.True(r.HasRows);
        // GetValue before the first Read throws.
        Assert.Throws<InvalidOperationException>(() => r.GetValue(0));
        Assert.True(r.Read());
        Assert.Equal(typeof(int), r.GetFieldType(0));
        Assert.Equal(1, r.GetInt32(0));
        // Column lookup by name ignores case.
        Assert.Equal("Ann", r["name"]);
        Assert.Throws<IndexOutOfRangeException>(() => r.GetOrdinal("Height"));
        Assert.False(r.Read());
      }
      Assert.Equal(ConnectionState.Closed, conn.State);
    }
  }
}
