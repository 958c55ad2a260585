using System.Linq;
using bj210Q;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    /// <summary>Statements run through JiraDataAccessFactory's data-access chain, as the start runs them.</summary>
    public class ChainTests {
        [Fact]
        public void ASelectWithWhereRunsThroughTheChain() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("PRJ", "bug one");
                site.AddIssue("OTH", "bug two");
                site.AddIssue("PRJ", "a feature");
                var session = new JiraSession(JiraSession.Basic(site));

                // Only the first issue is both in project PRJ and holds "bug" in its summary, and
                // the alias returns Summary under the name Title.
                var rows = session.Query("SELECT Key, Summary AS Title FROM Issues WHERE ProjectKey = 'PRJ' AND Summary LIKE '%bug%'");

                Assert.Equal(new object[] { "PRJ-1" }, rows.Select(r => r["Key"]));
                Assert.Equal("bug one", rows[0]["Title"]);
                // The criteria go to the service as a JQL search rather than being applied to rows
                // read in full.
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/search?jql="));
            }
        }

        [Fact]
        public void AStatementOnATableThePartDoesNotListIsRefused() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                // An unknown table is refused before anything is sent, so no search request may
                // appear.
                Assert.Equal("The table 'NoSuchTable' does not exist.", Assert.Throws<Eq>(() => session.Query("DELETE FROM NoSuchTable")).Message);
                Assert.DoesNotContain(site.Requests, r => r.Contains("search"));
            }
        }

        [Fact]
        public void CriteriaTheServiceDoesNotRunAndTheLimitApplyToTheRowsThatComeBack() {
            using (var site = new JiraStandIn()) {
                site.AddIssue("ABC", "one");
                site.AddIssue("ABD", "two");
                site.AddIssue("XYZ", "three");
                var session = new JiraSession(JiraSession.Basic(site));

                // The project list takes no name filter: the rows are filtered once read.
                Assert.Equal(new object[] { "ABC", "ABD" }, session.Query("SELECT Key FROM Projects WHERE Name LIKE 'AB%'").Select(r => r["Key"]));
                Assert.Contains(site.Requests, r => r.StartsWith("GET /rest/api/2/project?"));
                // LIMIT and OFFSET count the rows left after the name filter, so of ABC and ABD,
                // offset 1 and limit 1 keep only ABD.
                Assert.Equal(new object[] { "ABD" }, session.Query("SELECT Key FROM Projects WHERE Name LIKE 'AB%' LIMIT 1 OFFSET 1").Select(r => r["Key"]));
            }
        }
    }
}
