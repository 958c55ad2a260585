using System;
using System.Data;
using System.Data.CData.MicrosoftProject;
using EvdeFen.Sql;
using Xunit;
using ProjectDataConnectionBase = global::cos210O.ProjectDataConnectionBase;
using OperationContext = global::cos210O.OperationContext;
using OperationItem = global::cos210O.OperationItem;
using AuthenticationSetup = global::cos210O.AuthenticationSetup;
using ProjectActionOperation = global::cos210O.ProjectActionOperation;
using AddStageOperation = global::cos210O.AddStageOperation;
using CreateTimeSheetOperation = global::cos210O.CreateTimeSheetOperation;
using Uz = global::cos210O.Uz;
using RetryableException = global::cos210O.RetryableException;

namespace BackEnd.Tests.cos210O {
  /// <summary>The licence check, the sign-in and the rules the project actions rest on.</summary>
  public class ProjectRuleTests : IDisposable {
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test gets its own fixture and
    /// server state, and Dispose tears it down.
    /// </summary>
    private readonly ProjectFixture f = new ProjectFixture();

    public void Dispose() {
      f.Dispose();
    }

    /// <summary>
    /// Each call builds a new context that holds the connection's data connection under
    /// "connection" before the operation runs.
    /// </summary>
    private static OperationItem[] Run(MicrosoftProjectConnection conn, object operation, OperationItem input) {
      OperationContext context = new OperationContext();
      context.Ph("connection", conn.DataConnection);
      return context.PI(operation, input);
    }

    [Fact]
    public void LicenceCheck_RefusesCommandsRuntimeKeysAndOemKeys() {
      using (MicrosoftProjectConnection conn = new MicrosoftProjectConnection(f.CookieSignIn("OEMKey=DataSync_ABC"))) {
        MicrosoftProjectCommand cmd = conn.CreateCommand();
        cmd.CommandText = "SELECT Name FROM Projects";
        Exception refused = Assert.ThrowsAny<Exception>(() => cmd.ExecuteReader());
        Assert.Contains("No valid license", refused.Message);
        Assert.False(conn.CheckRuntimeLicense);
        Assert.Equal("", conn.RuntimeLicense);
      }
      Assert.ThrowsAny<Exception>(() => new MicrosoftProjectConnection(f.CookieSignIn(), "any-runtime-key"));
      // The licence refusal must come before any project read reaches the server.
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("/Projects?"));
    }

