using System.IO;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.Start
{
    public class ProgramTests
    {
        [Fact]
        public void AnUnknownPartPrintsTheUsageAndFails()
        {
            // The first argument picks the part by number, and an unknown one returns exit code 2.
            Assert.Equal(2, global::BackEnd.Program.Run(new[] { "999", "x", "SELECT 1" }, new StringWriter()));
        }

        [Fact]
        public void JiraRunsASelectThroughItsDataAccessChainAndPrintsTheRows()
        {
            using (var site = new global::Stubs.Jira.JiraStandIn())
            {
                site.AddIssue("PRJ", "first");
                site.AddIssue("OTH", "elsewhere");
                site.AddIssue("PRJ", "second");
                var output = new StringWriter();
                // The connection string is a list of key=value pairs separated by semicolons.
                var cs = "Url=" + site.Url + ";User=" + site.User + ";Password=" + site.Password;

                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "006", cs, "SELECT Key, Summary FROM Issues WHERE ProjectKey = 'PRJ'" }, output));

                // Output is tab-separated with a header line. Splitting on \n and trimming \r
                // accepts either line ending. Issue keys count per project, so the OTH issue does
                // not shift PRJ-2.
                Assert.Equal(new[] { "Key\tSummary", "PRJ-1\tfirst", "PRJ-2\tsecond" }, output.ToString().TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')));
            }
        }

        [Fact]
        public void ClusterFailoverRunsASelectThroughItsChainAndPrintsTheRows()
        {
            using (var server = new global::Stubs.Xero.XeroStandIn())
            {
                server.Add("Contacts", new System.Collections.Generic.Dictionary<string, string> { { "Name", "Bob" }, { "EmailAddress", "bob@example.org" } });
                server.Add("Contacts", new System.Collections.Generic.Dictionary<string, string> { { "Name", "Ann" }, { "EmailAddress", "ann@example.org" } });
                var output = new StringWriter();
                var cs = "Server=" + server.Host + ";Port=" + server.Port + ";OAuthAccessToken=" + server.IssueToken() + ";Tenant=" + server.TenantId;

                // "013" selects the part these cluster failover tests cover.
                Assert.Equal(0, global::BackEnd.Program.Run(new[] { "013", cs, "SELECT Name, EmailAddress FROM Contacts WHERE Name = 'Bob'" }, output));

                Assert.Equal(new[] { "Name\tEmailAddress", "Bob\tbob@example.org" }, output.ToString().TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')));
            }
        }
    }
}
