using System.Linq;
using bj210Q;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    public class SelectTests {
        [Fact]
        public void IssuesWhereBecomesJqlAndEveryPageIsRead() {
            using (var site = new JiraStandIn()) {
                for (int i = 1; i <= 5; i++) {
                    site.AddIssue("PRJ", "bug number " + i);
                }
                site.AddIssue("OTH", "bug elsewhere");
                site.AddIssue("PRJ", "a feature");
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=2"));

                var context = session.Statement("Issues", "SELECT * FROM Issues WHERE ProjectKey = 'PRJ' AND Summary LIKE '%bug%'");
                new SelectOperation().RunStep(context);

                Assert.Equal(new[] { "PRJ-1", "PRJ-2", "PRJ-3", "PRJ-4", "PRJ-5" }, context.Rows.Select(r => r.GetValue("Key")));
                Assert.All(context.Rows, r => Assert.Equal("PRJ", r.GetValue("ProjectKey")));
                Assert.Equal("bug number 3", context.Rows[2].GetValue("Summary"));
                var searches = site.Requests.Where(r => r.Contains("/rest/api/2/search")).ToList();
                Assert.Equal(3, searches.Count);
                Assert.Contains("project", System.Uri.UnescapeDataString(searches[0]));
                Assert.Contains("startAt=4", searches[2]);
            }
        }

        [Fact]
        public void InListsAndDateComparisonsBecomeJql() {
            using (var site = new JiraStandIn()) {
                var old = site.AddIssue("PRJ", "old");
                old["fields"]["created"] = "2019-05-01T10:00:00.000+0000";
                site.AddIssue("PRJ", "new");
                site.AddIssue("OTH", "other");
                site.AddIssue("XYZ", "excluded");
                var session = new JiraSession(JiraSession.Basic(site));

                var context = session.Statement("Issues", "SELECT Key FROM Issues WHERE ProjectKey IN ('PRJ', 'OTH') AND Created > '2020-01-01'");
                new SelectOperation().RunStep(context);

                Assert.Equal(new[] { "PRJ-2", "OTH-1" }, context.Rows.Select(r => r.GetValue("Key")));
                string search = System.Uri.UnescapeDataString(site.Requests.Last(r => r.Contains("/search")));
                Assert.Contains("project IN (\"PRJ\",\"OTH\")", search.Replace('+', ' '));
                Assert.Contains("created > \"2020-01-01 00:00\"", search.Replace('+', ' '));
            }
        }

        [Fact]
        public void ALikeValueKeepsItsSigns() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));

                new SelectOperation().RunStep(session.Statement("Issues", "SELECT Key FROM Issues WHERE Summary LIKE '%C+%'"));
                new SelectOperation().RunStep(session.Statement("Issues", "SELECT Key FROM Issues WHERE Summary LIKE 'a-b}\"c'"));

                // The JQL gives each sign by its own code.
                var searches = site.Requests.Where(r => r.Contains("/search")).Select(System.Uri.UnescapeDataString).ToList();
                Assert.Contains("\"C\\u002b*\"", searches[0]);
                Assert.Contains("\"a\\u002db\\u007d\\u0022c*\"", searches[1]);
            }
        }

        [Fact]
        public void CommentsAreReadFromEachIssueWithTheIssuesFields() {
            using (var site = new JiraStandIn()) {
                var first = site.AddIssue("PRJ", "one");
                var second = site.AddIssue("PRJ", "two");
                site.AddIssue("PRJ", "silent");
                ((Newtonsoft.Json.Linq.JArray)first["fields"]["comment"]["comments"]).Add(new Newtonsoft.Json.Linq.JObject { ["id"] = "501", ["body"] = "first comment", ["author"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "admin" } });
                ((Newtonsoft.Json.Linq.JArray)second["fields"]["comment"]["comments"]).Add(new Newtonsoft.Json.Linq.JObject { ["id"] = "502", ["body"] = "second comment", ["author"] = new Newtonsoft.Json.Linq.JObject { ["name"] = "admin" } });
                var session = new JiraSession(JiraSession.Basic(site));

                var context = session.Statement("Comments", "SELECT * FROM Comments");
                new SelectOperation().RunStep(context);

                Assert.Equal(new[] { "first comment", "second comment" }, context.Rows.Select(r => r.GetValue("Body")));
                Assert.Equal((string)second["key"], context.Rows[1].GetValue("IssueKey"));
                Assert.Equal("admin", context.Rows[0].GetValue("AuthorName"));
            }
        }

        [Fact]
        public void UsersAreSearchedWithTheWholeUserNameFilter() {
            using (var site = new JiraStandIn()) {
                site.Collections["user"].Add(new Newtonsoft.Json.Linq.JObject { ["key"] = "jdoe", ["name"] = "jdoe", ["displayName"] = "J. Doe", ["active"] = true });
                var session = new JiraSession(JiraSession.Basic(site));
                var context = session.Statement("Users", "SELECT * FROM Users");
                new SelectOperation().RunStep(context);
                Assert.Equal(new[] { "admin", "jdoe" }, context.Rows.Select(r => r.GetValue("Name")));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/user/search?") && r.Contains("username=."));
            }
        }

        [Fact]
        public void ProjectsAreListedFromTheServerEndpoint() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("ABC", "one");
                site.AddIssue("XYZ", "two");
                var session = new JiraSession(JiraSession.Basic(site));
                var context = session.Statement("Projects", "SELECT * FROM Projects");
                new SelectOperation().RunStep(context);
                Assert.Equal(new[] { "ABC", "XYZ" }, context.Rows.Select(r => r.GetValue("Key")));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/project?expand="));
            }
        }
    }
}
