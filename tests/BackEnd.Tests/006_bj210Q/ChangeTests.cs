using System.Linq;
using bj210Q;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    /// <summary>
    /// Writes run either as single operation steps on a prepared statement or whole through
    /// session.Query.
    /// </summary>
    public class ChangeTests {
        [Fact]
        public void IssueIsInsertedUpdatedAndDeleted() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "first");
                var session = new JiraSession(JiraSession.Basic(site));

                // Labels given as one comma-separated text reach the site as a list of two labels.
                var insert = session.Statement("Issues", "INSERT INTO Issues (ProjectKey, IssueTypeName, Summary, Labels) VALUES ('PRJ', 'Bug', 'Crash on save', 'ui,save')");
                new InsertOperation().RunStep(insert);
                var created = site.Issues.Single(i => (string)i["fields"]["summary"] == "Crash on save");
                Assert.Equal("Bug", (string)created["fields"]["issuetype"]["name"]);
                Assert.Equal(new[] { "ui", "save" }, created["fields"]["labels"].Select(l => (string)l));
                // The insert hands back the key the site assigned, which the update and delete
                // below rely on.
                Assert.Equal((string)created["key"], insert.Rows.Single().GetValue("key"));

                var update = session.Statement("Issues", "UPDATE Issues SET Summary = 'Crash on save as' WHERE Key = @key", JiraSession.Values("key", (string)created["key"]));
                new UpdateOperation().RunStep(update);
                Assert.Equal("Crash on save as", (string)created["fields"]["summary"]);
                Assert.Contains("PUT /rest/api/2/issue/" + created["key"], site.Requests);

                // The delete names the issue by Id where the update named it by Key; both forms
                // are accepted.
                var delete = session.Statement("Issues", "DELETE FROM Issues WHERE Id = @id", JiraSession.Values("id", (string)created["id"]));
                new DeleteOperation().RunStep(delete);
                Assert.DoesNotContain(created, site.Issues);
                Assert.Equal(1, delete.GetObject("RowsAffected"));
                Assert.Single(site.Issues);
            }
        }

        [Fact]
        public void BulkInsertSendsTheSourceRowsToIssueBulk() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // Rows put in Issues#TEMP stay in the session and reach the site only when an
                // insert selects from them, so the site is still empty after these two statements.
                session.Query("INSERT INTO Issues#TEMP (ProjectKey, Summary) VALUES ('PRJ', 'one'), ('PRJ', 'two')");
                // The column order differs from the first insert, so values must be matched by
                // name; the third issue's project being OTH bears this out.
                session.Query("INSERT INTO Issues#TEMP (Summary, ProjectKey) VALUES ('three', 'OTH')");
                Assert.Empty(site.Issues);

                var insert = session.Statement("Issues", "INSERT INTO Issues (ProjectKey, Summary) SELECT ProjectKey, Summary FROM [Issues#TEMP]");
                new InsertOperation().RunStep(insert);

                Assert.Equal(new[] { "one", "two", "three" }, site.Issues.Select(i => (string)i["fields"]["summary"]));
                Assert.Equal("OTH", (string)site.Issues[2]["fields"]["project"]["key"]);
                // All three temporary rows go out in one bulk request, not one request per row.
                Assert.Single(site.Requests, r => r == "POST /rest/api/2/issue/bulk");
                Assert.Equal(3, insert.Rows.Count);
            }
        }

        [Fact]
        public void TemporaryRowsAreSentOnceAndThenCleared() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                session.Query("INSERT INTO Issues#TEMP (ProjectKey, Summary) VALUES ('PRJ', 'one'), ('PRJ', 'two')");
                session.Query("INSERT INTO Issues (ProjectKey, Summary) SELECT ProjectKey, Summary FROM [Issues#TEMP]");
                // The first send cleared the temporary table, so the second send carries only
                // "three" and no issue is created twice.
                session.Query("INSERT INTO Issues#TEMP (ProjectKey, Summary) VALUES ('PRJ', 'three')");
                session.Query("INSERT INTO Issues (ProjectKey, Summary) SELECT ProjectKey, Summary FROM [Issues#TEMP]");

                Assert.Equal(new[] { "one", "two", "three" }, site.Issues.Select(i => (string)i["fields"]["summary"]));
            }
        }

        [Fact]
        public void CommentsInsertedFromATemporaryTableAreReportedAsWritten() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "one");
                var session = new JiraSession(JiraSession.Basic(site));
                session.Query("INSERT INTO Comments#TEMP (IssueKey, Body) VALUES ('PRJ-1', 'a'), ('PRJ-1', 'b')");

                var insert = session.Statement("Comments", "INSERT INTO Comments (IssueKey, Body) SELECT IssueKey, Body FROM [Comments#TEMP]");
                new InsertOperation().RunStep(insert);

                // RowsAffected counts one row per temporary comment, 2 here.
                Assert.Equal(2, insert.GetObject("RowsAffected"));
            }
        }

        [Fact]
        public void BulkInsertOnTheHostedEditionGoesToTheVersion3Address() {
            using (var site = new JiraStandIn()) {
                site.DeploymentType = "Cloud";
                site.Password = "api-token-1";
                // An ApiToken against a Cloud site moves the bulk insert to the version 3 address.
                var session = new JiraSession("Url=" + site.Url + ";User=admin;ApiToken=api-token-1");

                session.Query("INSERT INTO Issues (ProjectKey, Summary) VALUES ('PRJ', 'one'), ('PRJ', 'two')");

                Assert.Equal(new[] { "one", "two" }, site.Issues.Select(i => (string)i["fields"]["summary"]));
                Assert.Single(site.Requests, r => r == "POST /rest/api/3/issue/bulk");
            }
        }

        [Fact]
        public void UpdateOfAMissingIssueIsAMissingRow() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var update = session.Statement("Issues", "UPDATE Issues SET Summary = 'x' WHERE Key = 'PRJ-99'");
                // A key the site does not hold raises NotFoundException instead of reporting zero
                // rows.
                Assert.Throws<NotFoundException>(() => new UpdateOperation().RunStep(update));
            }
        }

        [Fact]
        public void AWriteWithoutTheKeyIsRefused() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "x");
                var session = new JiraSession(JiraSession.Basic(site));
                // A filter on Summary alone does not name one issue, so the statement is refused
                // before any PUT is sent.
                var ex = Assert.Throws<Eq>(() => session.Query("UPDATE Issues SET Summary = 'y' WHERE Summary = 'x'"));
                Assert.Equal("'id' or 'key' is required for this operation.", ex.Message);
                Assert.DoesNotContain(site.Requests, r => r.StartsWith("PUT "));
            }
        }

        [Fact]
        public void AnInsertNamingAnUnknownColumnIsRefused() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var ex = Assert.Throws<Eq>(() => session.Query("INSERT INTO Issues (ProjectKey, Summary, Bogus) VALUES ('PRJ', 's', 'x')"));
                Assert.Equal("The column 'Bogus' does not exist.", ex.Message);
            }
        }

        [Fact]
        public void ReadOnlyColumnsAreLeftOutOfTheInsert() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // Created is read-only: the given value is dropped from the request and the site
                // keeps its own.
                var insert = session.Statement("Issues", "INSERT INTO Issues (ProjectKey, Summary, Created) VALUES ('PRJ', 's', '2024-01-01')");
                new InsertOperation().RunStep(insert);
                Assert.NotEqual("2024-01-01", (string)site.Issues.Single()["fields"]["created"]);
            }
        }
    }
}
