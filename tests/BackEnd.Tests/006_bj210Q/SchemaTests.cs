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
                var tables = session.Context(null);
                new xAS().uZ(tables);
                Assert.Equal(new[] { "Issues", "Users", "Attachments", "Projects", "Comments", "Worklogs" }, tables.Rows.Select(r => r.Cx("TableName")));
                Assert.Equal("/json/issues/fields/attachment", tables.Rows[2].Cx("other:SubRepeatElement"));

                var views = session.Context(null);
                new xAi().uZ(views);
                Assert.Equal(new[] { "Watchers", "IssueChangelogs", "Roles", "FavouriteFilters" }, views.Rows.Select(r => r.Cx("TableName")));

                site.DeploymentType = "Cloud";
                site.Password = "token";
                var cloud = new JiraSession("Url=" + site.Url + ";User=admin;ApiToken=token");
                var cloudViews = cloud.Context(null);
                new xAi().uZ(cloudViews);
                Assert.Contains("TimeTrackingProviders", cloudViews.Rows.Select(r => r.Cx("TableName")));
            }
        }

        [Fact]
        public void ColumnsComeFromTheTableScriptAndTheSitesCustomFields() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var users = session.Context("Users");
                new xAc().uZ(users);
                Assert.Equal(new[] { "Key", "Name", "DisplayName", "EmailAddress", "Active", "TimeZone", "GroupName" }, users.Rows.Select(r => r.Cx("ColumnName")));

                var create = session.Context(null, "operationName", "CreateCustomField", "Name", "Story Points", "Type", "com.atlassian.jira.plugin.system.customfieldtypes:float", "SearcherKey", "com.atlassian.jira.plugin.system.customfieldtypes:exactnumber");
                new xAF().uZ(create);
                var field = site.Collections["field"].Single(f => (bool)f["custom"]);
                Assert.Equal("Story Points", (string)field["name"]);

                var issues = session.Context("Issues");
                new xAc().uZ(issues);
                var names = issues.Rows.Select(r => r.Cx("ColumnName")).ToList();
                Assert.Contains("Summary", names);
                var custom = issues.Rows.Single(r => r.Cx("ColumnName") == "Story Points");
                Assert.Equal("fields/" + (string)field["id"], custom.Cx("other:relativexpath"));
                Assert.Equal("float", custom.Cx("other:customFieldType"));
            }
        }

        [Fact]
        public void CreateSchemaWritesTheTablesScript() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                string folder = Path.Combine(Path.GetTempPath(), "jira-schema-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                var context = session.Context("Comments", "FileLocation", folder);
                new WD().uZ(context);

                string file = Path.Combine(folder, "Comments.rsd");
                Assert.Equal(file, context.Rows.Single().Cx("FileData"));
                var attrs = XDocument.Load(file).Descendants("attr").ToList();
                Assert.Equal("Id", (string)attrs[0].Attribute("name"));
                Assert.Contains(attrs, a => (string)a.Attribute("name") == "Body" && (string)a.Attribute(XName.Get("relativexpath", "http://apiscript.com/other?v1")) == "body");
            }
        }

        [Fact]
        public void CreateSchemaNeedsATable() {
            using (var site = new JiraStandIn()) {
                var session = new JiraSession(JiraSession.Basic(site));
                var ex = Assert.ThrowsAny<EvdeFenException>(() => new WD().uZ(session.Context(null, "FileLocation", "/tmp")));
                Assert.Contains("TableName", ex.Message);
            }
        }
    }
}
