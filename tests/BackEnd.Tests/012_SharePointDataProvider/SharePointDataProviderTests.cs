using System.ComponentModel;
using System.Data.CData.SharePoint;
using Stubs.SharePoint;
using EvdeFen.Script;
using SharePointDataProvider;
using Xunit;

namespace BackEnd.Tests.SharePointDataProvider
{
    /// <summary>
    /// The jobs of 012 from right behind the licence check (the data connection that Open creates
    /// once the check has passed), against the SharePoint stand-in of stubs/SharePoint.
    /// </summary>
    public class SharePointDataProviderTests
    {
        private static ConnectionInfo RestConnection(SharePointStandIn site)
        {
            SharePointConnection connection = new SharePointConnection("URL=" + site.Url + ";Schema=REST;SharePointEdition=SharePoint OnPremise;User=tester;Password=secret");
            return connection.CreateDataConnection();
        }

        internal static ScriptItem Run(ConnectionInfo connection, string procedure, params string[] inputs)
        {
            ConnectionParameters input = new ConnectionParameters();
            for (int i = 0; i < inputs.Length; i += 2)
            {
                input.SetValue(inputs[i], inputs[i + 1]);
            }
            ScriptItem[] rows = connection.RunScript(procedure, input);
            Assert.Single(rows);
            return rows[0];
        }

