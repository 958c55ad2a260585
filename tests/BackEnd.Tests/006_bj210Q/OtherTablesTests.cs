using System;
using System.Linq;
using bj210Q;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    /// <summary>The other tables of EndpointConfiguration, read and written through their scripts (Tables/TableName.rsd) and JiraDataAccessFactory's chain.</summary>
    public class OtherTablesTests {
        [Fact]
        public void DashboardsAreReadPageByPageWithTheFilterSent() {
            using (var site = new JiraStandIn()) {
                site.Collections["dashboard"].Add(new JObject { ["id"] = "10", ["name"] = "System", ["isFavourite"] = true });
                site.Collections["dashboard"].Add(new JObject { ["id"] = "11", ["name"] = "Mine", ["owner"] = new JObject { ["name"] = "admin" } });
                site.Collections["dashboard"].Add(new JObject { ["id"] = "12", ["name"] = "Team", ["isFavourite"] = true });
                // With PageSize=2 the three dashboards take two pages, and the second page starts
                // at 2.
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=2"));

                Assert.Equal(new object[] { "System", "Mine", "Team" }, session.Query("SELECT * FROM Dashboards").Select(r => r["Name"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/dashboard?") && r.Contains("startAt=2"));

                // Filter is sent to the service as a query value, and only the two favourites come
                // back.
                Assert.Equal(new object[] { "10", "12" }, session.Query("SELECT Id FROM Dashboards WHERE Filter = 'favourite'").Select(r => r["Id"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/dashboard?filter=favourite"));
            }
        }

        [Fact]
        public void AuditRecordsArePagedByOffsetAndLimit() {
            using (var site = new JiraStandIn()) {
                for (int i = 0; i < 3; i++) {
                    site.Collections["audit"].Add(new JObject { ["id"] = 70 + i, ["summary"] = "User created " + i, ["category"] = "user management" });
                }
                // This record's category falls outside the 'user' filter, so only ids 70 to 72 are
                // expected.
                site.Collections["audit"].Add(new JObject { ["id"] = 80, ["summary"] = "Project deleted", ["category"] = "projects" });
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=2"));

                Assert.Equal(new object[] { "70", "71", "72" }, session.Query("SELECT Id FROM Audit WHERE Filter = 'user'").Select(r => r["Id"]));
                // Audit pages by offset and limit instead of startAt, so the second page of size 2
                // starts at offset 2.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/auditing/record?filter=user&limit=2&offset=2"));
            }
        }

        [Fact]
        public void TheWorklogsAnIssueHoldsInPartAreReadPageByPageFromTheIssue() {
            using (var site = new JiraStandIn()) {
                var busy = site.AddIssue("PRJ", "busy");
                var quiet = site.AddIssue("PRJ", "quiet");
                site.AddIssue("PRJ", "idle");
                // The search holds two of busy's five worklogs.
                busy["fields"]["worklog"]["maxResults"] = 2;
                for (int i = 0; i < 5; i++) {
                    ((JArray)busy["fields"]["worklog"]["worklogs"]).Add(new JObject { ["id"] = "70" + i, ["timeSpent"] = (i + 1) + "h" });
                }
                ((JArray)quiet["fields"]["worklog"]["worklogs"]).Add(new JObject { ["id"] = "800", ["timeSpent"] = "1h" });
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=2"));

                var worklogs = session.Query("SELECT Id, IssueKey, ProjectName FROM Worklogs");

                // Quiet's single worklog, complete in the search, comes first, then busy's five in
                // order; idle holds none and adds no row.
                Assert.Equal(new object[] { "800", "700", "701", "702", "703", "704" }, worklogs.Select(r => r["Id"]));
                Assert.All(worklogs.Skip(1), r => Assert.Equal("PRJ-1", r["IssueKey"]));
                // Worklogs fetched from the issue still carry the project columns of that issue.
                Assert.Equal("PRJ project", worklogs[5]["ProjectName"]);
                // Five worklogs at page size 2 take pages starting at 0, 2 and 4.
                Assert.Contains("GET /rest/api/2/issue/" + busy["id"] + "/worklog?maxResults=2&startAt=4", site.Requests);
            }
        }

        [Fact]
        public void ProjectVersionsAreReadProjectByProjectOrForTheProjectNamed() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("ABC", "one");
                site.AddIssue("XYZ", "two");
                // Versions belong to a project through its projectId.
                site.Collections["version"].Add(new JObject { ["id"] = "301", ["name"] = "1.0", ["projectId"] = site.Collections["project"][0]["id"], ["released"] = true });
                site.Collections["version"].Add(new JObject { ["id"] = "302", ["name"] = "2.0", ["projectId"] = site.Collections["project"][1]["id"], ["released"] = false });
                var session = new JiraSession(JiraSession.Basic(site));

                var all = session.Query("SELECT Id, ProjectId, Released FROM ProjectVersions");
                Assert.Equal(new object[] { "301", "302" }, all.Select(r => r["Id"]));
                Assert.Equal((string)site.Collections["project"][1]["id"], all[1]["ProjectId"]);
                // With no project named, versions are read project by project, one request per
                // project id.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/project/" + site.Collections["project"][1]["id"] + "/version"));

                // With ProjectKey given, the key itself goes in the address and only that
                // project's version comes back.
                Assert.Equal(new object[] { "2.0" }, session.Query("SELECT Name FROM ProjectVersions WHERE ProjectKey = 'XYZ'").Select(r => r["Name"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/project/XYZ/version"));
            }
        }

        [Fact]
        public void ProjectRolesCarryTheProjectTheyWereReadFor() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("ABC", "one");
                site.Collections["role"].Add(new JObject { ["id"] = "10002", ["name"] = "Administrators" });
                site.Collections["role"].Add(new JObject { ["id"] = "10001", ["name"] = "Developers" });
                var session = new JiraSession(JiraSession.Basic(site));

                // The role objects hold no project, so each row's ProjectKey has to come from the
                // project the roles were read for.
                var roles = session.Query("SELECT * FROM ProjectRoles WHERE ProjectKey = 'ABC'");

                Assert.Equal(new object[] { "Administrators", "Developers" }, roles.Select(r => r["RoleName"]));
                // Rows follow the site's order, not the order of the ids.
                Assert.Equal(new object[] { "10002", "10001" }, roles.Select(r => r["RoleId"]));
                Assert.All(roles, r => Assert.Equal("ABC", r["ProjectKey"]));
            }
        }

        [Fact]
        public void AStatusIsReadByNameAndAGroupByItsWholeName() {
            using (var site = new JiraStandIn()) {
                site.Collections["status"].Add(new JObject { ["id"] = "1", ["name"] = "Open", ["statusCategory"] = new JObject { ["key"] = "new" } });
                site.Collections["status"].Add(new JObject { ["id"] = "3", ["name"] = "In Progress", ["statusCategory"] = new JObject { ["key"] = "indeterminate" } });
                site.Collections["group"].Add(new JObject { ["name"] = "jira-users" });
                site.Collections["group"].Add(new JObject { ["name"] = "jira-users-old" });
                var session = new JiraSession(JiraSession.Basic(site));

                // The status name goes in the address path, with its space escaped as %20.
                var status = session.Query("SELECT Id, CategoryKey FROM Statuses WHERE Name = 'In Progress'").Single();
                Assert.Equal("indeterminate", status["CategoryKey"]);
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/status/In%20Progress"));

                // The service finds every group whose name holds the text; the rows then keep the whole name alone.
                Assert.Equal(new object[] { "jira-users" }, session.Query("SELECT Name FROM Groups WHERE Name = 'jira-users'").Select(r => r["Name"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/groups/picker?query=jira-users"));
            }
        }

        [Fact]
        public void IssueListsAreReadFromTheIssuesTheSearchFinds() {
            using (var site = new JiraStandIn()) {
                // The first and third issues hold fix versions; the second holds none and yields
                // no rows.
                site.AddIssue("PRJ", "one")["fields"]["fixVersions"] = new JArray(new JObject { ["id"] = "301", ["name"] = "1.0" }, new JObject { ["id"] = "302", ["name"] = "1.1" });
                site.AddIssue("PRJ", "two");
                site.AddIssue("PRJ", "three")["fields"]["fixVersions"] = new JArray(new JObject { ["id"] = "302", ["name"] = "1.1" });
                var session = new JiraSession(JiraSession.Basic(site));

                var versions = session.Query("SELECT IssueKey, Name FROM IssueFixVersions");
                // There is one row per version per issue: PRJ-1 gives two rows and PRJ-3 gives
                // one.
                Assert.Equal(new object[] { "PRJ-1", "PRJ-1", "PRJ-3" }, versions.Select(r => r["IssueKey"]));
                Assert.Equal(new object[] { "1.0", "1.1", "1.1" }, versions.Select(r => r["Name"]));

                Assert.Equal(new object[] { "1.1" }, session.Query("SELECT Name FROM IssueFixVersions WHERE IssueKey = 'PRJ-3'").Select(r => r["Name"]));
                // A plus in the query string stands for a space, so it is turned back before
                // unescaping.
                string search = Uri.UnescapeDataString(site.Requests.Last(r => r.Contains("/search")).Replace('+', ' '));
                // The IssueKey criterion is joined in the JQL with a fixVersion-not-empty clause,
                // so only issues holding versions are searched.
                Assert.Contains("(key = \"PRJ-3\" ) AND fixVersion is not EMPTY", search);
            }
        }

        [Fact]
        public void PermissionsAreReadFromTheMapKeyedByPermission() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));

                // Permissions is sent as the query value; the reply is a map keyed by permission
                // name, and each entry becomes a row whose Key is that name.
                var mine = session.Query("SELECT Key, HavePermission FROM MyPermissions WHERE Permissions = 'ADMINISTER'").Single();

                Assert.Equal("ADMINISTER", mine["Key"]);
                // HavePermission comes back as the text "true", not a boolean.
                Assert.Equal("true", mine["HavePermission"]);
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/mypermissions?permissions=ADMINISTER"));
            }
        }

        [Fact]
        public void IssueCustomFieldsListsTheCustomFieldsWithTheirIssuesColumn() {
            using (var site = new JiraStandIn()) {
                site.Collections["field"].Add(new JObject { ["id"] = "customfield_10100", ["key"] = "customfield_10100", ["name"] = "Story Points", ["custom"] = true, ["schema"] = new JObject { ["type"] = "number", ["custom"] = "com.atlassian.jira.plugin.system.customfieldtypes:float", ["customId"] = 10100 } });
                var session = new JiraSession(JiraSession.Basic(site));

                // EvdeFenName carries the field's display name, and the one custom field added
                // yields the only row.
                var field = session.Query("SELECT Id, EvdeFenName FROM IssueCustomFields").Single();

                Assert.Equal("customfield_10100", field["Id"]);
                Assert.Equal("Story Points", field["EvdeFenName"]);
                Assert.DoesNotContain(site.Requests, r => r.Contains("startAt=0/"));
            }
        }

        [Fact]
        public void IssueTypesAreCreatedChangedAndDeleted() {
            using (var site = new JiraStandIn()) {
                site.Collections["issuetype"].Add(new JObject { ["id"] = "1", ["name"] = "Bug", ["subtask"] = false });
                var session = new JiraSession(JiraSession.Basic(site));

                // SubTask given as the text 'true' reaches the site as a boolean.
                session.Query("INSERT INTO IssueTypes (Name, Description, SubTask) VALUES ('Chore', 'small work', 'true')");
                var chore = site.Collections["issuetype"].Single(t => (string)t["name"] == "Chore");
                Assert.True((bool)chore["subtask"]);

                session.Query("UPDATE IssueTypes SET Description = 'a defect' WHERE Id = '1'");
                Assert.Equal("a defect", session.Query("SELECT Description FROM IssueTypes WHERE Id = '1'").Single()["Description"]);
                Assert.Contains("PUT /rest/api/2/issuetype/1", site.Requests);

                session.Query("DELETE FROM IssueTypes WHERE Id = '1'");
                Assert.Equal(new object[] { "Chore" }, session.Query("SELECT Name FROM IssueTypes").Select(r => r["Name"]));
            }
        }

        [Fact]
        public void ACommentIsWrittenOnTheIssueNamedByKeyOrId() {
            using (var site = new JiraStandIn()) {
                var issue = site.AddIssue("PRJ", "one");
                var session = new JiraSession(JiraSession.Basic(site));

                session.Query("INSERT INTO Comments (IssueKey, Body) VALUES ('PRJ-1', 'hello')");
                string id = (string)issue["fields"]["comment"]["comments"][0]["id"];

                // This update names the issue by IssueId, so the address carries the issue id.
                session.Query("UPDATE Comments SET Body = 'changed' WHERE Id = @id AND IssueId = @issueId", JiraSession.Values("id", id, "issueId", (string)issue["id"]));
                Assert.Equal("changed", session.Query("SELECT Body FROM Comments WHERE IssueKey = 'PRJ-1'").Single()["Body"]);
                Assert.Contains("PUT /rest/api/2/issue/" + issue["id"] + "/comment/" + id, site.Requests);

                // This delete names the issue by IssueKey, and the address carries the key
                // instead.
                session.Query("DELETE FROM Comments WHERE Id = @id AND IssueKey = 'PRJ-1'", JiraSession.Values("id", id));
                Assert.Empty(issue["fields"]["comment"]["comments"]);
                Assert.Contains("DELETE /rest/api/2/issue/PRJ-1/comment/" + id, site.Requests);
            }
        }

        [Fact]
        public void SeveralCommentsInOneInsertAreReportedAsWritten() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "one");
                var output = new System.IO.StringWriter();

                // The program's entry picks this back end by "006", and its single output line
                // reports both comments written by the one statement.
                global::BackEnd.Program.Run(new[] { "006", JiraSession.Basic(site), "INSERT INTO Comments (IssueKey, Body) VALUES ('PRJ-1', 'a'), ('PRJ-1', 'b')" }, output);

                Assert.Equal("2 row(s) affected", output.ToString().Trim());
            }
        }

        [Fact]
        public void AVersionIsCreatedInTheProjectNamedAndNeedsOne() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "one");
                var session = new JiraSession(JiraSession.Basic(site));

                session.Query("INSERT INTO ProjectVersions (ProjectKey, Name, Released) VALUES ('PRJ', '2.0', 'false')");
                var version = site.Collections["version"].Single();
                Assert.Equal((string)site.Collections["project"][0]["id"], (string)version["projectId"]);
                Assert.False((bool)version["released"]);

                // An insert without a project is refused with a message naming ProjectId, and no
                // second version POST is sent.
                var ex = Assert.ThrowsAny<EvdeFenException>(() => session.Query("INSERT INTO ProjectVersions (Name) VALUES ('3.0')"));
                Assert.Contains("ProjectId", ex.Message);
                Assert.Single(site.Requests, r => r == "POST /rest/api/2/version");
            }
        }
    }
}
