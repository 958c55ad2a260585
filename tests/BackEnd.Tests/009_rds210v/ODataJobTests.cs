using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.OData;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.rds210v {
  /// <summary>One test per job of part 009 (OData), each from right behind the licence check.</summary>
  public class ODataJobTests : IDisposable {
    /// <summary>
    /// Each test gets its own fixture, and Dispose tears it down.
    /// </summary>
    private readonly ODataFixture f = new ODataFixture();

    public void Dispose() {
      f.Dispose();
    }

    /// <summary>
    /// Collects the Name column of every row. The using closes the reader even if a read throws.
    /// </summary>
    private static List<string> Names(ODataCommand cmd) {
      List<string> names = new List<string>();
      using (ODataDataReader r = cmd.ExecuteReader())
        while (r.Read())
          names.Add(r.GetString("Name"));
      return names;
    }

    [Fact]
    public void OpenIsRefusedWithoutLicence_ThenTestConnectionTransactionCloseAndClearPoolRunBehindIt() {
      ODataConnection refused = new ODataConnection(f.ConnectionString());
      // The refusal may arrive wrapped, so the inner exception is checked when there is one.
      Exception e = Assert.ThrowsAny<Exception>(() => refused.Open());
      Assert.IsType<System.ComponentModel.LicenseException>(e.InnerException ?? e);
      Assert.Equal(ConnectionState.Closed, refused.State);

      ODataConnection conn = f.Connect();
      List<StateChangeEventArgs> changes = new List<StateChangeEventArgs>();
      // The handler is attached after the connection is made, so only Close should raise an event.
      conn.StateChange += (s, a) => changes.Add(a);
      conn.TestConnection();
      Assert.Contains("GET /odata/", f.Service.Requests);
      ODataTransaction tx = conn.BeginTransaction(IsolationLevel.ReadCommitted);
      tx.Commit();
      // A transaction that has already been committed cannot be committed again.
      Assert.Throws<InvalidOperationException>(() => tx.Commit());
      conn.Close();
      Assert.Equal(ConnectionState.Closed, conn.State);
      Assert.Equal(ConnectionState.Closed, changes.Single().CurrentState);

      // The pool entry is added by hand so ClearPool has something to remove.
      CDataODataConnectionPool.getInstance().add(conn.connectionString, conn.ConnString);
      ODataConnection.ClearPool(conn);
      Assert.Null(CDataODataConnectionPool.getInstance().find(conn.connectionString));
    }

    [Fact]
    public void SelectPushesWhereOrderByAndLimitAndFollowsPages() {
      ODataConnection conn = f.Connect();
      ODataCommand cmd = conn.CreateCommand();
      cmd.CommandText = "SELECT Name, Age FROM People WHERE City = @city AND Age > 20 ORDER BY Age DESC LIMIT 2";
      cmd.Parameters.Add("@city", "Oslo");
      Assert.Equal(new[] { "Eve", "Cid" }, Names(cmd));
      string get = Uri.UnescapeDataString(f.Service.Requests.Last());
      // The parameter value and both conditions must reach the service as $filter, not be applied
      // after fetching. The URL is passed as the failure message.
      Assert.True(get.Contains("$filter=(City eq 'Oslo' and Age gt 20)"), get);
      Assert.Contains("$orderby=Age desc", get);
      Assert.Contains("$top=2", get);

      // With pages of 2 over 5 rows, the reads take pages of 2, 2 and 1, which is 3 requests.
      f.Service.MaxPageSize = 2;
      int before = f.Service.Requests.Count;
      Assert.Equal(5, Names(new ODataCommand("SELECT * FROM People ORDER BY Id", conn)).Count);
      Assert.Equal(3, f.Service.Requests.Count - before);

      ODataConnection client = f.Connect("UseClientSidePaging=true;Pagesize=2");
      // In Id order, OFFSET 1 skips Ann and LIMIT 3 keeps the next three rows.
      Assert.Equal(new[] { "Bob", "Cid", "Dee" }, Names(new ODataCommand("SELECT Name FROM People ORDER BY Id LIMIT 3 OFFSET 1", client)));
      // COUNT(*) comes back as a long, so 5L.
      Assert.Equal(5L, new ODataCommand("SELECT COUNT(*) FROM People", conn).ExecuteScalar());
    }

    [Fact]
    public void InsertUpdateDeleteAndAdapterUpdate() {
      ODataConnection conn = f.Connect();
      ODataCommand insert = new ODataCommand("INSERT INTO People (Name, Age, City) VALUES ('Fay', 30, 'Kyiv')", conn);
      Assert.Equal(1, insert.ExecuteNonQuery());
      // Two Oslo rows are over 40, and both end up in Bern (Cid and Eve below).
      Assert.Equal(2, new ODataCommand("UPDATE People SET City = 'Bern' WHERE City = 'Oslo' AND Age > 40", conn).ExecuteNonQuery());
      Assert.Equal(new[] { "Cid", "Eve" }, Names(new ODataCommand("SELECT Name FROM People WHERE City = 'Bern' ORDER BY Name", conn)));
      // Id 6 is the row inserted above. Removing it brings the set back to 5 rows.
      Assert.Equal(1, new ODataCommand("DELETE FROM People WHERE Id = 6", conn).ExecuteNonQuery());
      Assert.Equal(5, f.Service.Sets["People"].Rows.Count);

      ODataDataAdapter adapter = new ODataDataAdapter("SELECT Id, Name, Age FROM People", conn);
      adapter.UpdateCommand = new ODataCommand("UPDATE People SET Age = @Age WHERE Id = @Id", conn);
      adapter.UpdateCommand.Parameters.Add(new ODataParameter("@Age", null) { SourceColumn = "Age" });
      adapter.UpdateCommand.Parameters.Add(new ODataParameter("@Id", null) { SourceColumn = "Id" });
      adapter.DeleteCommand = new ODataCommand("DELETE FROM People WHERE Id = @Id", conn);
      // A deleted row's current values cannot be read, so the delete binds the Original version of
      // Id.
      adapter.DeleteCommand.Parameters.Add(new ODataParameter("@Id", null) { SourceColumn = "Id", SourceVersion = DataRowVersion.Original });
      DataTable table = new DataTable();
      adapter.Fill(table);
      Assert.Equal(5, table.Rows.Count);
      table.Rows[0]["Age"] = 35;
      // One modified row and one deleted row: Update returns 2, and RowUpdating fires once for
      // each.
      table.Rows[3].Delete();
      int updating = 0;
      adapter.RowUpdating += (s, a) => updating++;
      Assert.Equal(2, adapter.Update(table));
      Assert.Equal(2, updating);
      Assert.Equal(35, f.Service.Sets["People"].Rows.First(r => (int)r["Id"] == 1)["Age"]);
      Assert.Equal(4, f.Service.Sets["People"].Rows.Count);

      table.Rows[0]["Age"] = 36;
      table.Rows[1]["Age"] = 28;
      // In ADO.NET, an UpdateBatchSize of 0 means no size limit. Here it sends both updates
      // through $batch.
      adapter.UpdateBatchSize = 0;
      Assert.Equal(2, adapter.Update(table));
      Assert.Contains("POST /odata/$batch", f.Service.Requests);
      Assert.Equal(28, f.Service.Sets["People"].Rows.First(r => (int)r["Id"] == 2)["Age"]);
    }

    [Fact]
    public void GetSchemaListsTablesColumnsProceduresParametersAndIndexes() {
      ODataConnection conn = f.Connect();
      // The table order is checked, not just the names.
      Assert.Equal(new[] { "People", "Orders" }, conn.GetSchema("Tables").Rows.Cast<DataRow>().Select(r => (string)r["TableName"]));
      // The third restriction is the table name.
      DataTable columns = conn.GetSchema("Columns", new[] { null, null, "Orders" });
      Assert.Equal(new[] { "OrderId", "Amount", "Placed" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
      Assert.True((bool)columns.Rows[0]["IsKey"]);
      Assert.Equal("Decimal", columns.Rows[1]["SystemDataType"]);
      DataTable procs = conn.GetSchema("Procedures");
      Assert.Contains("PeopleOlderThan", procs.Rows.Cast<DataRow>().Select(r => (string)r["ProcedureName"]));
      Assert.Contains("CreateAssociation", procs.Rows.Cast<DataRow>().Select(r => (string)r["ProcedureName"]));
      DataTable pars = conn.GetSchema("ProcedureParameters", new[] { null, null, "AddYears" });
      Assert.Equal(new[] { "Years", "City" }, pars.Rows.Cast<DataRow>().Select(r => (string)r["ColumnName"]));
      DataTable indexes = conn.GetSchema("Indexes", new[] { null, null, "People" });
      Assert.Equal("Id", indexes.Rows.Cast<DataRow>().Single()["ColumnName"]);
    }

    [Fact]
    public void StoredProceduresRunServiceOperationsAndBuiltIns() {
      string oauth = "http://127.0.0.1:" + f.Service.Port + "/oauth/";
      // The OAuth endpoints are on the fixture's local service port.
      ODataConnection conn = f.Connect("OAuthAccessTokenURL=" + oauth + "token;OAuthAuthorizationURL=" + oauth + "authorize;OAuthClientId=client;OAuthClientSecret=secret");
      ODataCommand func = new ODataCommand("PeopleOlderThan", conn) { CommandType = CommandType.StoredProcedure };
      func.Parameters.Add("@Age", 40);
      Assert.Equal(new[] { "Cid", "Eve" }, Names(func));
      // AddYears returns the number of rows it changed, as a string. Ann goes from 34 to 35.
      Assert.Equal("3", new ODataCommand("EXEC AddYears Years = 1, City = 'Oslo'", conn).ExecuteScalar());
      Assert.Equal(35, f.Service.Sets["People"].Rows.First(r => (int)r["Id"] == 1)["Age"]);

      new ODataCommand("EXEC CreateAssociation FromTable = 'People', FromId = 1, ToNavigationProperty = 'Orders', ToId = 2", conn).ExecuteNonQuery();
      Assert.Equal(f.Service.Url + "Orders(2)", new ODataCommand("EXEC ListAssociations FromTable = 'People', FromId = 1, NavigationProperty = 'Orders'", conn).ExecuteScalar());
      new ODataCommand("EXEC RemoveAssociation FromTable = 'People', FromId = 1, ToNavigationProperty = 'Orders', ToId = 2", conn).ExecuteNonQuery();
      Assert.Empty(f.Service.Links["People(1)/Orders"]);
      Assert.Equal("Customer", new ODataCommand("EXEC ListNavigationProperties TableName = 'Orders'", conn).ExecuteScalar());
      Assert.Equal("Ann", new ODataCommand("EXEC Search Url = 'People?$filter=Id eq 1&$select=Name'", conn).ExecuteScalar());

      object token = new ODataCommand("EXEC GetOAuthAccessToken GrantType = 'client_credentials'", conn).ExecuteScalar();
      Assert.Equal(f.Service.IssuedAccessToken, token);
      ODataCommand refresh = new ODataCommand("RefreshOAuthAccessToken", conn) { CommandType = CommandType.StoredProcedure };
      refresh.Parameters.Add("@OAuthRefreshToken", f.Service.IssuedRefreshToken);
      object refreshed = refresh.ExecuteScalar();
      Assert.Equal(f.Service.IssuedAccessToken, refreshed);
      // A refresh must issue a token that differs from the first one.
      Assert.NotEqual(token, refreshed);
      // The callback URL is percent-encoded inside redirect_uri.
      Assert.Equal(oauth + "authorize?response_type=code&client_id=client&redirect_uri=http%3A%2F%2F127.0.0.1%2Fcb",
        new ODataCommand("EXEC GetOAuthAuthorizationURL CallbackURL = 'http://127.0.0.1/cb'", conn).ExecuteScalar());

      // CSRF is required from here on, so the token is fetched before the DELETE runs.
      f.Service.RequireCsrf = true;
      using (ODataDataReader r = new ODataCommand("EXEC GetSAPCSRFToken", conn).ExecuteReader()) {
        Assert.True(r.Read());
        Assert.Equal(f.Service.CsrfToken, r.GetString("CSRFToken"));
      }
      Assert.Equal(1, new ODataCommand("DELETE FROM Orders WHERE OrderId = 1", conn).ExecuteNonQuery());
    }

    [Fact]
    public void ProviderFactoryConnectionStringBuilderAndEditors() {
      ODataProviderFactory factory = ODataProviderFactory.Instance;
      ODataConnectionStringBuilder builder = (ODataConnectionStringBuilder)factory.CreateConnectionStringBuilder();
      // The quoted URL keeps its semicolon, and a key written with spaces is still recognised. The
      // round trip through ConnectionString must keep the quoting.
      builder.ConnectionString = "URL='http://127.0.0.1:1/svc;x';User=ann;Use Client Side Paging=true";
      Assert.Equal("http://127.0.0.1:1/svc;x", builder.URL);
      Assert.Equal("ann", builder.User);
      Assert.Equal("http://127.0.0.1:1/svc;x", new ODataConnectionStringBuilder(builder.ConnectionString).URL);

      System.ComponentModel.PropertyDescriptorCollection sorted = new ODataConnectionStringBuilderPropertySorter().GetProperties(new NoServices(), builder, null);
      Assert.Equal("URL", sorted[0].Name);
    }

    /// <summary>
    /// Every service lookup returns null, so the sorter runs with no designer host.
    /// </summary>
    private sealed class NoServices : System.ComponentModel.ITypeDescriptorContext {
      public System.ComponentModel.IContainer Container { get { return null; } }
      public object Instance { get { return null; } }
      public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return null; } }
      public object GetService(Type serviceType) { return null; }
      public void OnComponentChanged() { }
      public bool OnComponentChanging() { return true; }
    }
  }
}
