using System;
using System.IO;
using System.Linq;
using DevOpsConnector;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    public class ConnectionTests
    {
        [Fact]
        public void StartOpensWithAPersonalAccessTokenAndConnectOnOpenListsTheProjects()
        {
            using (var session = new DevOpsSession())
            {
                var output = new StringWriter();
                Assert.Equal(0, DevOpsStart.Run(session.ConnectionString("ConnectOnOpen=true"), new[] { "open" }, output));
                Assert.Contains("Opened", output.ToString());
                // Exactly one request is sent: the project list at the default API version 6.0.
                Assert.Equal(new[] { "GET /org/_apis/projects?api-version=6.0" }, session.Server.Requests.ToArray());
            }
        }

        [Fact]
        public void WithoutConnectOnOpenNothingIsSentAtOpen()
        {
            using (var session = new DevOpsSession())
            {
                DevOpsStart.Open(session.ConnectionString()).CloseConnection();
                Assert.Empty(session.Server.Requests);
            }
        }

        [Fact]
        public void AConnectionClosedAndOpenedAgainListsTheViewsTheServerHasNow()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddQuery(session.ProjectId, "Mine", new[] { "System.Id" }, "System.AssignedTo", "me");
                string text = session.ConnectionString("AzureDevOpsServiceAPI=6.0;ProjectId=" + session.ProjectId);
                DevOpsConnection connection = DevOpsStart.Open(text);
                Assert.Equal(new[] { "Query_Mine" }, connection.GetViews(null, null, null).Select(t => t.GetTableName()).ToArray());
                connection.CloseConnection();
                // This view is added after the first open; the reopened connection must list it,
                // so views are not kept from before.
                session.Server.AddQuery(session.ProjectId, "Theirs", new[] { "System.Id" }, "System.AssignedTo", "you");
                ObjectDictionary given = ColumnLister.X(text);
                // Every given setting is set on the closed connection again before it reopens.
                foreach (string name in given.Keys) connection.SetConnectionProperty(name, (string)given.Get(name));
                connection.OpenConnection();
                Assert.Equal(new[] { "Query_Mine", "Query_Theirs" }, connection.GetViews(null, null, null).Select(t => t.GetTableName()).ToArray());
                connection.CloseConnection();
            }
        }

        [Fact]
        public void EnableFIPSModeOpensWithTheFipsSetting()
        {
            using (var session = new DevOpsSession())
            {
                DevOpsStart.Open(session.ConnectionString("EnableFIPSMode=true")).CloseConnection();
                // UseFIPSCompliantAPI is static, so once set it holds for the whole process.
                Assert.True(ConnectionStringParser.UseFIPSCompliantAPI);
            }
        }

        [Fact]
        public void TheLogGoesToTheFileTheSettingsNameAtTheirVerbosity()
        {
            using (var session = new DevOpsSession())
            {
                string log = Path.Combine(session.Folder, "devops.log");
                DevOpsStart.Open(session.ConnectionString("Logfile=" + log + ";Verbosity=3")).CloseConnection();
                string text = File.ReadAllText(log);
                Assert.Contains("Opened AzureDevOps connection.", text);
                // The token is written to the log masked, never as its value.
                Assert.Contains("personalaccesstoken=*****", text);
                Assert.DoesNotContain(session.Server.PersonalAccessToken, text);
            }
        }

        [Fact]
        public void AWrongTokenFailsAtOpenWhenConnectOnOpenIsSet()
        {
            using (var session = new DevOpsSession())
            {
                // Only the token is swapped, so the 401 can come from nothing else.
                var text = session.ConnectionString("ConnectOnOpen=true").Replace(session.Server.PersonalAccessToken, "wrong");
                var error = Assert.Throws<DataAccessException>(() => DevOpsStart.Open(text));
                Assert.Equal("401", error.GetCode());
            }
        }

        [Theory]
        [InlineData("AzureDevOpsServiceAPI=7.0;ConnectOnOpen=true", "Invalid AzureDevOpsServiceAPI connection String value. The values supported 5.1, 6.0")]
        [InlineData("AuthScheme=OAuth;ConnectOnOpen=true", "On Premise Edition supports only Basic Auth Scheme.")]
        public void SettingsTheServiceRefusesAreRejectedBeforeAnyRequest(string extra, string message)
        {
            using (var session = new DevOpsSession())
            {
                var error = Assert.Throws<DataAccessException>(() => DevOpsStart.Open(session.ConnectionString(extra)));
                Assert.Equal(message, error.Message);
                // The refusal comes from the settings alone: the server received nothing.
                Assert.Empty(session.Server.Requests);
            }
        }
    }
}
