using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.MicrosoftProject;
using System.Linq;
using EvdeFen.Sql;
using Stubs.Project;
using Xunit;
using ProjectDataConnectionBase = global::cos210O.ProjectDataConnectionBase;
using ProjectActionOperation = global::cos210O.ProjectActionOperation;

namespace BackEnd.Tests.cos210O {
  /// <summary>One test per job of part 007 (Project Server REST).</summary>
  public class ProjectJobTests : IDisposable {
    private readonly ProjectFixture f = new ProjectFixture();

    public void Dispose() {
      f.Dispose();
    }

    [Fact]
    public void OpenWithCookieSignIn_TestConnection() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(ConnectionState.Open, conn.State);
        conn.TestConnection();
      }
      Assert.Contains("POST /sites/pwa/_forms/default.aspx?wa=wsignin1.0", f.Server.Requests);
      Assert.Contains("GET /sites/pwa/_api/ProjectServer/Projects?$select=Id&$skip=0&$top=1", f.Server.Requests);
    }

    [Fact]
    public void CookieSignIn_TenMinutesBeforeItsExpiry_SignsInOnceMoreAndMovesTheExpiryOn() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        conn.TestConnection();
        int signIns = f.Server.Requests.Count(r => r.Contains("_forms/default.aspx"));
        ((ProjectDataConnectionBase)conn.DataConnection).SetConnectionProperty("_persist_expires", (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 60000 + 10).ToString());
        conn.TestConnection();
        conn.TestConnection();
        Assert.Equal(signIns + 1, f.Server.Requests.Count(r => r.Contains("_forms/default.aspx")));
      }
    }

    [Fact]
    public void OpenWithOAuthToken_TestConnection() {
      using (MicrosoftProjectConnection conn = f.Open("URL=" + f.Server.Url + ";AuthScheme=OAuth;OAuthAccessToken=" + f.Server.AccessToken)) {
        conn.TestConnection();
      }
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("_forms/default.aspx"));
      Assert.Contains("GET /sites/pwa/_api/ProjectServer/Projects?$select=Id&$skip=0&$top=1", f.Server.Requests);
    }

    /// <summary>Runs the statement as the command does once the licence check has passed and returns its one row.</summary>
    private static Dictionary<string, string> ExecOne(MicrosoftProjectConnection conn, string sql, params object[] nameValues) {
      IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
      IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql))), Values(nameValues), 0);
      Assert.True(result.Next());
      Dictionary<string, string> row = new Dictionary<string, string>();
      ColumnInfo[] columns = result.GetMetadata();
      for (int i = 0; i < columns.Length; i++) row[columns[i].GetColumnName()] = Convert.ToString(result.GetValue(i));
      Assert.False(result.Next());
      return row;
    }

    [Fact]
    public void OpenWithOAuth_GetAndRefreshTheToken_ThroughTheTokenServiceBehindTheProxy() {
      string thumbprint;
      using (AccessControlService acs = f.StartTokenService(out thumbprint)) {
        string oauth = "URL=" + f.Server.Url + ";AuthScheme=OAuth;OAuthClientId=" + acs.ClientId + ";OAuthClientSecret=" + acs.ClientSecret + ";CallbackURL=" + acs.CallbackUrl +
          ";ProxyServer=127.0.0.1;ProxyPort=" + acs.Port + ";ProxyExceptions=127.0.0.1;SSLServerCert=" + thumbprint;
        Dictionary<string, string> token, refreshed;
        using (MicrosoftProjectConnection conn = f.Open(oauth)) {
          token = ExecOne(conn, "EXEC GetOAuthAccessToken Verifier = @verifier", "verifier", acs.IssueCode());
          refreshed = ExecOne(conn, "EXEC RefreshOAuthAccessToken OAuthRefreshToken = @token", "token", token["OAuthRefreshToken"]);
        }
        using (MicrosoftProjectConnection conn = f.Open(oauth + ";OAuthAccessToken=" + refreshed["OAuthAccessToken"])) {
          conn.TestConnection();
        }
        Assert.NotEqual(token["OAuthAccessToken"], refreshed["OAuthAccessToken"]);
        Assert.Equal("3599", refreshed["ExpiresIn"]);
        Assert.All(acs.Requests, r => Assert.Equal("POST /" + f.Server.Realm + "/tokens/OAuth/2", r));
        Dictionary<string, string>[] forms = acs.Forms.ToArray();
        Assert.Equal("authorization_code", forms[0]["grant_type"]);
        Assert.Equal(acs.ClientId + "@" + f.Server.Realm, forms.Last()["client_id"]);
        Assert.Equal(f.Server.ResourcePrincipal + "/" + new Uri(f.Server.Url).Authority + "/sites/pwa@" + f.Server.Realm, forms.Last()["resource"]);
      }
      Assert.Contains("GET /sites/pwa/_vti_bin/client.svc/", f.Server.Requests);
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("_forms/default.aspx"));
    }

    [Fact]
    public void SignInProcedures_GiveTheCookiesAndTheAuthorizationUrlOnASignedInConnection() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.StartsWith("FedAuth=", ExecOne(conn, "EXEC GetOnlineCookies")["cookie"]);
        // The realm comes from the site's challenge to an empty bearer header, cookie or not.
        string url = ExecOne(conn, "EXEC GetOAuthAuthorizationURL CallbackURL = 'http://127.0.0.1/cb'")["URL"];
        Assert.StartsWith(f.Server.Url + "_layouts/15/OAuthAuthorize.aspx?client_id=", url);
      }
      Assert.Contains("GET /sites/pwa/_vti_bin/client.svc/", f.Server.Requests);
    }

    [Fact]
    public void GetSchema_ListsTablesAndViews() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        DataTable tables = conn.GetSchema("Tables");
        DataTable views = conn.GetSchema("Views");
        List<string> tableNames = tables.Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToList();
        List<string> viewNames = views.Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]).ToList();
        Assert.Contains("Projects", tableNames);
        Assert.Contains("TimeSheetLines", tableNames);
        Assert.Contains("Tasks_Calendar", viewNames);
        Assert.DoesNotContain("Projects", viewNames);
        Assert.All(tables.Rows.Cast<DataRow>(), r => Assert.Equal("TABLE", r["TABLE_TYPE"]));
        Assert.Contains(conn.GetSchema("Columns").Rows.Cast<DataRow>(), r => (string)r["TABLE_NAME"] == "Tasks_Calendar");
        List<string> procedures = conn.GetSchema("Procedures").Rows.Cast<DataRow>().Select(r => (string)r["SPECIFIC_NAME"]).ToList();
        Assert.Contains("CheckOut", procedures);
        Assert.Contains("Publish", procedures);
        Assert.DoesNotContain("SYS_ACTIVATELICENSE", procedures);
        // The foreign keys of every table and view, or of the one named.
        Func<DataTable, string[]> keys = t => t.Rows.Cast<DataRow>().Select(r => r["TABLE_NAME"] + "." + r["COLUMN_NAME"] + ">" + r["REFERENCED_TABLE_NAME"] + "." + r["REFERENCED_COLUMN_NAME"]).ToArray();
        Assert.Equal(new[] { "TimeSheets.PeriodId>TimeSheetPeriods.Id", "TimeSheetLines.PeriodId>TimeSheetPeriods.Id", "StageDetailPages.StageId>Stages.Id" }, keys(conn.GetSchema("ForeignKeys")));
        Assert.Equal(new[] { "StageDetailPages.StageId>Stages.Id" }, keys(conn.GetSchema("ForeignKeys", new[] { null, null, "StageDetailPages" })));
      }
    }

    /// <summary>Runs the SELECT as the command does once the licence check has passed, and reads it.</summary>
    private static List<string> Select(MicrosoftProjectConnection conn, string sql, string column, params object[] nameValues) {
      IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
      IResultSet results = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(sql))), Values(nameValues), 0);
      List<string> values = new List<string>();
      using (MicrosoftProjectDataReader reader = new MicrosoftProjectDataReader(results, "Projects", 0)) {
        while (reader.Read()) values.Add(Convert.ToString(reader[column]));
      }
      return values;
    }

    internal static QueryParameterCollection Values(params object[] nameValues) {
      QueryParameterCollection values = new QueryParameterCollection();
      for (int i = 0; i + 1 < nameValues.Length; i += 2) values.Add(new QueryParameter((string)nameValues[i], nameValues[i + 1]));
      return values;
    }

    [Fact]
    public void Select_TurnsSqlIntoODataAndPages() {
      f.Server.Add("Projects", "Name", "Canal", "IsCheckedOut", false);
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn("PageSize=2"))) {
        Assert.Equal(new[] { "Bridge", "Tunnel", "Canal" }, Select(conn, "SELECT Id, Name FROM Projects", "Name"));
        Assert.Equal(new[] { "Tunnel" }, Select(conn, "SELECT Name FROM Projects WHERE Name = 'Tunnel'", "Name"));
        Assert.Equal(new[] { "Tunnel", "Canal", "Bridge" }, Select(conn, "SELECT Name FROM Projects ORDER BY Name DESC", "Name"));
        Assert.Equal(new[] { "3" }, Select(conn, "SELECT COUNT(*) FROM Projects", "COUNT"));
      }
      Assert.Contains(f.Server.Requests, r => r.Contains("$orderby=Name desc"));
      Assert.Contains("GET /sites/pwa/_api/ProjectServer/Projects?$select=Id,Name&$skip=0&$top=2", f.Server.Requests);
      Assert.Contains("GET /sites/pwa/_api/ProjectServer/Projects?$select=Id,Name&$skip=2&$top=2", f.Server.Requests);
      Assert.Contains(f.Server.Requests, r => r.Contains("$filter=Name eq 'Tunnel'"));
    }

    [Fact]
    public void Select_LikeWithAQuoteInThePattern_FiltersOnTheWholeText() {
      f.Server.Add("Projects", "Name", "O'Hare Link");
      f.Server.Add("Projects", "Name", "Oslo Ring");
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(new[] { "O'Hare Link" }, Select(conn, "SELECT Name FROM Projects WHERE Name LIKE 'O''Hare%'", "Name"));
      }
    }

    [Fact]
    public void Select_FromATableBelowProjects_IsSlicedByProject() {
      string tunnel = (string)f.Server.Sets["Projects"][1]["Id"];
      f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId);
      f.Server.Add("Tasks", "Name", "Deck", "ProjectId", f.ProjectId);
      f.Server.Add("Tasks", "Name", "Bore", "ProjectId", tunnel);
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(new[] { "Piers", "Deck", "Bore" }, Select(conn, "SELECT Name FROM Tasks", "Name"));
        Assert.Equal(new[] { "Bore" }, Select(conn, "SELECT Name FROM Tasks WHERE ProjectId = @p", "Name", "p", tunnel));
      }
      Assert.Single(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects?$select=Id"));
      Assert.Equal(2, f.Server.Requests.Count(r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects(guid'" + tunnel + "')/Tasks?")));
      Assert.Single(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Tasks?"));
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        // Each row carries the key of the parent it was read below, not its own id.
        Assert.Equal(new[] { f.ProjectId, f.ProjectId, tunnel }, Select(conn, "SELECT ProjectId FROM Tasks", "ProjectId"));
        // A navigation view is read below both its parents; a single navigation answers with one entity.
        string calendar = (string)f.Server.Add("Calendars", "Name", "Standard")["Id"];
        f.Server.Sets["Tasks"][2]["CalendarId"] = calendar;
        Assert.Equal(new[] { "Standard" }, Select(conn, "SELECT Name FROM Tasks_Calendar WHERE ProjectId = @p", "Name", "p", tunnel));
        Assert.Equal(new[] { (string)f.Server.Sets["Tasks"][2]["Id"] }, Select(conn, "SELECT TaskId FROM Tasks_Calendar WHERE ProjectId = @p", "TaskId", "p", tunnel));
      }
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects(guid'" + tunnel + "')/Tasks(guid'" + f.Server.Sets["Tasks"][2]["Id"] + "')/Calendar"));
    }

    [Fact]
    public void Views_HaveTheColumnsOfTheirEntitySets_NavigationViewsTheirIdAndNameBesideTheParentKeys() {
      string task = (string)f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId)["Id"];
      string assignment = (string)f.Server.Add("Assignments", "ProjectId", f.ProjectId, "TaskId", task, "Work", "8h")["Id"];
      f.Server.Add("Events", "Id", 7, "Name", "ProjectPublished", "SourceName", "Projects");
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Func<string, string[]> columns = t => conn.GetSchema("Columns", new[] { null, null, t }).Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToArray();
        Assert.Equal(new[] { "Id", "Name", "SourceName" }, columns("Events"));
        Assert.Equal(new[] { "Id", "Start", "Finish", "Work", "PercentWorkComplete", "Notes", "ProjectId" }, columns("Assignments"));
        Assert.Equal(new[] { "Id", "ProjectId", "TaskId" }, columns("Tasks_Assignments"));
        Assert.Equal(new[] { "Id", "Name", "ProjectId", "AssignmentId" }, columns("Assignment_Task"));
        Assert.Equal(new[] { "ProjectPublished" }, Select(conn, "SELECT * FROM Events", "Name"));
        Assert.Equal(new[] { "8h" }, Select(conn, "SELECT Work FROM Assignments", "Work"));
        Assert.Equal(new[] { assignment }, Select(conn, "SELECT * FROM Tasks_Assignments", "Id"));
        Assert.Equal(new[] { "Piers" }, Select(conn, "SELECT Name FROM Assignment_Task", "Name"));
      }
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Tasks(guid'" + task + "')/Assignments?"));
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Assignments(guid'" + assignment + "')/Task?"));
    }

    [Fact]
    public void Count_BesideOtherColumnsIsTheRowCount_OverASlicedTableOneCount() {
      string tunnel = (string)f.Server.Sets["Projects"][1]["Id"];
      f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId);
      f.Server.Add("Tasks", "Name", "Bore", "ProjectId", tunnel);
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(new[] { "2", "2" }, Select(conn, "SELECT Name, COUNT(*) FROM Projects", "COUNT"));
        Assert.Equal(new[] { "2" }, Select(conn, "SELECT Name, COUNT(*) FROM Projects LIMIT 1 OFFSET 1", "COUNT"));
        Assert.Equal(new[] { "2" }, Select(conn, "SELECT COUNT(*) FROM Tasks", "COUNT"));
        // Criteria tested here count too.
        f.Server.Sets["Projects"][0]["StartDate"] = "2026-01-05T00:00:00";
        Assert.Equal(new[] { "1" }, Select(conn, "SELECT COUNT(*) FROM Projects WHERE StartDate IS NULL", "COUNT"));
      }
    }

    [Fact]
    public void Select_CriteriaTheServiceCannotFilter_AreEvaluatedHere() {
      f.Server.Add("Projects", "Name", "Canal", "IsCheckedOut", false, "StartDate", "2026-03-01T00:00:00");
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(new[] { "Bridge", "Tunnel" }, Select(conn, "SELECT Name FROM Projects WHERE StartDate IS NULL", "Name"));
        Assert.Equal(new[] { "Canal" }, Select(conn, "SELECT Name FROM Projects WHERE StartDate IS NOT NULL AND Name = 'Canal'", "Name"));
        Assert.Equal(new[] { "Tunnel" }, Select(conn, "SELECT Name FROM Projects WHERE StartDate IS NULL LIMIT 1 OFFSET 1", "Name"));
        Exception unknown = Assert.ThrowsAny<Exception>(() => Select(conn, "SELECT Name FROM Projects WHERE Colour = 'red'", "Name"));
        Assert.Equal("Column 'Colour' does not exist.", unknown.Message);
      }
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Projects?$select=") && r.Contains("$filter=Name eq 'Canal'"));
    }

    [Fact]
    public void ReportingSchema_ListsItsViewsAndColumnsAndReadsThem() {
      f.Server.Add("ProjectData/Projects", "ProjectId", f.ProjectId, "ProjectName", "Bridge", "ProjectCost", 1200.5m);
      f.Server.Add("ProjectData/Projects", "ProjectId", Guid.NewGuid().ToString(), "ProjectName", "Tunnel", "ProjectCost", 80m);
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn("Schema=odataV1"))) {
        conn.TestConnection();
        Assert.Empty(conn.GetSchema("Tables").Rows);
        Assert.Equal("Projects", Assert.Single(conn.GetSchema("Views").Rows.Cast<DataRow>())["TABLE_NAME"]);
        DataTable columns = conn.GetSchema("Columns", new[] { null, null, "Projects" });
        Assert.Equal(new[] { "ProjectId", "ProjectName", "ProjectCost" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToArray());
        Assert.Equal(new[] { "Bridge" }, Select(conn, "SELECT ProjectName FROM Projects WHERE ProjectCost > 100", "ProjectName"));
      }
      Assert.Contains("GET /sites/pwa/_api/ProjectData/Projects?$select=ProjectId&$skip=0&$top=1", f.Server.Requests);
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectData/Projects?$select=ProjectName&$filter=ProjectCost gt 100"));
    }

    [Fact]
    public void Update_OfAProject_ChecksOutWritesTheDraftPublishesAndChecksIn() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("UPDATE Projects SET Name = 'Bridge 2' WHERE Id = @id"))), Values("id", f.ProjectId), 0);
        Assert.Equal(1, result.GetRowsAffected());
      }
      string project = "/sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')";
      List<string> writes = f.Server.Requests.Where(r => !r.StartsWith("GET") && r.Contains("ProjectServer")).ToList();
      Assert.Equal(new[] { "POST " + project + "/checkOut()", "PATCH " + project + "/Draft", "POST " + project + "/Draft/publish(false)", "POST " + project + "/Draft/checkIn(true)" }, writes);
      Assert.Equal("Bridge 2", f.Server.Find("Projects", f.ProjectId)["Name"]);
      Assert.Equal(false, f.Server.Find("Projects", f.ProjectId)["IsCheckedOut"]);
    }

    [Fact]
    public void BatchInsert_FromATemporaryTable_WritesEachRowInOneCheckOut() {
      f.Server.Sets["Tasks"] = new List<Dictionary<string, object>>();
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        foreach (string name in new[] { "Piers", "Deck" }) {
          access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO Tasks#TEMP (ProjectId, Name) VALUES (@p, @n)"))), Values("p", f.ProjectId, "n", name), 0);
        }
        IResultSet batch = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO Tasks (ProjectId, Name) SELECT ProjectId, Name FROM Tasks#TEMP"))), null, 0);
        Assert.Equal(2, batch.GetRowsAffected());
        // A table outside any project takes its batch the same way, without a check-out.
        f.Server.Sets["EnterpriseResources"] = new List<Dictionary<string, object>>();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO EnterpriseResources#TEMP (Name, Email) VALUES ('Ann', 'ann@contoso.example')"))), null, 0);
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO EnterpriseResources (Name, Email) SELECT Name, Email FROM EnterpriseResources#TEMP"))), null, 0);
      }
      Assert.Equal("ann@contoso.example", Assert.Single(f.Server.Sets["EnterpriseResources"])["Email"]);
      Assert.Equal(new[] { "Piers", "Deck" }, f.Server.Sets["Tasks"].Select(t => (string)t["Name"]).ToArray());
      Assert.All(f.Server.Sets["Tasks"], t => Assert.Equal(f.ProjectId, t["ProjectId"]));
      string project = "/sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')";
      List<string> writes = f.Server.Requests.Where(r => !r.StartsWith("GET") && r.Contains("ProjectServer")).ToList();
      Assert.Equal(new[] { "POST " + project + "/checkOut()", "POST " + project + "/Draft/Tasks", "POST " + project + "/Draft/Tasks", "POST " + project + "/Draft/publish(false)", "POST " + project + "/Draft/checkIn(true)", "POST /sites/pwa/_api/ProjectServer/EnterpriseResources" }, writes);
    }

    [Fact]
    public void BatchUpdateAndDelete_FromATemporaryTable() {
      string piers = (string)f.Server.Add("Tasks", "Name", "Piers", "ProjectId", f.ProjectId)["Id"];
      string deck = (string)f.Server.Add("Tasks", "Name", "Deck", "ProjectId", f.ProjectId)["Id"];
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO Tasks#TEMP (ProjectId, Id, Name) VALUES (@p, @id, 'Piers 2')"))), Values("p", f.ProjectId, "id", piers), 0);
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("UPDATE Tasks (ProjectId, Id, Name) SELECT ProjectId, Id, Name FROM Tasks#TEMP"))), null, 0);
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO Tasks#TEMP (ProjectId, Id) VALUES (@p, @id)"))), Values("p", f.ProjectId, "id", deck), 0);
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("DELETE FROM Tasks SELECT ProjectId, Id FROM Tasks#TEMP"))), null, 0);
      }
      Assert.Equal("Piers 2", Assert.Single(f.Server.Sets["Tasks"])["Name"]);
      string project = "/sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')";
      Assert.Contains("PATCH " + project + "/Draft/Tasks(guid'" + piers + "')", f.Server.Requests);
      Assert.Contains("DELETE " + project + "/Draft/Tasks(guid'" + deck + "')", f.Server.Requests);
      Assert.Equal(false, f.Server.Find("Projects", f.ProjectId)["IsCheckedOut"]);
    }

    [Fact]
    public void WritesToTimeSheetLines_GoBelowThePeriodsTimeSheetWithoutACheckOut() {
      f.Server.Add("TimeSheets", "PeriodId", f.PeriodId, "Name", "My Timesheet");
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO TimeSheetLines (PeriodId, TaskName) VALUES (@per, 'Piers')"))), Values("per", f.PeriodId), 0);
        string line = (string)Assert.Single(f.Server.Sets["TimeSheetLines"])["Id"];
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("UPDATE TimeSheetLines SET Comment = 'done' WHERE Id = @id AND PeriodId = @per"))), Values("id", line, "per", f.PeriodId), 0);
        Assert.Equal(new[] { "done" }, Select(conn, "SELECT Comment FROM TimeSheetLines", "Comment"));
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("DELETE FROM TimeSheetLines WHERE Id = @id AND PeriodId = @per"))), Values("id", line, "per", f.PeriodId), 0);
      }
      Assert.Empty(f.Server.Sets["TimeSheetLines"]);
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/TimeSheetPeriods(guid'" + f.PeriodId + "')/TimeSheet/Lines", f.Server.Requests);
      Assert.DoesNotContain(f.Server.Requests, r => r.Contains("checkOut()"));
    }

    [Fact]
    public void InsertAndDelete_OfAResource() {
      f.Server.Sets["EnterpriseResources"] = new List<Dictionary<string, object>>();
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        IResultSet inserted = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO EnterpriseResources (Name, Email) VALUES ('Ann', 'ann@contoso.example')"))), null, 0);
        Assert.Equal(1, inserted.GetRowsAffected());
        Dictionary<string, object> ann = Assert.Single(f.Server.Sets["EnterpriseResources"]);
        Assert.Equal("ann@contoso.example", ann["Email"]);
        IResultSet deleted = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("DELETE FROM EnterpriseResources WHERE Id = @id"))), Values("id", ann["Id"]), 0);
        Assert.Equal(1, deleted.GetRowsAffected());
      }
      Assert.Empty(f.Server.Sets["EnterpriseResources"]);
      Assert.Contains(f.Server.Requests, r => r.StartsWith("DELETE /sites/pwa/_api/ProjectServer/EnterpriseResources(guid'"));
    }

    [Fact]
    public void GetSchema_ListsColumnsFromTheServiceMetadata() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        DataTable projects = conn.GetSchema("Columns", new[] { null, null, "Projects" });
        Dictionary<string, DataRow> byName = projects.Rows.Cast<DataRow>().ToDictionary(r => (string)r["COLUMN_NAME"]);
        Assert.Equal(new[] { "Id", "Name", "Description", "IsCheckedOut", "StartDate", "FinishDate", "PercentComplete" }, byName.Keys.ToArray());
        Assert.True((bool)byName["Id"]["IS_KEY"]);
        Assert.Equal((int)DbType.Guid, byName["Id"]["DATA_TYPE"]);
        Assert.Equal(255, byName["Name"]["COLUMN_SIZE"]);
        // A table below a parent gets the parent's key as a column; the one timesheet of a period has the period's key as its own.
        DataTable lines = conn.GetSchema("Columns", new[] { null, null, "TimeSheetLines" });
        Assert.Equal(new[] { "Id", "TaskName", "ProjectName", "Comment", "PeriodId" }, lines.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToArray());
        DataRow sheetKey = conn.GetSchema("Columns", new[] { null, null, "TimeSheets" }).Rows[0];
        Assert.Equal("PeriodId", sheetKey["COLUMN_NAME"]);
        Assert.True((bool)sheetKey["IS_KEY"]);
      }
      Assert.Single(f.Server.Requests, r => r == "GET /sites/pwa/_api/$metadata");
    }

    [Fact]
    public void ProjectActions_CheckOutPublishCheckInThroughTheirScripts() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        foreach (string exec in new[] { "EXEC CheckOut ProjectId = '{0}'", "EXEC Publish ProjectId = '{0}', CheckIn = 'false'", "EXEC CheckIn ProjectId = '{0}', Force = 'false'" }) {
          IResultSet result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser(string.Format(exec, f.ProjectId)))), null, 0);
          Assert.True(result.Next());
          Assert.Equal("true", result.GetValue(Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "Success")));
          Assert.False(result.Next());
        }
      }
      Assert.Contains("POST /sites/pwa/_api/contextinfo", f.Server.Requests);
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/checkOut()", f.Server.Requests);
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Draft/publish(false)", f.Server.Requests);
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/Projects(guid'" + f.ProjectId + "')/Draft/checkIn(false)", f.Server.Requests);
      Assert.Equal(false, f.Server.Find("Projects", f.ProjectId)["IsCheckedOut"]);
    }

    [Fact]
    public void InsertIntoStages_AddsTheStage() {
      string phase = (string)f.Server.Sets["Phases"][0]["Id"];
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO Stages (Name, LinkedPhase, LinkedWorkflowStatusPage, LinkedProjectDetailPages) VALUES ('Plan', @ph, 'w1', 'a,b')"))), Values("ph", phase), 0);
      }
      Dictionary<string, object> stage = Assert.Single(f.Server.Sets["Stages"]);
      Assert.Equal("Plan", stage["Name"]);
      Assert.Equal(phase, stage["PhaseId"]);
      Assert.Equal(2, ((object[])stage["ProjectDetailPages"]).Length);
      Assert.Contains("POST /sites/pwa/_api/ProjectServer/Stages/Add()", f.Server.Requests);
      // Read back, the links come from the expanded entities.
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        Assert.Equal(new[] { phase }, Select(conn, "SELECT LinkedPhase FROM Stages", "LinkedPhase"));
        // An UPDATE of a link column points the stage at another entity.
        string other = (string)f.Server.Add("Phases", "Name", "Build")["Id"];
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("UPDATE Stages SET LinkedPhase = @ph WHERE Id = @id"))), Values("ph", other, "id", stage["Id"]), 0);
        Assert.Equal(new[] { other }, Select(conn, "SELECT LinkedPhase FROM Stages", "LinkedPhase"));
      }
      Assert.Contains(f.Server.Requests, r => r.StartsWith("GET /sites/pwa/_api/ProjectServer/Stages?") && r.Contains("$expand=Phase"));
    }

    [Fact]
    public void InsertIntoTimeSheets_CreatesThePeriodsTimeSheet_WhichIsReadAndUpdatedThere() {
      using (MicrosoftProjectConnection conn = f.Open(f.CookieSignIn())) {
        IDataAccess access = ((ProjectDataConnectionBase)conn.DataConnection).Bq();
        access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("INSERT INTO TimeSheets (PeriodId) VALUES (@period)"))), Values("period", f.PeriodId), 0);
        Assert.Equal(f.PeriodId, Assert.Single(f.Server.Sets["TimeSheets"])["PeriodId"]);
        Assert.Equal(new[] { "My Timesheet" }, Select(conn, "SELECT Name FROM TimeSheets", "Name"));
        IResultSet updated = access.ExecuteQuery(access.CreateStatement(new SQLQuery(new SqlParser("UPDATE TimeSheets SET Comments = 'done' WHERE PeriodId = @period"))), Values("period", f.PeriodId), 0);
        Assert.Equal(1, updated.GetRowsAffected());
      }
      Assert.Equal("done", f.Server.Sets["TimeSheets"][0]["Comments"]);
      string sheet = "/sites/pwa/_api/ProjectServer/TimeSheetPeriods(guid'" + f.PeriodId + "')";
      Assert.Contains("POST " + sheet + "/createTimeSheet()", f.Server.Requests);
      Assert.Contains("PATCH " + sheet + "/TimeSheet", f.Server.Requests);
    }

    /// <summary>The designer's view of one property of the builder.</summary>
    private sealed class DesignerContext : System.ComponentModel.ITypeDescriptorContext {
      public System.ComponentModel.PropertyDescriptor Property;
      public System.ComponentModel.IContainer Container { get { return null; } }
      public object Instance { get { return null; } }
      public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return Property; } }
      public void OnComponentChanged() { }
      public bool OnComponentChanging() { return true; }
      public object GetService(Type serviceType) { return null; }
    }

    [Fact]
    public void ConnectionStringBuilder_InTheDesigner_OffersChoicesInCatalogueOrder() {
      MicrosoftProjectConnectionStringBuilder builder = new MicrosoftProjectConnectionStringBuilder("URL=" + f.Server.Url);
      System.ComponentModel.PropertyDescriptor scheme = System.ComponentModel.TypeDescriptor.GetProperties(builder)["AuthScheme"];
      var choices = scheme.Converter.GetStandardValues(new DesignerContext { Property = scheme }).Cast<string>().ToArray();
      Assert.Equal(new[] { "Auto", "SharePointOnlineCookies", "OAuth", "ADFS", "OKTA", "OneLogin" }, choices);
      var sorted = new MicrosoftProjectConnectionStringBuilderPropertySorter().GetProperties(new DesignerContext(), builder, null);
      List<string> names = sorted.Cast<System.ComponentModel.PropertyDescriptor>().Select(p => p.Name).ToList();
      Assert.True(names.IndexOf("AuthCookie") < names.IndexOf("URL"));
      Assert.True(names.IndexOf("URL") < names.IndexOf("Verbosity"));
    }

    [Fact]
    public void ConnectionStringBuilder_RoundTripsTheSettings() {
      MicrosoftProjectConnectionStringBuilder builder = new MicrosoftProjectConnectionStringBuilder("URL=" + f.Server.Url + ";User=u@x;Schema=ODataV1;Pagesize=50");
      Assert.Equal(f.Server.Url, builder.URL);
      Assert.Equal("ODataV1", builder.Schema);
      Assert.Equal(50, builder.Pagesize);
      builder.Readonly = true;
      MicrosoftProjectConnectionStringBuilder copy = new MicrosoftProjectConnectionStringBuilder(builder.ConnectionString);
      Assert.True(copy.Readonly);
      Assert.Equal("u@x", copy.User);
      Assert.Throws<ArgumentException>(() => builder["NoSuchSetting"] = "1");
    }
  }
}