    [Fact]
    public void SignIn_WrongPasswordOrUrlWithoutScheme_FailsBeforeAnyCall() {
      using (MicrosoftProjectConnection conn = f.Open("URL=" + f.Server.Url + ";User=" + f.Server.User + ";Password=wrong")) {
        Exception e = Assert.ThrowsAny<Exception>(() => conn.TestConnection());
        Assert.Contains("Sign-in failed", e.Message);
      }
      using (MicrosoftProjectConnection conn = f.Open("URL=" + f.Server.Url.Substring("http://".Length) + ";User=u;Password=p")) {
        Exception e = Assert.ThrowsAny<Exception>(() => conn.TestConnection());
        Assert.Contains("prefixed with either 'http:' or 'https:'", e.Message);
      }
      // Both sign-in failures must be raised before any _api/ request is sent.
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("_api/"));
    }

    [Fact]
    public void CheckOut_OfAProjectCheckedOutElsewhere_ForcesACheckInAndAsksForARetry() {
      // The project is marked as checked out on the server, as if someone else held it.
      f.Server.Find("Projects", f.ProjectId)["IsCheckedOut"] = true;
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        OperationItem input = new OperationItem();
        input.RF("operationname", "CheckOut");
        input.RF("ProjectId", f.ProjectId);
        Assert.Throws<RetryableException>(() => Run(conn, new ProjectActionOperation(), input));
      }
      // The operation forces a check-in of the draft and then throws RetryableException, leaving
      // the project checked in so a retry can succeed.
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Draft/checkIn(true)", f.Server.Requests);
      Assert.Equal(false, f.Server.Find("Projects", f.ProjectId)["IsCheckedOut"]);
    }

    [Fact]
    public void Actions_OfAMissingProject_ReportTheServerMessage() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        OperationItem input = new OperationItem();
        input.RF("operationname", "Publish");
        // A new random Guid matches no project on the server, so the server's not-found message
        // has to reach the caller.
        input.RF("ProjectId", Guid.NewGuid().ToString());
        Uz e = Assert.Throws<Uz>(() => Run(conn, new ProjectActionOperation(), input));
        Assert.Contains("Cannot find resource for the request", e.Message);
        // A script that names an operation the part does not have fails with the part's error and the script's name.
        Uz unknown = Assert.Throws<Uz>(() => Execute(conn, "EXEC SYS_CLEARMETADATACACHE CacheType = 'All'"));
        Assert.StartsWith("SYS_CLEARMETADATACACHE.RSB: ", unknown.Message);
        Assert.Contains("coreClearMetadataCache", unknown.Message);
      }
    }

    /// <summary>
    /// This goes through the data access layer instead of a command, so EXEC scripts and temporary
    /// tables can be used.
    /// </summary>
    private static IResultSet Execute(MicrosoftProjectConnection conn, string sql, params object[] nameValues) {
      IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
      return access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql))), ProjectJobTests.Values(nameValues), 0);
    }

    [Fact]
    public void OAuth_TokenServiceWithAnotherCertificateOrWrongSecret_GivesNoToken() {
      string thumbprint;
      using (global::Stubs.Project.AccessControlService acs = f.StartTokenService(out thumbprint)) {
        string oauth = "URL=" + f.Server.Url + ";AuthScheme=OAuth;OAuthClientId=" + acs.ClientId + ";CallbackURL=" + acs.CallbackUrl +
          ";ProxyServer=127.0.0.1;ProxyPort=" + acs.Port + ";ProxyExceptions=127.0.0.1";
        using (MicrosoftProjectConnection conn = f.Open(oauth + ";OAuthClientSecret=" + acs.ClientSecret + ";SSLServerCert=" + new string('0', 40))) {
          Assert.ThrowsAny<Exception>(() => { Execute(conn, "EXEC GetOAuthAccessToken Verifier = @v", "v", acs.IssueCode()); });
        }
        // When the pinned certificate is not the service's, the exchange fails before any request
        // reaches the token service.
        Assert.Empty(acs.Requests);
        using (MicrosoftProjectConnection conn = f.Open(oauth + ";OAuthClientSecret=wrong;SSLServerCert=" + thumbprint)) {
          Exception e = Assert.ThrowsAny<Exception>(() => { Execute(conn, "EXEC GetOAuthAccessToken Verifier = @v", "v", acs.IssueCode()); });
          Assert.Contains("401", e.Message);
        }
        // The wrong secret does reach the service, exactly once, and comes back as a 401.
        Assert.Single(acs.Requests);
      }
    }

    [Fact]
    public void BatchInsert_RowsOfTwoProjectsOrWithoutATemporaryTable_AreRefused() {
      // The fixture's second project stands in for a different project than f.ProjectId.
      string tunnel = (string)f.Server.Sets["Projects"][1]["Id"];
      // Tasks starts empty, so the emptiness check at the end shows that neither refused insert
      // wrote a row.
      f.Server.Sets["Tasks"] = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        // The temporary table has not been filled yet, so the batch is refused.
        Exception none = Assert.ThrowsAny<Exception>(() => { Execute(conn, "INSERT INTO Tasks (ProjectId, Name) SELECT ProjectId, Name FROM Tasks#TEMP"); });
        // The message may be carried by the inner exception, so both are searched.
        Assert.Contains("holds no rows", none.Message + (none.InnerException == null ? "" : none.InnerException.Message));
        Execute(conn, "INSERT INTO Tasks#TEMP (ProjectId, Name) VALUES (@p, 'Piers')", "p", f.ProjectId);
        Execute(conn, "INSERT INTO Tasks#TEMP (ProjectId, Name) VALUES (@p, 'Bore')", "p", tunnel);
        Exception two = Assert.ThrowsAny<Exception>(() => { Execute(conn, "INSERT INTO Tasks (ProjectId, Name) SELECT ProjectId, Name FROM Tasks#TEMP"); });
        Assert.Contains("should be the same", two.Message + (two.InnerException == null ? "" : two.InnerException.Message));
      }
      Assert.Empty(f.Server.Sets["Tasks"]);
      // Both refusals come before any check-out, so no project is left checked out.
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("checkOut()"));
    }

    [Fact]
    public void Slicer_LeavesQueriesWhoseProjectIsGivenByTheConnection() {
      string tunnel = (string)f.Server.Sets["Projects"][1]["Id"];
      f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId);
      f.Server.Add("Tasks", "Name", "Bore", "ProjectId", tunnel);
      // ProjectId in the connection string names the only project read, so no project list is
      // requested.
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn("ProjectId=" + tunnel))) {
        IResultSet rows = Execute(conn, "SELECT Name FROM Tasks");
        Assert.True(rows.Next());
        Assert.Equal("Bore", rows.GetValue(0));
        Assert.False(rows.Next());
      }
      Assert.DoesNotContain(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects?"));
    }

    [Fact]
    public void Slicer_OrdersAndLimitsTheRowsOfAllParentsTogether_TakesParentsFromIn_AndPassesOverAParentWithoutTheEntity() {
      string tunnel = (string)f.Server.Sets["Projects"][1]["Id"];
      f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId, "PercentComplete", 50);
      f.Server.Add("Tasks", "Name", "Deck", "ProjectId", f.ProjectId, "PercentComplete", 5);
      f.Server.Add("Tasks", "Name", "Bore", "ProjectId", tunnel, "PercentComplete", 20);
      string week2 = (string)f.Server.Add("TimeSheetPeriods", "Name", "Week 2")["Id"];
      f.Server.Add("TimeSheets", "PeriodId", week2, "Name", "Second");
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        // Rows of both projects are sorted together: Deck 5, Bore 20, Piers 50. OFFSET 1 skips
        // Deck, and LIMIT 2 returns Bore, then Piers.
        IResultSet rows = Execute(conn, "SELECT Name FROM Tasks ORDER BY PercentComplete LIMIT 2 OFFSET 1");
        Assert.True(rows.Next());
        Assert.Equal("Bore", rows.GetValue(0));
        Assert.True(rows.Next());
        Assert.Equal("Piers", rows.GetValue(0));
        Assert.False(rows.Next());
        // ProjectId IN (...) names the projects read.
        IResultSet listed = Execute(conn, "SELECT Name FROM Tasks WHERE ProjectId IN (@t)", "t", tunnel);
        Assert.True(listed.Next());
        Assert.Equal("Bore", listed.GetValue(0));
        Assert.False(listed.Next());
        // Week 1 has no timesheet: its read is not found, and the other period's is still read.
        IResultSet sheets = Execute(conn, "SELECT Name FROM TimeSheets");
        Assert.True(sheets.Next());
        Assert.Equal("Second", sheets.GetValue(0));
        Assert.False(sheets.Next());
      }
    }

    [Fact]
    public void StagesAddAndCreateTimeSheet_RefuseMissingOrOtherColumns() {
      Uz missing = Assert.Throws<Uz>(() => new AddStageOperation(new SqlParser("INSERT INTO Stages (Name, LinkedPhase) VALUES ('a', 'b')").GetInsert().GetColumns()));
      Assert.Contains("are required", missing.Message);
      Uz other = Assert.Throws<Uz>(() => new CreateTimeSheetOperation(new SqlParser("INSERT INTO TimeSheets (PeriodId, Name) VALUES ('x', 'y')").GetInsert().GetColumns()));
      Assert.Contains("ProjectId, PeriodId", other.Message);
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        OperationItem input = new OperationItem();
        AuthenticationSetup.a(input, (ProjectDataConnectionBase)conn.DataConnection);
        // Building the operation with only ProjectId succeeds, and the missing PeriodId is
        // reported only when it runs.
        Uz noPeriod = Assert.Throws<Uz>(() => Run(conn, new CreateTimeSheetOperation(new SqlParser("INSERT INTO TimeSheets (ProjectId) VALUES ('x')").GetInsert().GetColumns()), input));
        Assert.Contains("'PeriodId' is required", noPeriod.Message);
      }
      // None of the refusals created a timesheet.
      Assert.Empty(f.Server.Sets["TimeSheets"]);
    }
  }
}
