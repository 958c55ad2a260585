using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevOpsConnector;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>The procedures OperationRouter serves, run through their .rsb scripts.</summary>
    public class ProcedureTests
    {
        /// <summary>
        /// Pairs are read as name, value, name, value. An odd count makes pairs[i + 1] run past the
        /// array and throw IndexOutOfRangeException. No pairs gives an empty set of inputs.
        /// </summary>
        private static ObjectDictionary Inputs(params string[] pairs)
        {
            var inputs = new ObjectDictionary();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                inputs.G(pairs[i], pairs[i + 1]);
            }
            return inputs;
        }

        /// <summary>
        /// Single() throws unless the procedure answers with exactly one row, so every call through
        /// here also checks that there is one result row.
        /// </summary>
        private static string Status(DevOpsConnection connection, string procedure, ObjectDictionary inputs)
        {
            return DevOpsStart.Procedure(connection, procedure, inputs).Single().GetValue("Status");
        }

        [Fact]
        public void StartRunsDownloadBuildLogsAndWritesTheLogFile()
        {
            using (var session = new DevOpsSession())
            {
                // The file name written under FileLocation comes from the attachment name given
                // here, not from the URL.
                session.Server.AddFile("/org/" + session.ProjectId + "/_apis/build/builds/7/logs/3", Encoding.UTF8.GetBytes("build log"), "application/zip", "logs_3.zip");
                var output = new StringWriter();
                // Run takes command-line style arguments: "exec", the procedure name, then
                // Name=Value inputs. Results are written tab-separated, so a success appears as
                // "Status\tSuccess".
                DevOpsStart.Run(session.ConnectionString(), new[] { "exec", "DownloadBuildLogs", "ProjectId=" + session.ProjectId, "BuildId=7", "LogId=3", "FileLocation=" + session.Folder }, output);
                Assert.Contains("Status\tSuccess", output.ToString());
                Assert.Equal("build log", File.ReadAllText(session.Folder + "logs_3.zip"));
            }
        }

        [Fact]
        public void TheOtherDownloadsReadTheirAddressesAndKeepTheAttachmentNames()
        {
            using (var session = new DevOpsSession())
            {
                string p = "/org/" + session.ProjectId;
                session.Server.AddFile(p + "/_apis/build/builds/7/report", Encoding.UTF8.GetBytes("report"), "text/html", "report.html");
                session.Server.AddFile(p + "/_apis/release/releases/5/logs", Encoding.UTF8.GetBytes("release"), "application/zip", "release_5.zip");
                session.Server.AddFile(p + "/_apis/test/Runs/4/Results/2/attachments/9", Encoding.UTF8.GetBytes("result"), "text/plain", "result.txt");
                session.Server.AddFile(p + "/_apis/git/repositories/" + session.RepositoryId + "/pullRequests/2/attachments/shot.png", Encoding.UTF8.GetBytes("png"), "image/png", "shot.png");
                var connection = DevOpsStart.Open(session.ConnectionString());
                Assert.Equal("Success", Status(connection, "DownloadBuildReport", Inputs("ProjectId", session.ProjectId, "BuildId", "7", "FileLocation", session.Folder)));
                Assert.Equal("Success", Status(connection, "DownloadReleaseLogs", Inputs("ProjectId", session.ProjectId, "ReleaseId", "5", "FileLocation", session.Folder)));
                Assert.Equal("Success", Status(connection, "DownloadTestAttachment", Inputs("ProjectId", session.ProjectId, "RunId", "4", "ResultId", "2", "AttachmentId", "9", "FileLocation", session.Folder)));
                Assert.Equal("Success", Status(connection, "DownloadPullRequestAttachment", Inputs("ProjectId", session.ProjectId, "RepositoryId", session.RepositoryId, "PullRequestId", "2", "FileName", "shot.png", "FileLocation", session.Folder)));
                connection.CloseConnection();
                // Sorting makes the check independent of the order Directory.GetFiles returns
                // names in.
                Assert.Equal(new[] { "release_5.zip", "report.html", "result.txt", "shot.png" }, Directory.GetFiles(session.Folder).Select(Path.GetFileName).OrderBy(n => n).ToArray());
                // This pins both the path and the api-version the report download sends.
                Assert.Contains("GET " + p + "/_apis/build/builds/7/report?api-version=6.0-preview.2", session.Server.Requests);
            }
        }

        [Fact]
        public void AnAttachmentNameKeepsOnlyItsFileNameSoTheFileStaysInTheFolder()
        {
            using (var session = new DevOpsSession())
            {
                // Used as given, "../escaped.html" would land one folder above session.Folder.
                session.Server.AddFile("/org/" + session.ProjectId + "/_apis/build/builds/7/report", Encoding.UTF8.GetBytes("x"), "text/html", "../escaped.html");
                var connection = DevOpsStart.Open(session.ConnectionString());
                Assert.Equal("Success", Status(connection, "DownloadBuildReport", Inputs("ProjectId", session.ProjectId, "BuildId", "7", "FileLocation", session.Folder)));
                Assert.True(File.Exists(session.Folder + "escaped.html"));
                // TrimEnd('/') drops the trailing separator so that GetDirectoryName gives the
                // folder's parent, not the folder itself.
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(session.Folder.TrimEnd('/')), "escaped.html")));
            }
        }

        [Fact]
        public void DeleteTestCaseRemovesTheCase()
        {
            using (var session = new DevOpsSession())
            {
                string cases = "/org/" + session.ProjectId + "/_apis/testplan/testcases";
                session.Server.Add(cases, new Dictionary<string, object> { { "id", 11 } });
                session.Server.Add(cases, new Dictionary<string, object> { { "id", 12 } });
                var connection = DevOpsStart.Open(session.ConnectionString());
                Assert.Equal("Success", Status(connection, "DeleteTestCase", Inputs("ProjectId", session.ProjectId, "TestCaseId", "11")));
                Assert.Equal("12", session.Server.Records(cases).Single()["id"].ToString());
            }
        }

        [Fact]
        public void GetOAuthAuthorizationUrlBuildsTheTenantsSignInAddress()
        {
            // No server is started because building the sign-in address needs no request.
            var connection = DevOpsStart.Open("Organization=org;AuthScheme=OAuth;OAuthClientId=client;AzureTenant=contoso;CallbackURL=http://localhost:33333");
            var url = DevOpsStart.Procedure(connection, "GetOAuthAuthorizationURL", Inputs("State", "s1")).Single().GetValue("URL");
            connection.CloseConnection();
            // The callback URL is percent-encoded inside redirect_uri, and AzureTenant becomes the
            // first path segment.
            Assert.Equal("https://login.microsoftonline.com/contoso/oauth2/authorize?client_id=client&response_type=code&redirect_uri=http%3A%2F%2Flocalhost%3A33333&state=s1", url);
        }

        [Fact]
        public void TheOAuthProceduresRefuseAConnectionThatSignsInWithAToken()
        {
            using (var session = new DevOpsSession())
            {
                var connection = DevOpsStart.Open(session.ConnectionString());
                // Both refusals come before anything is sent, which the empty request log below
                // checks.
                Assert.Throws<DataAccessException>(() => DevOpsStart.Procedure(connection, "GetOAuthAuthorizationURL", Inputs()));
                Assert.Throws<DataAccessException>(() => DevOpsStart.Procedure(connection, "RefreshOAuthAccessToken", Inputs("OAuthRefreshToken", "r")));
                Assert.Empty(session.Server.Requests);
            }
        }

        [Fact]
        public void SetProjectPropertiesSendsTheJsonPatch()
        {
            using (var session = new DevOpsSession())
            {
                var connection = DevOpsStart.Open(session.ConnectionString());
                // Op, Path and Value form one JSON Patch operation. The property is then read back
                // under "Alias", without the leading slash.
                Assert.Equal("Success", Status(connection, "SetProjectProperties", Inputs("ProjectId", session.ProjectId, "Op", "add", "Path", "/Alias", "Value", "A1")));
                Assert.Equal("A1", session.Server.ProjectProperties(session.ProjectId)["Alias"].ToString());
            }
        }
    }
}
