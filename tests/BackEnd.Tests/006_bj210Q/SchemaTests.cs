using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using bj210Q;
using EvdeFen.Sql;
using Stubs.Jira;
using Xunit;

namespace BackEnd.Tests.bj210Q {
    public class SchemaTests {
        [Fact]
        public void TablesAndViewsAreListedForTheDeployment() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var access = JiraDataAccessFactory.CreateDataAccess(session.Connection, DataAccessOptions.EnhancedQuery);
                var tables = access.GetTables(null, null, null, new[] { "TABLE" }).Select(t => t.GetTableName()).ToList();
                Assert.Equal(new[] { "Issues", "Users", "Attachments", "Projects", "Comments", "Worklogs" }, tables.Take(6));
                // Then the tables with a script of their own; the *Internal scripts only hold the columns of the tables above.
                Assert.Contains("Boards", tables);
                Assert.Contains("ProjectVersions", tables);
                Assert.DoesNotContain(tables, t => t.EndsWith("Internal"));
                Assert.Equal("/json/issues/fields/attachment", access.GetTables(null, null, "Attachments", null).Single().GetExtraInfo("other:SubRepeatElement"));

                var views = access.GetTables(null, null, null, new[] { "VIEW" }).Select(t => t.GetTableName()).ToList();
                Assert.Equal(new[] { "Watchers", "IssueChangelogs", "Roles", "FavouriteFilters" }, views.Take(4));
                Assert.Contains("Dashboards", views);
                Assert.DoesNotContain("Boards", views);
                Assert.Equal(new[] { "Id", "ProjectId", "ProjectKey", "Name" }, access.GetColumns(null, null, "ProjectVersions").Select(c => c.GetColumnName()).Take(4));

                site.DeploymentType = "Cloud";
                site.Password = "token";
                var cloud = new JiraSession("Url=" + site.Url + ";User=admin;ApiToken=token");
                var cloudViews = cloud.Context(null);
                new ListViewsOperation().RunStep(cloudViews);
                Assert.Contains("TimeTrackingProviders", cloudViews.Rows.Select(r => r.GetValue("TableName")));
            }
        }

        [Fact]
        public void ColumnsComeFromTheTableScriptAndTheSitesCustomFields() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var users = session.Context("Users");
                new ListColumnsOperation().RunStep(users);
                Assert.Equal(new[] { "Key", "Name", "DisplayName", "EmailAddress", "Active", "TimeZone", "GroupName" }, users.Rows.Select(r => r.GetValue("ColumnName")));

                var create = session.Context(null, "operationName", "CreateCustomField", "Name", "Story Points", "Type", "com.atlassian.jira.plugin.system.customfieldtypes:float", "SearcherKey", "com.atlassian.jira.plugin.system.customfieldtypes:exactnumber");
                new StoredProcedureOperation().RunStep(create);
                var field = site.Collections["field"].Single(f => (bool)f["custom"]);
                Assert.Equal("Story Points", (string)field["name"]);

                var issues = session.Context("Issues");
                new ListColumnsOperation().RunStep(issues);
                var names = issues.Rows.Select(r => r.GetValue("ColumnName")).ToList();
                Assert.Contains("Summary", names);
                var custom = issues.Rows.Single(r => r.GetValue("ColumnName") == "Story Points");
                Assert.Equal("fields/" + (string)field["id"], custom.GetValue("other:relativexpath"));
                Assert.Equal("float", custom.GetValue("other:customFieldType"));
            }
        }

        [Fact]
        public void CreateSchemaWritesTheTablesScript() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                string folder = Path.Combine(Path.GetTempPath(), "jira-schema-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);

                var result = session.Query("EXEC CreateSchema TableName = 'Comments', FileLocation = @folder", JiraSession.Values("folder", folder)).Single();

                string file = Path.Combine(folder, "Comments.rsd");
                Assert.Equal(file, result["FileData"]);
                var attrs = XDocument.Load(file).Descendants("attr").ToList();
                Assert.Equal("Id", (string)attrs[0].Attribute("name"));
                Assert.Contains(attrs, a => (string)a.Attribute("name") == "Body" && (string)a.Attribute(XName.Get("relativexpath", "http://apiscript.com/other?v1")) == "body");
            }
        }

        [Fact]
        public void CreateSchemaNeedsATable() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new CreateSchemaOperation().RunStep(session.Context(null, "FileLocation", "/tmp")));
                Assert.Contains("TableName", ex.Message);
            }
        }
    }
}
