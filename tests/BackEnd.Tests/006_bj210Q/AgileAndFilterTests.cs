using System.Linq;
using Newtonsoft.Json.Linq;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    /// <summary>The tables read through their own scripts (Tables/TableName.rsd) and the filter tables, through JiraDataAccessFactory's chain.</summary>
    public class AgileAndFilterTests {
        [Fact]
        public void BoardsAndTheirSprintsAreReadPageByPageWithTheirFilters() {
            using (var site = new JiraStandIn()) {
                site.Collections["board"].Add(new JObject { ["id"] = 7, ["name"] = "Team board", ["type"] = "scrum", ["location"] = new JObject { ["projectKey"] = "PRJ" } });
                site.Collections["board"].Add(new JObject { ["id"] = 8, ["name"] = "Flow board", ["type"] = "kanban" });
                site.Collections["board"].Add(new JObject { ["id"] = 9, ["name"] = "Ops board", ["type"] = "kanban" });
                site.Collections["sprint"].Add(new JObject { ["id"] = 70, ["name"] = "Sprint 1", ["state"] = "closed", ["originBoardId"] = 7 });
                site.Collections["sprint"].Add(new JObject { ["id"] = 71, ["name"] = "Sprint 2", ["state"] = "active", ["originBoardId"] = 7, ["goal"] = "ship" });
                site.Collections["sprint"].Add(new JObject { ["id"] = 80, ["name"] = "Other", ["state"] = "active", ["originBoardId"] = 8 });
                // PageSize=2 with three boards forces a second page starting at startAt=2.
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=2"));

                var boards = session.Query("SELECT * FROM Boards");
                // Ids are returned as strings although they are stored as numbers.
                Assert.Equal(new object[] { "7", "8", "9" }, boards.Select(r => r["Id"]));
                Assert.Equal("PRJ", boards[0]["ProjectKey"]);
                // The internal __total key must not reach the returned rows.
                Assert.False(boards[0].ContainsKey("__total"));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/board?") && r.Contains("startAt=2"));

                Assert.Equal(new object[] { "Flow board", "Ops board" }, session.Query("SELECT Name FROM Boards WHERE Type = 'kanban'").Select(r => r["Name"]));
                // The Type filter is sent to the site as type=kanban, not only applied after
                // reading.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/board?type=kanban"));

                var sprints = session.Query("SELECT Id, Name, Goal FROM BoardSprints WHERE BoardId = 7 AND State = 'active'");
                Assert.Equal(new object[] { "71" }, sprints.Select(r => r["Id"]));
                Assert.Equal("ship", sprints[0]["Goal"]);
                // BoardId goes into the path and State into the query string.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/board/7/sprint?state=active"));

                var sprint = session.Query("SELECT Name, OriginBoardId FROM Sprints WHERE Id = 80").Single();
                Assert.Equal("Other", sprint["Name"]);
                Assert.Equal("8", sprint["OriginBoardId"]);
            }
        }

        [Fact]
        public void SprintsWithoutTheirIdAreReadBoardByBoard() {
            using (var site = new JiraStandIn()) {
                site.Collections["board"].Add(new JObject { ["id"] = 7, ["name"] = "Team board", ["type"] = "scrum" });
                site.Collections["board"].Add(new JObject { ["id"] = 8, ["name"] = "Flow board", ["type"] = "scrum" });
                site.Collections["sprint"].Add(new JObject { ["id"] = 70, ["name"] = "Sprint 1", ["state"] = "closed", ["originBoardId"] = 7 });
                site.Collections["sprint"].Add(new JObject { ["id"] = 80, ["name"] = "Other", ["state"] = "active", ["originBoardId"] = 8 });
                // No PageSize here, so all sprints come in one page per board.
                var session = new JiraSession(JiraSession.Basic(site));

                // Without an Id, Sprints is read by listing the boards and then each board's
                // sprints.
                var sprints = session.Query("SELECT * FROM Sprints");

                Assert.Equal(new object[] { "70", "80" }, sprints.Select(r => r["Id"]));
                Assert.Equal("Other", sprints[1]["Name"]);
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/board/8/sprint"));
                // Each sprint is also fetched by its own id after the board listing.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/sprint/80"));
                // An encoded "{" in any request would mean a path placeholder was left unfilled.
                Assert.DoesNotContain(site.Requests, r => r.Contains("%7B"));
                // LIMIT and OFFSET apply across all boards' sprints, so the second sprint overall
                // is returned.
                Assert.Equal(new object[] { "80" }, session.Query("SELECT Id FROM Sprints LIMIT 1 OFFSET 1").Select(r => r["Id"]));
            }
        }

        [Fact]
        public void TheIssuesOfASprintAndOfABoardAreReadPageByPage() {
            using (var site = new JiraStandIn()) {
                site.Collections["board"].Add(new JObject { ["id"] = 7, ["name"] = "Team board", ["type"] = "scrum", ["filterId"] = 90 });
                var planned = site.AddIssue("PRJ", "planned");
                planned["fields"]["sprint"] = "70";
                planned["fields"]["board"] = "7";
                site.AddIssue("PRJ", "backlog")["fields"]["board"] = "7";
                site.AddIssue("OTH", "elsewhere");
                // PageSize=1 makes the two issues of board 7 take two pages.
                var session = new JiraSession(JiraSession.Basic(site, "PageSize=1"));

                // Only the issue in sprint 70 is returned; the backlog issue of the same board is
                // not.
                Assert.Equal(new object[] { "PRJ-1" }, session.Query("SELECT Key FROM SprintIssues WHERE SprintId = 70").Select(r => r["Key"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/sprint/70/issue?"));

                var issues = session.Query("SELECT Key, Summary FROM BoardIssues WHERE BoardId = 7");
                Assert.Equal(new object[] { "planned", "backlog" }, issues.Select(r => r["Summary"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/agile/1.0/board/7/issue?") && r.Contains("startAt=1"));

                Assert.Equal("90", session.Query("SELECT FilterId FROM BoardConfiguration WHERE BoardId = 7").Single()["FilterId"]);
            }
        }

        [Fact]
        public void ASprintIsCreatedChangedWithPostAndDeleted() {
            using (var site = new JiraStandIn()) {
                site.Collections["board"].Add(new JObject { ["id"] = 7, ["name"] = "Team board", ["type"] = "scrum" });
                var session = new JiraSession(JiraSession.Basic(site));

                session.Query("INSERT INTO Sprints (Name, OriginBoardId) VALUES ('Sprint 1', '7')");
                string id = (string)site.Collections["sprint"].Single()["id"];
                Assert.Equal("Sprint 1", session.Query("SELECT Name FROM Sprints").Single()["Name"]);

                session.Query("UPDATE Sprints SET Goal = 'ship' WHERE Id = @id", JiraSession.Values("id", id));
                Assert.Equal("ship", (string)site.Collections["sprint"].Single()["goal"]);
                // A sprint is changed with POST at its own address, not with PUT.
                Assert.Contains("POST /rest/agile/1.0/sprint/" + id, site.Requests);

                session.Query("DELETE FROM Sprints WHERE Id = @id", JiraSession.Values("id", id));
                Assert.Empty(site.Collections["sprint"]);
            }
        }

        [Fact]
        public void FiltersAreSearchedOnTheHostedEditionAndFavouritesListed() {
            using (var site = new JiraStandIn()) {
                // Filters are searched only on the Cloud deployment type.
                site.DeploymentType = "Cloud";
                site.Collections["filter"].Add(new JObject { ["id"] = "90", ["name"] = "Open bugs", ["jql"] = "type = Bug", ["favourite"] = true, ["owner"] = new JObject { ["accountId"] = "acc-1" } });
                site.Collections["filter"].Add(new JObject { ["id"] = "91", ["name"] = "Done work", ["jql"] = "status = Done", ["favourite"] = false, ["owner"] = new JObject { ["accountId"] = "acc-2" } });
                site.Password = "api-token-1";
                // The ApiToken must match site.Password for the calls to be accepted.
                var session = new JiraSession("Url=" + site.Url + ";User=admin;ApiToken=api-token-1");

                var filters = session.Query("SELECT Id, Jql FROM Filters WHERE Name = 'Done work'");
                Assert.Equal(new object[] { "91" }, filters.Select(r => r["Id"]));
                Assert.Equal("status = Done", filters[0]["Jql"]);
                // The Name condition is sent to the site as filterName.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/filter/search?") && r.Contains("filterName=Done"));

                // Only filters marked favourite are listed.
                Assert.Equal(new object[] { "Open bugs" }, session.Query("SELECT Name FROM FavouriteFilters").Select(r => r["Name"]));
            }
        }
    }
}
