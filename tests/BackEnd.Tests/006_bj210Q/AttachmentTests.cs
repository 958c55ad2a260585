using System;
using System.IO;
using System.Linq;
using System.Text;
using bj210Q;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    public class AttachmentTests {
        [Fact]
        public void UploadThenDownloadALocalFile() {
            using (var site = new JiraStandIn()) {
                var issue = site.AddIssue("PRJ", "with a file");
                var session = new JiraSession(JiraSession.Basic(site));
                // A unique folder per run, so files from other runs cannot be picked up.
                string folder = Path.Combine(Path.GetTempPath(), "jira-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                string local = Path.Combine(folder, "notes.txt");
                File.WriteAllText(local, "line one\nline two");

                // A null statement with name/value pairs calls the procedure by its operationName.
                var upload = session.Context(null, "operationName", "UploadAttachment", "IssueKey", (string)issue["key"], "FileLocation", local);
                new StoredProcedureOperation().RunStep(upload);
                var uploaded = upload.Rows.Single();
                // Success is returned as the string "true", not a boolean.
                Assert.Equal("true", uploaded.GetValue("Success"));
                string id = uploaded.GetValue("AttachmentId");
                Assert.Equal("line one\nline two", Encoding.UTF8.GetString(site.AttachmentContent[id]));
                // The uploaded attachment keeps the local file's name.
                Assert.Equal("notes.txt", (string)issue["fields"]["attachment"][0]["filename"]);

                string target = Path.Combine(folder, "out");
                Directory.CreateDirectory(target);
                // For a download FileLocation is a folder; the file is written under the
                // attachment's filename.
                var download = session.Context(null, "operationName", "DownloadAttachment", "AttachmentId", id, "FileLocation", target);
                new StoredProcedureOperation().RunStep(download);
                Assert.Equal("line one\nline two", File.ReadAllText(Path.Combine(target, "notes.txt")));
            }
        }

        [Fact]
        public void AttachmentsAreSelectedFromTheIssuesAndDeleted() {
            using (var site = new JiraStandIn()) {
                var first = site.AddIssue("PRJ", "one");
                site.AddIssue("PRJ", "none");
                var third = site.AddIssue("PRJ", "three");
                var session = new JiraSession(JiraSession.Basic(site));
                foreach (var issue in new[] { first, third }) {
                    string local = Path.Combine(Path.GetTempPath(), "att-" + Guid.NewGuid().ToString("N") + ".txt");
                    File.WriteAllText(local, (string)issue["key"]);
                    // IssueId is accepted in place of IssueKey.
                    new StoredProcedureOperation().RunStep(session.Context(null, "operationName", "UploadAttachment", "IssueId", (string)issue["id"], "FileLocation", local));
                }

                var select = session.Statement("Attachments", "SELECT * FROM Attachments");
                new SelectOperation().RunStep(select);
                // The issue without attachments yields no row, so only the first and third appear.
                Assert.Equal(new[] { (string)first["key"], (string)third["key"] }, select.Rows.Select(r => r.GetValue("IssueKey")));
                Assert.Equal((string)first["id"], select.Rows[0].GetValue("IssueId"));
                // Size is in bytes: the file holds the key "PRJ-1", five characters.
                Assert.Equal("5", select.Rows[0].GetValue("Size"));
                string id = select.Rows[0].GetValue("Id");

                var delete = session.Statement("Attachments", "DELETE FROM Attachments WHERE Id = @id", JiraSession.Values("id", id));
                new DeleteOperation().RunStep(delete);
                // Deleting removes both the stored content and the issue's attachment entry.
                Assert.False(site.AttachmentContent.ContainsKey(id));
                Assert.Empty(first["fields"]["attachment"]);
                Assert.Contains("DELETE /rest/api/2/attachment/" + id, site.Requests);
            }
        }

        [Fact]
        public void EachRowOfASeveralRowInsertIsUploaded() {
            using (var site = new JiraStandIn()) {
                var first = site.AddIssue("PRJ", "one");
                var second = site.AddIssue("PRJ", "two");
                var session = new JiraSession(JiraSession.Basic(site));
                // GetTempFileName creates empty files; the attachment name is taken from each
                // path.
                string a = Path.GetTempFileName(), b = Path.GetTempFileName();

                // Each VALUES tuple is uploaded separately to its own issue.
                session.Query("INSERT INTO Attachments (IssueKey, FilePath) VALUES ('PRJ-1', '" + a + "'), ('PRJ-2', '" + b + "')");

                Assert.Equal(Path.GetFileName(a), (string)first["fields"]["attachment"].Single()["filename"]);
                Assert.Equal(Path.GetFileName(b), (string)second["fields"]["attachment"].Single()["filename"]);
            }
        }

        [Fact]
        public void AnInsertedFileOrContentIsUploadedUnderTheNameGiven() {
            using (var site = new JiraStandIn()) {
                var issue = site.AddIssue("PRJ", "one");
                var session = new JiraSession(JiraSession.Basic(site));
                string local = Path.GetTempFileName();

                session.Query("INSERT INTO Attachments (IssueKey, FilePath, Name) VALUES ('PRJ-1', '" + local + "', 'renamed.txt')");
                // ContentEncoded is decoded before upload; in both forms the Name column sets the
                // filename.
                session.Query("INSERT INTO Attachments (IssueKey, ContentEncoded, Name) VALUES ('PRJ-1', 'aGVsbG8=', 'hello.txt')");

                Assert.Equal(new[] { "renamed.txt", "hello.txt" }, issue["fields"]["attachment"].Select(a => (string)a["filename"]));
                Assert.Equal("hello", Encoding.UTF8.GetString(site.AttachmentContent[(string)issue["fields"]["attachment"][1]["id"]]));
            }
        }

        [Fact]
        public void UploadWithoutAnIssueIsRefused() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var upload = session.Context(null, "operationName", "UploadAttachment", "FileLocation", "/tmp/x.txt");
                // Refused before any upload, so no content is stored.
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new StoredProcedureOperation().RunStep(upload));
                Assert.Contains("IssueId/IssueKey is required", ex.Message);
                Assert.Empty(site.AttachmentContent);
            }
        }

        [Fact]
        public void UploadToAMissingIssueIsTheSitesError() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                string local = Path.GetTempFileName();
                var upload = session.Context(null, "operationName", "UploadAttachment", "IssueKey", "NOPE-1", "FileLocation", local);
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new StoredProcedureOperation().RunStep(upload));
                // The site's own error message comes back inside the EvdeFenException.
                Assert.Contains("Issue does not exist", ex.Message);
            }
        }
    }
}
