using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevOpsConnector;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>The Analytics (OData) schema, its views' columns from the service's $metadata, and a SELECT on a view.</summary>
    public class AnalyticsTests
    {
        /// <summary>
        /// Adds an entity set keyed on WorkItemId, each property name followed by its Edm type,
        /// with rows numbered from 1. ChangedDate is built around a single digit, so rows above 9
        /// give no valid date.
        /// </summary>
        private static Stubs.DevOps.DevOpsServer.EntitySet WorkItems(DevOpsSession session, int rows)
        {
            var set = session.Server.AddEntitySet("WorkItems", "WorkItem", "WorkItemId", "WorkItemId", "Edm.Int32", "Title", "Edm.String", "ChangedDate", "Edm.DateTimeOffset");
            for (int i = 1; i <= rows; i++)
            {
                set.Rows.Add(new Dictionary<string, object> { { "WorkItemId", i }, { "Title", "Item " + i }, { "ChangedDate", "2026-01-0" + i + "T08:00:00Z" } });
            }
            return set;
        }

        /// <summary>
        /// Runs one request and returns its output lines. Empty lines and any trailing carriage
        /// return are dropped, so either line ending compares equal.
        /// </summary>
        private static string[] Run(string connectionString, params string[] request)
        {
            var output = new StringWriter();
            DevOpsStart.Run(connectionString, request, output);
            return output.ToString().Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        [Fact]
        public void StartListsTheEntitySetsAsViewsDescribesThemFromMetadataAndSelectsTheirRows()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 2);
                string text = session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId);
                Assert.Contains("WorkItems", Run(text, "schema", "Views"));
                // Columns follow the set's definition in $metadata. Each DataType follows the
                // property's Edm type, and only the key is marked IsKey.
                Assert.Equal(new[] { "TableName\tColumnName\tDataType\tIsKey", "WorkItems\tWorkItemId\t11\tTrue", "WorkItems\tTitle\t16\tFalse", "WorkItems\tChangedDate\t6\tFalse" }, Run(text, "schema", "Columns", "WorkItems"));
                // A DateTimeOffset value prints without the T and the Z.
                Assert.Equal(new[] { "WorkItemId\tTitle\tChangedDate", "1\tItem 1\t2026-01-01 08:00:00", "2\tItem 2\t2026-01-02 08:00:00" }, Run(text, "SELECT * FROM WorkItems"));
                Assert.Contains(session.Server.Requests, r => r == "GET /org/" + session.ProjectId + "/_odata/v1.0/$metadata");
                Assert.Contains(session.Server.Requests, r => r == "GET /org/" + session.ProjectId + "/_odata/v1.0/workitems");
            }
        }

        [Fact]
        public void ASelectAsksForItsColumnsAndFollowsTheServicesNextLinksUntilTheLastPage()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 5);
                // Two rows a page makes the five rows come in three pages.
                session.Server.MaxPageSize = 2;
                string[] lines = Run(session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId), "SELECT Title FROM WorkItems");
                Assert.Equal(new[] { "Title", "Item 1", "Item 2", "Item 3", "Item 4", "Item 5" }, lines);
                // The first page goes to the lower-cased set name. Later pages use the service's
                // next links as given, with $skip 2 and 4, and reading stops after the third page.
                string set = "/org/" + session.ProjectId + "/_odata/v1.0/";
                // Only the selected column and the key are asked for ($select), on every page.
                Assert.Equal(new[] { "GET " + set + "workitems?$select=Title%2CWorkItemId", "GET " + set + "WorkItems?$skip=2&$select=Title%2CWorkItemId", "GET " + set + "WorkItems?$skip=4&$select=Title%2CWorkItemId" },
                    session.Server.Requests.Where(r => !r.EndsWith("$metadata")).ToArray());
            }
        }

        [Fact]
        public void AConditionTheFeedTakesGoesAsFilterAndOneItCannotTakeIsAppliedToWholeRows()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 3);
                string text = session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId);
                string set = "GET /org/" + session.ProjectId + "/_odata/v1.0/workitems";
                Assert.Equal(new[] { "Title", "Item 2" }, Run(text, "SELECT Title FROM WorkItems WHERE WorkItemId = 2"));
                // Decoded, this is $select=Title,WorkItemId and $filter=WorkItemId eq 2.
                Assert.Contains(set + "?$select=Title%2CWorkItemId&$filter=WorkItemId%20eq%202", session.Server.Requests);
                session.Server.Requests.Clear();
                // OR is not written as $filter: every column is read ($select would drop WorkItemId) and the WHERE is applied here.
                Assert.Equal(new[] { "Title", "Item 2", "Item 3" }, Run(text, "SELECT Title FROM WorkItems WHERE WorkItemId = 2 OR Title = 'Item 3'"));
                // One request, with no query options at all.
                Assert.Equal(new[] { set }, session.Server.Requests.Where(r => !r.EndsWith("$metadata")).ToArray());
            }
        }

        [Fact]
        public void AnOrderAndALimitTheFeedTakesGoAsOrderbyAndTopWithTheFilter()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 3);
                string text = session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId);
                Assert.Equal(new[] { "Title", "Item 3" }, Run(text, "SELECT Title FROM WorkItems WHERE WorkItemId > 1 ORDER BY Title DESC LIMIT 1"));
                // The filter keeps Items 2 and 3, Title descending puts Item 3 first, and $top=1
                // keeps only it; all of it runs at the service.
                Assert.Equal(new[] { "GET /org/" + session.ProjectId + "/_odata/v1.0/workitems?$select=Title%2CWorkItemId&$filter=WorkItemId%20gt%201&$orderby=Title%20desc&$top=1" },
                    session.Server.Requests.Where(r => !r.EndsWith("$metadata")).ToArray());
            }
        }

        [Fact]
        public void AWriteOnAViewIsRefusedAndSendsNothing()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 1);
                string text = session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId);
                var ex = Assert.ThrowsAny<System.Exception>(() => Run(text, "UPDATE WorkItems SET Title = 'x' WHERE WorkItemId = 1"));
                Assert.Contains("The read-only data source supports only SELECT queries.", ex.Message);
                // The refusal comes before anything but GET requests was sent.
                Assert.DoesNotContain(session.Server.Requests, r => !r.StartsWith("GET "));
            }
        }

        [Fact]
        public void AViewWhoseEntitySetTheMetadataDoesNotDescribeHasNoColumns()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 1);
                string text = session.ConnectionString("Schema=Analytics;ProjectId=" + session.ProjectId);
                // Areas is listed as a view even though $metadata does not describe it; asking for
                // its columns then throws.
                Assert.Contains("Areas", Run(text, "schema", "Views"));
                var ex = Assert.Throws<DataAccessException>(() => Run(text, "schema", "Columns", "Areas"));
                Assert.Contains("Unable to retrieve columns for table [Areas]", ex.Message);
            }
        }

        [Fact]
        public void InTheCloudTheFeedIsReadFromTheAnalyticsHostThroughTheProxyWithTheAccessToken()
        {
            using (var session = new DevOpsSession())
            using (var proxy = new Stubs.DevOps.AzureCloudProxy(session.Server, OAuthTests.Certificate(session.Folder)))
            {
                WorkItems(session, 1);
                string token = "at-cloud";
                session.Server.IssuedAccessTokens.Add(token);
                string cloud = "Organization=org;AuthScheme=OAuth;OAuthClientId=client;OAuthAccessToken=" + token + ";Schema=Analytics;ProjectId=" + session.ProjectId
                    + ";ProxyAutoDetect=false;ProxyServer=127.0.0.1;ProxyPort=" + proxy.Port + ";SSLServerCert=" + Path.Combine(session.Folder, "cert.pem");
                // Auto-detect is off, so the stub is reached only through the given proxy.
                Assert.Equal(new[] { "WorkItemId\tTitle\tChangedDate", "1\tItem 1\t2026-01-01 08:00:00" }, Run(cloud, "SELECT * FROM WorkItems"));
                Assert.NotEmpty(proxy.Connected);
                // Every host the proxy was asked to reach is the Analytics host.
                Assert.All(proxy.Connected, host => Assert.Equal("analytics.dev.azure.com", host));
                Assert.Contains(session.Server.Requests, r => r == "GET /org/" + session.ProjectId + "/_odata/v1.0/workitems");
            }
        }

        [Fact]
        public void TheAnalyticsSchemaNeedsAProjectBeforeAnyRequest()
        {
            using (var session = new DevOpsSession())
            {
                WorkItems(session, 1);
                var ex = Assert.Throws<DataAccessException>(() => Run(session.ConnectionString("Schema=Analytics"), "SELECT * FROM WorkItems"));
                Assert.Equal("ProjectId is Required to access Analytics service.", ex.Message);
                // The missing ProjectId is caught before even $metadata is asked for.
                Assert.Empty(session.Server.Requests);
            }
        }
    }
}
