using System;
using System.Linq;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>INSERT, UPDATE and DELETE on a REST table, each one request to the table's write path.</summary>
    public class WriteTests
    {
        [Fact]
        public void StartInsertsUpdatesAndDeletesAProject()
        {
            using (var session = new DevOpsSession())
            {
                string text = session.ConnectionString();
                // The server assigns the new id, so the check reads it from the stored record and
                // expects it first in the returned row.
                string[] inserted = TableTests.Run(text, "INSERT INTO Projects (Name, Description) VALUES ('Gamma', 'third')");
                Assert.Contains("POST /org/_apis/projects?api-version=6.0", session.Server.Requests);
                var gamma = session.Server.Records("/org/_apis/projects").Single(p => (string)p["name"] == "Gamma");
                Assert.Equal("third", gamma["description"]);
                Assert.StartsWith(Convert.ToString(gamma["id"]) + "\tGamma\tthird", inserted[1]);

                // The key in WHERE names the item's path for the PATCH.
                TableTests.Run(text, "UPDATE Projects SET Description = 'changed' WHERE Id = @id", "id", session.ProjectId);
                Assert.Contains("PATCH /org/_apis/projects/" + session.ProjectId + "?api-version=6.0", session.Server.Requests);
                Assert.Equal("changed", session.Server.Records("/org/_apis/projects").Single(p => Convert.ToString(p["id"]) == session.ProjectId)["description"]);

                TableTests.Run(text, "DELETE FROM Projects WHERE Id = @id", "id", session.ProjectId);
                Assert.Contains("DELETE /org/_apis/projects/" + session.ProjectId + "?api-version=6.0", session.Server.Requests);
                // Only the inserted Gamma remains after the session's project is deleted.
                Assert.Equal(new[] { "Gamma" }, session.Server.Records("/org/_apis/projects").Select(p => (string)p["name"]).ToArray());
            }
        }

        [Fact]
        public void AWorkItemIsCreatedAndChangedByAJsonPatchAtItsTypesPath()
        {
            using (var session = new DevOpsSession())
            {
                string text = session.ConnectionString();
                string path = "/org/" + session.ProjectId + "/_apis/wit/workitems";
                // WorkItemType goes into the path as $Bug. ProjectId picks the project path and is
                // not stored on the item.
                string[] inserted = TableTests.Run(text, "INSERT INTO WorkItems (Title, WorkItemType, ProjectId) VALUES ('Crash', 'Bug', @project)", "project", session.ProjectId);
                Assert.Contains("POST " + path + "/$Bug?api-version=6.0", session.Server.Requests);
                var item = session.Server.Records(path).Single();
                var fields = (System.Collections.Generic.Dictionary<string, object>)item["fields"];
                Assert.Equal("Crash", fields["System.Title"]);
                Assert.Equal("Bug", fields["System.WorkItemType"]);
                Assert.False(item.ContainsKey("projectId"));
                Assert.StartsWith(Convert.ToString(item["id"]), inserted[1]);

                // The Id goes into the path, and the new State is sent as the System.State field.
                TableTests.Run(text, "UPDATE WorkItems SET State = 'Done' WHERE Id = @id AND ProjectId = @project", "id", item["id"], "project", session.ProjectId);
                Assert.Contains("PATCH " + path + "/" + item["id"] + "?api-version=6.0", session.Server.Requests);
                Assert.Equal("Done", fields["System.State"]);
            }
        }

        [Fact]
        public void ADeleteWithoutTheKeyNamesNoPathAndSendsNothing()
        {
            using (var session = new DevOpsSession())
            {
                // Without the key, the write path keeps its {projectId} placeholder. The error
                // names that path, nothing is sent, and the record stays.
                var error = Assert.ThrowsAny<Exception>(() => TableTests.Run(session.ConnectionString(), "DELETE FROM Projects WHERE Name = 'Alpha'"));
                Assert.Contains("_apis/projects/{projectId}", error.Message);
                Assert.DoesNotContain(session.Server.Requests, r => r.StartsWith("DELETE"));
                Assert.Single(session.Server.Records("/org/_apis/projects"));
            }
        }
    }
}
