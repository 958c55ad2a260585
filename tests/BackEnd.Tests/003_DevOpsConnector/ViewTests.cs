using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevOpsConnector;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>Saved work-item queries and team backlogs listed as views, with their columns, and read.</summary>
    public class ViewTests
    {
        private static void AddTeamWithBacklog(DevOpsSession session)
        {
            string p = session.ProjectId;
            session.Server.Add("/org/_apis/projects/" + p + "/teams", new Dictionary<string, object>
                { { "id", "t1" }, { "name", "TeamA" }, { "url", session.Server.Url + "/org/_apis/projects/" + p + "/teams/t1" } });
            var reference = new Dictionary<string, object> { { "name", "Title" }, { "referenceName", "System.Title" } };
            session.Server.Add("/org/" + p + "/t1/_apis/work/backlogs", new Dictionary<string, object>
                { { "id", "Stories" }, { "name", "Stories" }, { "columnFields", new object[] { new Dictionary<string, object> { { "columnFieldReference", reference } } } } });
        }

        [Fact]
        public void StartListsQueriesAndBacklogsAsViewsWithTheirColumns()
        {
            using (var session = new DevOpsSession())
            {
                AddTeamWithBacklog(session);
                session.Server.AddQuery(session.ProjectId, "Active Bugs", new[] { "System.Id", "System.Title", "System.State" }, "System.State", "Active");
                string text = session.ConnectionString("ProjectId=" + session.ProjectId);

                var views = new StringWriter();
                DevOpsStart.Run(text, new[] { "schema", "Views" }, views);
                Assert.Equal(new[] { "TableName", "Query_Active_Bugs", "Backlog_TeamA_Stories" }, Lines(views));

                var queryColumns = new StringWriter();
                DevOpsStart.Run(text, new[] { "schema", "Columns", "Query_Active_Bugs" }, queryColumns);
                Assert.Equal(new[] { "TableName\tColumnName\tDataType\tIsKey", "Query_Active_Bugs\tId\t16\tTrue", "Query_Active_Bugs\tTitle\t16\tFalse", "Query_Active_Bugs\tState\t16\tFalse",
                    "Query_Active_Bugs\tUrl\t16\tFalse", "Query_Active_Bugs\tProjectId\t16\tTrue" }, Lines(queryColumns));

                var backlogColumns = new StringWriter();
                DevOpsStart.Run(text, new[] { "schema", "Columns", "Backlog_TeamA_Stories" }, backlogColumns);
                Assert.Equal(new[] { "TableName\tColumnName\tDataType\tIsKey", "Backlog_TeamA_Stories\tId\t16\tTrue", "Backlog_TeamA_Stories\tTitle\t16\tFalse",
                    "Backlog_TeamA_Stories\tProjectId\t16\tTrue", "Backlog_TeamA_Stories\tTeamId\t16\tTrue" }, Lines(backlogColumns));
            }
        }

        [Fact]
        public void WithoutTeamsOnlyTheQueriesAreViewsAndTablesListNoView()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddQuery(session.ProjectId, "Mine", new[] { "System.Id" }, "System.AssignedTo", "me");
                string text = session.ConnectionString("ProjectId=" + session.ProjectId);
                var views = new StringWriter();
                DevOpsStart.Run(text, new[] { "schema", "Views" }, views);
                Assert.Equal(new[] { "TableName", "Query_Mine" }, Lines(views));
                Assert.DoesNotContain(session.Server.Requests, r => r.Contains("/_apis/work/backlogs"));
                var tables = new StringWriter();
                DevOpsStart.Run(text, new[] { "schema", "Tables" }, tables);
                Assert.DoesNotContain("Query_Mine", Lines(tables));
            }
        }

        [Fact]
        public void WithCustomFieldsTurnedOffAQueryViewStillListsItsColumns()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddQuery(session.ProjectId, "Mine", new[] { "System.Id", "System.Title" }, "System.AssignedTo", "me");
                var columns = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + session.ProjectId + ";IncludeCustomFields=false"), new[] { "schema", "Columns", "Query_Mine" }, columns);
                Assert.Equal(new[] { "TableName\tColumnName\tDataType\tIsKey", "Query_Mine\tId\t16\tTrue", "Query_Mine\tTitle\t16\tFalse",
                    "Query_Mine\tUrl\t16\tFalse", "Query_Mine\tProjectId\t16\tTrue" }, Lines(columns));
            }
        }

        private static void AddWorkItems(DevOpsSession session)
        {
            string[] states = { "Active", "Closed", "Active" };
            for (int i = 0; i < states.Length; i++)
            {
                session.Server.Add("/org/" + session.ProjectId + "/_apis/wit/workitems", new Dictionary<string, object>
                    { { "id", 101 + i }, { "fields", new Dictionary<string, object> { { "System.Title", "bug" + (i + 1) }, { "System.State", states[i] } } } });
            }
        }

        [Fact]
        public void StartSelectsAQueryViewsWorkItemsByTheIdsTheQueryGives()
        {
            using (var session = new DevOpsSession())
            {
                AddWorkItems(session);
                session.Server.AddQuery(session.ProjectId, "Active Bugs", new[] { "System.Id", "System.Title", "System.State" }, "System.State", "Active");
                var rows = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + session.ProjectId), new[] { "SELECT Id, Title, State FROM Query_Active_Bugs" }, rows);
                Assert.Equal(new[] { "Id\tTitle\tState", "101\tbug1\tActive", "103\tbug3\tActive" }, Lines(rows));
                Assert.Contains("GET /org/_apis/wit/workitems?ids=101%2C103&api-version=6.0", session.Server.Requests);

                // Ids the WHERE gives are read at once: the reply already holds the items.
                var byIds = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + session.ProjectId), new[] { "SELECT Id, Title FROM Query_Active_Bugs WHERE Id IN (103)" }, byIds);
                Assert.Equal(new[] { "Id\tTitle", "103\tbug3" }, Lines(byIds));
                Assert.Contains("GET /org/_apis/wit/workitems?ids=103&api-version=6.0", session.Server.Requests);

                // One id (Id = n) is one item.
                var byId = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + session.ProjectId), new[] { "SELECT Id, Title FROM Query_Active_Bugs WHERE Id = 101" }, byId);
                Assert.Equal(new[] { "Id\tTitle", "101\tbug1" }, Lines(byId));
            }
        }

        [Fact]
        public void InTheCloudAQueryViewIsReadThroughTheProxy()
        {
            using (var session = new DevOpsSession())
            using (var proxy = new Stubs.DevOps.AzureCloudProxy(session.Server, OAuthTests.Certificate(session.Folder)))
            {
                AddWorkItems(session);
                session.Server.AddQuery(session.ProjectId, "Active Bugs", new[] { "System.Id", "System.Title" }, "System.State", "Active");
                session.Server.IssuedAccessTokens.Add("at-cloud");
                var rows = new StringWriter();
                DevOpsStart.Run("Organization=org;AuthScheme=OAuth;OAuthClientId=client;OAuthAccessToken=at-cloud;ProjectId=" + session.ProjectId + ";ProxyAutoDetect=false;ProxyServer=127.0.0.1;ProxyPort="
                    + proxy.Port + ";SSLServerCert=" + Path.Combine(session.Folder, "cert.pem"), new[] { "SELECT Id, Title FROM Query_Active_Bugs" }, rows);
                Assert.Equal(new[] { "Id\tTitle", "101\tbug1", "103\tbug3" }, Lines(rows));
            }
        }

        [Fact]
        public void ABacklogViewReadsItsItemsByTheirTargetIds()
        {
            using (var session = new DevOpsSession())
            {
                AddWorkItems(session);
                AddTeamWithBacklog(session);
                session.Server.Add("/org/" + session.ProjectId + "/t1/_apis/work/backlogs/Stories/workItems", new Dictionary<string, object>
                    { { "target", new Dictionary<string, object> { { "id", 102 } } } });
                var rows = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + session.ProjectId), new[] { "SELECT Id, Title FROM Backlog_TeamA_Stories" }, rows);
                Assert.Equal(new[] { "Id\tTitle", "102\tbug2" }, Lines(rows));
            }
        }

        [Fact]
        public void ABacklogWhoseRowCarriesItsUrlIsListedAsAView()
        {
            using (var session = new DevOpsSession())
            {
                string p = session.ProjectId;
                session.Server.Add("/org/_apis/projects/" + p + "/teams", new Dictionary<string, object>
                    { { "id", "t1" }, { "name", "TeamA" }, { "url", session.Server.Url + "/org/_apis/projects/" + p + "/teams/t1" } });
                session.Server.Add("/org/" + p + "/t1/_apis/work/backlogs", new Dictionary<string, object>
                    { { "id", "Stories" }, { "name", "Stories" }, { "url", session.Server.Url + "/org/" + p + "/t1/_apis/work/backlogs/Stories" } });
                var views = new StringWriter();
                DevOpsStart.Run(session.ConnectionString("ProjectId=" + p), new[] { "schema", "Views" }, views);
                Assert.Equal(new[] { "TableName", "Backlog_TeamA_Stories" }, Lines(views));
            }
        }

        private static string[] Lines(StringWriter writer)
        {
            return writer.ToString().Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }
    }
}