        [Fact]
        public void OpenRefusesEveryKey()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                Assert.Throws<LicenseException>(() => new SharePointConnection("URL=" + site.Url + ";Schema=REST").Open());
                Assert.Throws<LicenseException>(() => new SharePointConnection("URL=" + site.Url + ";Schema=REST;RTK=ABCDEF-0123456789").Open());
                Assert.Empty(site.Requests);
            }
        }

        [Fact]
        public void TestConnectionReachesTheSite()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                ConnectionInfo connection = RestConnection(site);
                new BaseDataAccess(connection, null).TestConnection();
                Assert.Contains("GET /sites/test/_api/web/", site.Requests);

                // On premise, a site that answers with an unrecognized response still passes; a
                // server that cannot be reached fails.
                ConnectionInfo otherSite = new SharePointConnection("URL=" + site.Url + "/missing;Schema=REST;SharePointEdition=SharePoint OnPremise").CreateDataConnection();
                new BaseDataAccess(otherSite, null).TestConnection();
                ConnectionInfo noServer = new SharePointConnection("URL=http://127.0.0.1:1/sites/test;Schema=REST;SharePointEdition=SharePoint OnPremise").CreateDataConnection();
                Assert.Throws<System.Net.WebException>(() => new BaseDataAccess(noServer, null).TestConnection());
            }
        }

        [Fact]
        public void GetSchemaTablesAndColumnsOfTheLists()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 3);
                site.AddList("Notes", "Notes", 0);
                site.AddItem("Tasks", new System.Collections.Generic.Dictionary<string, string> { { "Title", "one" } });
                site.AddField("Tasks", "Due Date");
                ConnectionInfo connection = RestConnection(site);
                System.Data.DataTable tables = SharePointConnection.BuildSchema(connection, "Tables", null);
                Assert.Equal(new[] { "Tasks", "Notes" }, System.Array.ConvertAll(tables.Select(), r => (string)r["TABLE_NAME"]));
                Assert.Equal("TABLE", tables.Rows[0]["TABLE_TYPE"]);
                EvdeFen.Sql.TableInfo[] infos = connection.GetTables(null, null, null);
                Assert.Equal("TasksListItem", infos[0].GetExtraInfo("entity"));
                Assert.Equal("1", infos[0].GetExtraInfo("other:itemcount"));
                Assert.Contains("/_api/Web/Lists(guid'", infos[1].GetExtraInfo("other:TableHref"));
                System.Data.DataTable columns = SharePointConnection.BuildSchema(connection, "Columns", new[] { null, null, "Tasks" });
                Assert.Equal(new[] { "ID", "Title", "Modified", "DueDate" }, System.Array.ConvertAll(columns.Select(), r => (string)r["COLUMN_NAME"]));
                Assert.Equal((int)System.Data.DbType.Int32, columns.Rows[0]["DATA_TYPE"]);
                Assert.Equal(true, columns.Rows[0]["IS_KEY"]);
                Assert.Equal(false, columns.Rows[1]["IS_KEY"]);
                Assert.Equal((int)System.Data.DbType.DateTime, columns.Rows[2]["DATA_TYPE"]);
                Assert.Throws<System.InvalidOperationException>(() => new SharePointConnection("URL=" + site.Url).GetSchema("Tables"));
            }
        }

        [Fact]
        public void SelectFromAListOverRest()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 4);
                site.AddField("Tasks", "Owner");
                string[] owners = { "ann", "bob", "ann", "cy" };
                for (int i = 0; i < owners.Length; i++)
                {
                    site.AddItem("Tasks", new System.Collections.Generic.Dictionary<string, string> { { "Title", "task " + (i + 1) }, { "Owner", owners[i] } });
                }
                ConnectionInfo connection = RestConnection(site);
                BaseDataAccess access = new BaseDataAccess(connection, null);

                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("SELECT * FROM Tasks WHERE Owner = 'ann' ORDER BY ID DESC"))), null, 0);
                System.Collections.Generic.List<string> titles = new System.Collections.Generic.List<string>();
                int title = System.Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "Title");
                while (result.Next())
                {
                    titles.Add((string)result.GetValue(title));
                }
                Assert.Equal(new[] { "task 3", "task 1" }, titles);
                Assert.Contains(site.Requests, r => r.Contains("$filter=Owner eq 'ann'"));

                // A filter the request cannot carry (NOT) is applied to the rows read; all pages are read.
                result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("SELECT Title FROM Tasks WHERE NOT Owner = 'ann'"))), null, 0);
                Assert.Single(result.GetMetadata());
                titles.Clear();
                while (result.Next())
                {
                    titles.Add((string)result.GetValue(0));
                }
                Assert.Equal(new[] { "task 2", "task 4" }, titles);
            }
        }

        private static int Execute(BaseDataAccess access, string sql)
        {
            return access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql))), null, 0).GetRowsAffected();
        }

        /// <summary>The rows of a query, each its values as text.</summary>
        private static System.Collections.Generic.List<string[]> Rows(BaseDataAccess access, string sql)
        {
            EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql))), null, 0);
            System.Collections.Generic.List<string[]> rows = new System.Collections.Generic.List<string[]>();
            while (result.Next())
            {
                string[] row = new string[result.GetMetadata().Length];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = System.Convert.ToString(result.GetValue(i));
                }
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void ViewsOfTheSiteTakeTheColumnsOfTheirEntitySets()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddUser("i:0#.w|ann", "Ann Lee", "ann@example.test");
                site.AddGroup("Editors");
                site.AddRole("Readers", "read");
                site.AddFile("/Shared Documents/a.txt", "text");
                ConnectionInfo connection = RestConnection(site);
                System.Data.DataTable columns = SharePointConnection.BuildSchema(connection, "Columns", new[] { null, null, "Users" });
                Assert.Equal(new[] { "Id", "LoginName", "Title", "Email", "GroupId" }, System.Array.ConvertAll(columns.Select(), r => (string)r["COLUMN_NAME"]));
                BaseDataAccess access = new BaseDataAccess(connection, null);
                Assert.Equal("Tasks", Assert.Single(Rows(access, "SELECT Title FROM Lists"))[0]);
                Assert.Equal(new[] { "Ann Lee", "ann@example.test" }, Assert.Single(Rows(access, "SELECT Title, Email FROM Users")));
                Assert.Equal("Editors", Assert.Single(Rows(access, "SELECT Title FROM Groups"))[0]);
                Assert.Equal(new[] { "Readers", "read" }, Assert.Single(Rows(access, "SELECT Name, Description FROM Roles")));
                Assert.Equal(new[] { "a.txt", "4" }, Assert.Single(Rows(access, "SELECT Name, Length FROM Files")));
            }
        }

        [Fact]
        public void AttachmentsOfAnItemCarryTheListAndItemIdTheyWereReadForAndTheDateOfTheirEntry()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Projects", "Projects", 0);
                string id = site.AddItem("Projects", new System.Collections.Generic.Dictionary<string, string> { { "Title", "Alpha" } }).ToString();
                site.AddAttachment("Projects", id, "plan.txt", "the plan");
                site.AddAttachment("Projects", id, "budget.txt", "the budget");
                ConnectionInfo connection = RestConnection(site);
                BaseDataAccess access = new BaseDataAccess(connection, null);
                System.Collections.Generic.List<string[]> rows = Rows(access, "SELECT FileName, ServerRelativeUrl, List, ItemID FROM Attachments WHERE List = 'Projects' AND ItemID = '" + id + "' AND FileName = 'plan.txt'");
                Assert.Equal(new[] { "plan.txt", "/Lists/Projects/Attachments/" + id + "/plan.txt", "Projects", id }, Assert.Single(rows));

                // Updated, typed datetime by the part's script, is the date of the feed's entry.
                Assert.Equal((int)System.Data.DbType.DateTime, SharePointConnection.BuildSchema(connection, "Columns", new[] { null, null, "Attachments" }).Select("COLUMN_NAME = 'Updated'")[0]["DATA_TYPE"]);
                System.DateTime before = System.DateTime.UtcNow.AddSeconds(-1);
                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("SELECT Updated FROM Attachments WHERE List = 'Projects' AND ItemID = '" + id + "' AND FileName = 'plan.txt'"))), null, 0);
                Assert.True(result.Next());
                Assert.InRange(Assert.IsType<System.DateTime>(result.GetValue(0)).ToUniversalTime(), before, System.DateTime.UtcNow.AddSeconds(1));
            }
        }

        [Fact]
        public void UsersOfAGroupCarryTheGroupIdTheyWereReadFor()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddUser("i:0#.w|ann", "Ann Lee", "ann@example.test");
                site.AddUser("i:0#.w|bob", "Bob Ray", "bob@example.test");
                site.AddGroup("Editors", "i:0#.w|bob");
                BaseDataAccess access = new BaseDataAccess(RestConnection(site), null);
                Assert.Equal(new[] { "Bob Ray", "1" }, Assert.Single(Rows(access, "SELECT Title, GroupId FROM Users WHERE GroupId = '1'")));
            }
        }

        [Fact]
        public void InsertUpdateAndDeleteListItemsOverRest()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                BaseDataAccess access = new BaseDataAccess(RestConnection(site), null);

                Assert.Equal(2, Execute(access, "INSERT INTO Tasks (Title, Owner) VALUES ('write it', 'ann'), ('test it', 'bob')"));
                Assert.Equal(new[] { "write it", "test it" }, site.Items("Tasks").ConvertAll(i => i["Title"]));

                // Without an ID the WHERE clause picks the items through a search.
                Assert.Equal(1, Execute(access, "UPDATE Tasks SET Owner = 'cy' WHERE Owner = 'bob'"));
                Assert.Equal(new[] { "ann", "cy" }, site.Items("Tasks").ConvertAll(i => i["Owner"]));
                Assert.Equal(1, Execute(access, "UPDATE Tasks SET Title = 'written' WHERE ID = 1"));
                Assert.Equal("written", site.Items("Tasks")[0]["Title"]);

                Assert.Equal(1, Execute(access, "DELETE FROM Tasks WHERE Owner = 'cy'"));
                Assert.Equal(new[] { "written" }, site.Items("Tasks").ConvertAll(i => i["Title"]));
                Assert.Throws<global::SharePointDataProvider.ConnectorException>(() => Execute(access, "DELETE FROM Tasks WHERE ID = 9"));
            }
        }

        [Fact]
        public void CheckOutCheckInAndUndoCheckOutADocument()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddFile("/Shared Documents/report.txt", "v1");
                ConnectionInfo connection = RestConnection(site);

                Assert.Equal("Success", Run(connection, "CHECKOUTDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt").GetAttr("Status"));
                Assert.True(site.IsCheckedOut("/Shared Documents/report.txt"));

                Assert.Equal("Success", Run(connection, "CHECKINDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt", "Comment", "it's done").GetAttr("Status"));
                Assert.False(site.IsCheckedOut("/Shared Documents/report.txt"));
                Assert.Equal("it's done", site.CheckInComment("/Shared Documents/report.txt"));

                // A document that is not checked out can be neither checked in nor given back.
                Assert.Equal("Failure", Run(connection, "CHECKINDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt").GetAttr("Status"));
                Assert.Equal("Failure", Run(connection, "DISCARDCHECKOUTDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt").GetAttr("Status"));

                Run(connection, "CHECKOUTDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt");
                Assert.Equal("Success", Run(connection, "DISCARDCHECKOUTDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt").GetAttr("Status"));
                Assert.False(site.IsCheckedOut("/Shared Documents/report.txt"));
            }
        }

        [Fact]
        public void CheckInKeepsACommentWithAHash()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddFile("/Shared Documents/report.txt", "v1");
                ConnectionInfo connection = RestConnection(site);
                Run(connection, "CHECKOUTDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt");

                Assert.Equal("Success", Run(connection, "CHECKINDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "report.txt", "Comment", "Fixes #12").GetAttr("Status"));
                Assert.Equal("Fixes #12", site.CheckInComment("/Shared Documents/report.txt"));
            }
        }

        [Fact]
        public void CreateFolderReturnsItsId()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                ConnectionInfo connection = RestConnection(site);
                ScriptItem row = Run(connection, "CREATEFOLDER.RSB", "RelativeURL", "Shared Documents", "FolderName", "Q1 reports");
                Assert.Equal("Success", row.GetAttr("Status"));
                Assert.False(string.IsNullOrEmpty(row.GetAttr("Id")));
                Assert.True(site.HasFolder("/Shared Documents/Q1 reports"));
            }
        }

        [Fact]
        public void CopyAndDeleteADocument()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddFile("/Shared Documents/a.txt", "text");
                ConnectionInfo connection = RestConnection(site);
                Assert.Equal("Success", Run(connection, "COPYDOCUMENT.RSB", "SourceFileRelativeUrl", "/Shared Documents/a.txt", "DestFileRelativeUrl", "/Archive/a.txt").GetAttr("Status"));
                Assert.True(site.HasFile("/Archive/a.txt"));

                Assert.Equal("Success", Run(connection, "DELETEDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "a.txt").GetAttr("Status"));
                Assert.False(site.HasFile("/Shared Documents/a.txt"));
                Assert.Equal("Failure", Run(connection, "DELETEDOCUMENT.RSB", "RelativeURL", "Shared Documents", "DocumentName", "a.txt").GetAttr("Status"));
            }
        }

        [Fact]
        public void AddAndDeleteAnAttachment()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                string file = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(file, "attached");
                try
                {
                    ConnectionInfo connection = RestConnection(site);
                    ScriptItem row = Run(connection, "ADDATTACHMENT.RSB", "ListTitle", "Tasks", "ItemId", "7", "FileName", "notes.txt", "InputFilePath", file);
                    Assert.Equal("Success", row.GetAttr("Status"));
                    Assert.Equal("/Lists/Tasks/Attachments/7/notes.txt", row.GetAttr("RelativeUrl"));
                    Assert.True(site.HasAttachment("Tasks", "7", "notes.txt"));

                    Assert.Equal("Success", Run(connection, "DELETEATTACHMENT.RSB", "ListTitle", "Tasks", "ItemId", "7", "FileName", "notes.txt").GetAttr("Status"));
                    Assert.False(site.HasAttachment("Tasks", "7", "notes.txt"));
                }
                finally
                {
                    System.IO.File.Delete(file);
                }
            }
        }

        [Fact]
        public void GetCurrentUserReturnsTheSignedInUser()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.SetCurrentUser(12, "Ann Lee", "ann@example.test", true);
                ScriptItem row = Run(RestConnection(site), "GETCURRENTUSER.RSB");
                Assert.Equal(new[] { "Id", "Title", "Email", "IsSiteAdmin" }, row.ListAttrs());
                Assert.Equal("12", row.GetAttr("Id"));
                Assert.Equal("ann@example.test", row.GetAttr("Email"));
                Assert.Equal("true", row.GetAttr("IsSiteAdmin"));
            }
        }

        [Fact]
        public void AuthorizationAndAdminConsentUrlsCarryTheAppAndTheSiteScope()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                ConnectionInfo connection = new SharePointConnection("URL=" + site.Url + ";Schema=REST;SharePointEdition=SharePoint OnPremise;OAuthClientId=app1;AzureTenant=contoso").CreateDataConnection();
                string admin = Run(connection, "GETADMINCONSENTURL.RSB", "CallbackUrl", "http://127.0.0.1/cb", "State", "s1", "Scope", "AllSites.Manage").GetAttr("URL");
                Assert.StartsWith("https://login.microsoftonline.com/contoso/v2.0/adminconsent?client_id=app1&redirect_uri=http%3a%2f%2f127.0.0.1%2fcb", admin);
                Assert.True(admin.Contains("&scope=" + System.Web.HttpUtility.UrlEncode(site.Url + "/AllSites.Manage")), admin);
                Assert.Contains("&state=s1", admin);
                Assert.DoesNotContain("response_type", admin);

                string user = Run(connection, "GETOAUTHAUTHORIZATIONURL.RSB", "CallbackUrl", "http://127.0.0.1/cb").GetAttr("URL");
                Assert.StartsWith("https://login.microsoftonline.com/contoso/oauth2/v2.0/authorize?client_id=app1&response_type=code", user);
                Assert.Empty(site.Requests);
            }
        }

        [Fact]
        public void OnlineRestConnectionTakesOnlyTheOAuthSchemes()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                string online = "URL=" + site.Url + ";Schema=REST;SharePointEdition=SharePoint Online;OAuthClientId=app1;AzureTenant=contoso";
                ConnectionInfo oauth = new SharePointConnection(online + ";AuthScheme=OAuth").CreateDataConnection();
                Assert.StartsWith("https://login.microsoftonline.com/contoso/oauth2/v2.0/authorize?client_id=app1", Run(oauth, "GETOAUTHAUTHORIZATIONURL.RSB", "CallbackUrl", "http://127.0.0.1/cb").GetAttr("URL"));

                ConnectionInfo ntlm = new SharePointConnection(online + ";AuthScheme=NTLM").CreateDataConnection();
                global::SharePointDataProvider.ConnectorException refused = Assert.Throws<global::SharePointDataProvider.ConnectorException>(() => Run(ntlm, "GETOAUTHAUTHORIZATIONURL.RSB", "CallbackUrl", "http://127.0.0.1/cb"));
                Assert.Contains("AuthScheme should be set to OAuth", refused.Message);

                ConnectionInfo principal = new SharePointConnection(online + ";AuthScheme=AzureServicePrincipal;OAuthGrantType=CLIENT").CreateDataConnection();
                refused = Assert.Throws<global::SharePointDataProvider.ConnectorException>(() => Run(principal, "GETOAUTHAUTHORIZATIONURL.RSB", "CallbackUrl", "http://127.0.0.1/cb"));
                Assert.Contains("OAuthJWTCert", refused.Message);
            }
        }

        [Fact]
        public void ExecGetAdminConsentUrlWithoutAScopeAsksForAllSitesManage()
        {
            // The connection's Scope keeps its default (NONE): the script's own default applies.
            using (SharePointStandIn site = new SharePointStandIn())
            {
                BaseDataAccess access = new BaseDataAccess(RestConnection(site), null);
                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("EXEC GetAdminConsentURL CallbackUrl = 'http://127.0.0.1/cb'"))), null, 0);
                int column = System.Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "URL");
                Assert.True(result.Next());
                string url = (string)result.GetValue(column);
                Assert.Contains("&scope=" + System.Web.HttpUtility.UrlEncode(site.Url + "/AllSites.Manage") + "&", url + "&");
                Assert.False(result.Next());
            }
        }

        [Fact]
        public void DataReaderLoadsTheRowsOfASelect()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 1);
                site.AddItem("Tasks", new System.Collections.Generic.Dictionary<string, string> { { "Title", "only" } });
                BaseDataAccess access = new BaseDataAccess(RestConnection(site), null);
                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("SELECT ID, Title FROM Tasks"))), null, 0);
                System.Data.DataTable table = new System.Data.DataTable();
                using (SharePointDataReader reader = new SharePointDataReader(result, "Tasks", 0))
                {
                    table.Load(reader);
                }
                Assert.Equal(new[] { "ID", "Title" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
                Assert.Equal(typeof(int), table.Columns[0].DataType);
                Assert.Single(table.Rows);
                Assert.Equal("only", table.Rows[0]["Title"]);
                Assert.Equal(1, table.Rows[0]["ID"]);
            }
        }

        [Fact]
        public void ConnectionStringBuilderKeepsItsSettings()
        {
            SharePointConnectionStringBuilder builder = new SharePointConnectionStringBuilder("URL=http://127.0.0.1:1/sites/x;User=me;Password='a;b'");
            Assert.Equal("http://127.0.0.1:1/sites/x", builder.URL);
            SharePointConnectionStringBuilder copy = new SharePointConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal("a;b", copy["Password"]);
            Assert.Equal("me", copy["User"]);
        }

        [Fact]
        public void UploadDocumentOverRest()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                string file = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(file, "report");
                try
                {
                    ConnectionInfo connection = RestConnection(site);
                    ScriptItem row = Run(connection, "UPLOADDOCUMENT.RSB", "RelativeUrl", "/sites/test/Docs", "InputFilePath", file, "FileName", "report.txt");
                    Assert.Equal("Success", row.GetAttr("Status"));
                    Assert.False(string.IsNullOrEmpty(row.GetAttr("Id")));
                    Assert.True(site.HasFile("/sites/test/Docs/report.txt"));

                    // The file is there and Overwrite is not set: the server refuses.
                    Assert.Equal("Failure", Run(connection, "UPLOADDOCUMENT.RSB", "RelativeUrl", "/sites/test/Docs", "InputFilePath", file, "FileName", "report.txt").GetAttr("Status"));
                }
                finally
                {
                    System.IO.File.Delete(file);
                }
            }
        }
    }
}
