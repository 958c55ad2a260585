using System.Collections.Generic;
using System.Data.CData.SharePoint;
using Stubs.SharePoint;
using EvdeFen.Script;
using SharePointDataProvider;
using Xunit;
using static BackEnd.Tests.SharePointDataProvider.SharePointDataProviderTests;

namespace BackEnd.Tests.SharePointDataProvider
{
    /// <summary>
    /// The jobs of 012 over the SOAP schema (Lists, Copy, Versions, UserGroup and Views services),
    /// from right behind the licence check, against the SharePoint stand-in of stubs/SharePoint.
    /// </summary>
    public class SharePointSoapTests
    {
        private static ConnectionInfo SoapConnection(SharePointStandIn site)
        {
            // Every SOAP test connects the same way, as an on-premises site with a user and
            // password.
            return new SharePointConnection("URL=" + site.Url + ";Schema=SOAP;SharePointEdition=SharePoint OnPremise;User=tester;Password=secret").CreateDataConnection();
        }

        private static EvdeFen.Sql.IResultSet Query(BaseDataAccess access, string sql)
        {
            return access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql))), null, 0);
        }

        private static EvdeFen.Sql.IResultSet Query(BaseDataAccess access, string sql, params object[] nameValues)
        {
            EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
            // Arguments are read as name/value pairs, so a trailing name without a value is
            // dropped: ("id", "5", "url") gives one parameter.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                parameters.Add(new EvdeFen.Sql.QueryParameter((string)nameValues[i], nameValues[i + 1]));
            }
            return access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql))), parameters, 0);
        }

        private static List<string> Column(EvdeFen.Sql.IResultSet result, string name)
        {
            // The column is matched by its exact name as the metadata reports it.
            int index = System.Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == name);
            List<string> values = new List<string>();
            // This reads the result set to its end, so a result can be walked only once; tests
            // that need two columns of the same rows run the query again.
            while (result.Next())
            {
                // Convert.ToString turns a null value into an empty string, so missing fields read
                // as "" rather than failing.
                values.Add(System.Convert.ToString(result.GetValue(index)));
            }
            return values;
        }

        [Fact]
        public void TestConnectionListsTheListsOverSoap()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                new BaseDataAccess(SoapConnection(site), null).TestConnection();
                // Testing a SOAP connection posts to the Lists service under the site's path.
                Assert.Contains("POST /sites/test/_vti_bin/Lists.asmx", site.Requests);
            }
        }

        [Fact]
        public void SelectFromAListWithCamlBuiltFromWhere()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                string[] owners = { "ann", "bob", "ann", "cy" };
                for (int i = 0; i < owners.Length; i++)
                {
                    site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "task " + (i + 1) }, { "Owner", owners[i] } });
                }
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                Assert.Equal(new[] { "task 1", "task 3" }, Column(Query(access, "SELECT * FROM Tasks WHERE Owner = 'ann'"), "Title"));
                // The WHERE on Owner is sent as a CAML Eq on that field, not applied after
                // reading.
                Assert.Contains(site.SoapBodies, b => b.Contains("<GetListItems") && b.Contains("<Where><Eq><FieldRef Name='Owner'/>") && b.Contains(">ann</Value>"));
                Assert.Equal(new[] { "task 1", "task 2", "task 3", "task 4" }, Column(Query(access, "SELECT Title FROM Tasks"), "Title"));

                // With a page size, the pages are read in turn from each page's marker, and a LIMIT
                // cuts the last page short.
                BaseDataAccess paged = new BaseDataAccess(new SharePointConnection("URL=" + site.Url + ";Schema=SOAP;SharePointEdition=SharePoint OnPremise;PageSize=3").CreateDataConnection(), null);
                // Only the requests made after this count belong to the paged query, so earlier
                // bodies are left out of the search.
                int before = site.SoapBodies.Count;
                Assert.Equal(new[] { "task 1", "task 2", "task 3", "task 4" }, Column(Query(paged, "SELECT Title FROM Tasks"), "Title"));
                // After a full first page of 3 rows, the next request carries that page's marker,
                // p_ID=3 being the ID of the third item; the ampersand is escaped because the
                // marker sits in an XML attribute.
                Assert.Contains(site.SoapBodies.GetRange(before, site.SoapBodies.Count - before), b => b.Contains("<Paging ListItemCollectionPositionNext=\"Paged=TRUE&amp;p_ID=3\""));
                before = site.SoapBodies.Count;
                Assert.Equal(new[] { "task 1", "task 2" }, Column(Query(paged, "SELECT Title FROM Tasks LIMIT 2"), "Title"));
                // A LIMIT below the page size is sent as the row limit of the request, so only two
                // rows are asked for.
                Assert.Contains(site.SoapBodies.GetRange(before, site.SoapBodies.Count - before), b => b.Contains("<rowLimit>2</rowLimit>"));
            }
        }

        [Fact]
        public void SelectWithALikeThatCamlCannotSayKeepsTheMatchingRows()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "task 1" } });
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "task 2" } });
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                // An inner wildcard is no BeginsWith 'tk', and NOT LIKE has no CAML element.
                Assert.Equal(new[] { "task 1", "task 2" }, Column(Query(access, "SELECT Title FROM Tasks WHERE Title LIKE 't%k%'"), "Title"));
                // No title begins with x, so NOT LIKE keeps both rows.
                Assert.Equal(new[] { "task 1", "task 2" }, Column(Query(access, "SELECT Title FROM Tasks WHERE Title NOT LIKE 'x%'"), "Title"));
            }
        }

        [Fact]
        public void InsertUpdateAndDeleteListItems()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                // A single inserted item reports one row affected.
                Assert.Equal(1, Query(access, "INSERT INTO Tasks (Title, Owner) VALUES ('first', 'ann')").GetRowsAffected());
                Dictionary<string, string> stored = Assert.Single(site.Items("Tasks"));
                Assert.Equal("ann", stored["Owner"]);
                // The item's ID is assigned by the site, so it is read back from the stored item
                // and passed as a parameter.
                Query(access, "UPDATE Tasks SET Owner = 'bob' WHERE ID = @id", "id", stored["ID"]);
                Assert.Equal("bob", site.Items("Tasks")[0]["Owner"]);
                Query(access, "DELETE FROM Tasks WHERE ID = @id", "id", stored["ID"]);
                Assert.Empty(site.Items("Tasks"));

                // An item the list does not hold fails with the error text of its result.
                System.Exception missing = Assert.ThrowsAny<System.Exception>(() => Query(access, "UPDATE Tasks SET Owner = 'cy' WHERE ID = 99"));
                // The message carries the error text of the failed item's result.
                Assert.Contains("Item does not exist", missing.Message);
            }
        }

        [Fact]
        public void CheckOutCheckInAndDiscardCheckOutADocument()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                site.AddFile("/sites/test/Docs/a.txt", "hello");
                ConnectionInfo connection = SoapConnection(site);
                Assert.Equal("true", Run(connection, "CHECKOUTDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt").GetAttr("Result"));
                Assert.True(site.IsCheckedOut("/sites/test/Docs/a.txt"));
                Run(connection, "CHECKINDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt", "Comment", "first");
                Assert.False(site.IsCheckedOut("/sites/test/Docs/a.txt"));
                Assert.Equal("first", site.CheckInComment("/sites/test/Docs/a.txt"));
                Run(connection, "CHECKOUTDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt");
                Run(connection, "DISCARDCHECKOUTDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt");
                Assert.False(site.IsCheckedOut("/sites/test/Docs/a.txt"));

                // The result is the site's: no check-out to undo; a document deleted (found by its unescaped path), then none to delete.
                Assert.Equal("false", Run(connection, "DISCARDCHECKOUTDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt").GetAttr("Result"));
                site.AddFile("/sites/test/Docs/old notes.txt", "old");
                Assert.Equal("true", Run(connection, "DELETEDOCUMENT.RSB", "Library", "Docs", "Path", "old notes.txt").GetAttr("Result"));
                Assert.False(site.HasFile("/sites/test/Docs/old notes.txt"));
                Assert.Equal("false", Run(connection, "DELETEDOCUMENT.RSB", "Library", "Docs", "Path", "old notes.txt").GetAttr("Result"));

                // The check-in made a second version; the versions are listed newest first.
                EvdeFen.Sql.IResultSet versions = Query(new BaseDataAccess(connection, null), "SELECT * FROM FileVersions WHERE Library = 'Docs' AND File = 'a.txt'");
                // Newest first: the check-in's version carries the comment "first", and the
                // upload's version has none and shows as empty.
                Assert.Equal(new[] { "first", "" }, Column(versions, "Comments"));
            }
        }

        [Fact]
        public void DownloadAndCopyADocument()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                site.AddLibrary("Archive");
                site.AddFile("/sites/test/Docs/a.txt", "hello");
                ConnectionInfo connection = SoapConnection(site);
                // GetTempFileName already creates the file; the download overwrites it, and the
                // finally block removes it whether or not the asserts pass.
                string local = System.IO.Path.GetTempFileName();
                try
                {
                    Assert.Equal("true", Run(connection, "DOWNLOADDOCUMENT.RSB", "Library", "Docs", "RemoteFile", "a.txt", "File", local).GetAttr("Result"));
                    Assert.Equal("hello", System.IO.File.ReadAllText(local));
                }
                finally
                {
                    System.IO.File.Delete(local);
                }
                // The copy script names its inputs DocumentLibrary and DocumentName rather than
                // Library and RemoteFile.
                Assert.Equal("true", Run(connection, "COPYDOCUMENT.RSB", "DocumentLibrary", "Docs", "DocumentName", "a.txt", "NewDocumentLibrary", "Archive", "NewDocumentName", "b.txt").GetAttr("Result"));
                Assert.True(site.HasFile("/sites/test/Archive/b.txt"));
            }
        }

        [Fact]
        public void AddAListWithAColumnAndDeleteIt()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                ConnectionInfo connection = SoapConnection(site);
                Run(connection, "ADDLIST.RSB", "Name", "Orders", "Template", "GenericList", "Description", "orders");
                Run(connection, "ADDLISTCOLUMN.RSB", "List", "Orders", "ColumnName", "Amount", "ColumnType", "Number");
                // A new list starts with ID, Title and Modified; the added column comes last.
                Assert.Equal(new[] { "ID", "Title", "Modified", "Amount" }, System.Array.ConvertAll(connection.GetColumns(null, null, "Orders"), c => c.GetColumnName()));
                Run(connection, "DELETELISTCOLUMN.RSB", "List", "Orders", "ColumnName", "Amount");
                Assert.Equal(new[] { "ID", "Title", "Modified" }, System.Array.ConvertAll(connection.GetColumns(null, null, "Orders"), c => c.GetColumnName()));
                Run(connection, "DELETELIST.RSB", "List", "Orders");
                Assert.DoesNotContain("Orders", System.Array.ConvertAll(connection.GetTables(null, null, null), t => t.GetTableName()));
            }
        }

        [Fact]
        public void CreateAFolder()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                EvdeFen.Sql.IResultSet result = Query(new BaseDataAccess(SoapConnection(site), null), "EXEC CreateFolder Library = 'Docs', Name = 'Reports'");
                // EXEC returns a single column named "result".
                Assert.Equal(new[] { "result" }, System.Array.ConvertAll(result.GetMetadata(), c => c.GetColumnName()));
                Assert.Equal(new[] { "true" }, Column(result, "result"));
                // The folder is created as a list item whose FSObjType field is 1.
                Assert.Contains(site.SoapBodies, b => b.Contains("<Field Name=\"FSObjType\">1</Field>") && b.Contains(">Reports<"));
            }
        }

        [Fact]
        public void CreateSchemaWritesTheListsScript()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                // A GUID in the "N" format gives each run its own folder, which is removed with
                // its contents afterwards.
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sp012_" + System.Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(folder);
                try
                {
                    ScriptItem row = Run(SoapConnection(site), "CREATESCHEMA.RSB", "Table", "Tasks", "SchemaDirectory", folder);
                    // Four columns: the default ID, Title and Modified plus the added Owner,
                    // matching what GetColumns reports for such a list.
                    Assert.Equal("4", row.GetAttr("Columns"));
                    string script = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "Tasks.rsd"));
                    Assert.Contains("<attr name='Owner' xs:type='string'", script);
                    Assert.Contains("<attr name='ID' xs:type='integer'", script);
                    Assert.Contains("readonly='true' other='Text'", script);
                }
                finally
                {
                    System.IO.Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void AttachmentsOfAnItemAreListedAndDeleted()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                int id = site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "one" } });
                site.AddAttachment("Tasks", id.ToString(), "a.txt", "data");
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                List<string> urls = Column(Query(access, "SELECT * FROM Attachments WHERE List = 'Tasks' AND ItemID = @id", "id", id.ToString()), "Url");
                // An attachment URL is the site URL, the list path, the item id and the file name.
                Assert.Equal(site.Url + "/Lists/Tasks/Attachments/" + id + "/a.txt", Assert.Single(urls));
                Assert.Equal(new[] { "a.txt" }, Column(Query(access, "SELECT * FROM Attachments WHERE List = 'Tasks' AND ItemID = @id", "id", id.ToString()), "Name"));
                // The delete names both the item and the attachment's URL as the listing returned
                // it.
                Query(access, "DELETE FROM Attachments WHERE List = 'Tasks' AND ItemID = @id AND Url = @url", "id", id.ToString(), "url", urls[0]);
                Assert.False(site.HasAttachment("Tasks", id.ToString(), "a.txt"));
            }
        }

        [Fact]
        public void ValidTermsOfAManagedMetadataColumn()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddTermField("Tasks", "Region", "store-1", "set-1", "North", "South");
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                Assert.Equal(new[] { "North", "South" }, Column(Query(access, "SELECT * FROM GetValidTerms WHERE List = 'Tasks' AND ColumnName = 'Region'"), "TermLabelValue"));
                // The term store and term set ids come from the field's definition; an empty
                // termId asks for the set's top terms.
                Assert.Contains(site.SoapBodies, b => b.Contains("<GetChildTermsInTermSet") && b.Contains("<sspId>store-1</sspId>") && b.Contains("<termId></termId>"));
            }
        }

        [Fact]
        public void PermissionsOfAListByRole()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddUser("i:0#.w|ann", "Ann", "ann@example.org");
                ConnectionInfo connection = SoapConnection(site);
                BaseDataAccess access = new BaseDataAccess(connection, null);
                Query(access, "INSERT INTO Roles (Name, Description, Permissions) VALUES ('Readers', 'read', '138612833')");
                Run(connection, "ADDUSERTOROLE.RSB", "LoginName", "i:0#.w|ann", "Role", "Readers");
                EvdeFen.Sql.IResultSet result = Query(access, "SELECT * FROM Permissions WHERE ObjectName = 'Tasks' AND ObjectType = 'List'");
                // The mask reads back exactly as the string given at insert.
                Assert.Equal(new[] { "138612833" }, Column(result, "Mask"));

                // With an item id, the members come from the list's role assignments (_api).
                result = Query(access, "SELECT * FROM Permissions WHERE ObjectName = 'Tasks' AND ObjectType = 'List' AND ItemID = '1'");
                // With an item id, RoleName holds the member's login name, not the name of the
                // role.
                Assert.Equal(new[] { "i:0#.w|ann" }, Column(result, "RoleName"));
                Assert.Contains("GET /sites/test/_api/web/lists/GetByTitle('Tasks')/roleassignments", site.Requests);
            }
        }

        [Fact]
        public void SubSitesAndListsOfTheSite()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddSubSite("team");
                site.AddLibrary("Docs");
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                // Sub-sites are reported by their full URL under the site.
                Assert.Equal(new[] { site.Url + "/team" }, Column(Query(access, "SELECT * FROM SubSites"), "Url"));
                // Only the library added here is listed, with its base template.
                Assert.Equal(new[] { "DocumentLibrary" }, Column(Query(access, "SELECT * FROM Lists"), "BaseTemplate"));
            }
        }

        [Fact]
        public void GroupsAndTheirMembers()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddUser("i:0#.w|ann", "Ann", "ann@example.org");
                ConnectionInfo connection = SoapConnection(site);
                BaseDataAccess access = new BaseDataAccess(connection, null);
                Query(access, "INSERT INTO Groups (Name, Description) VALUES ('Editors', 'edit')");
                Assert.Equal(new[] { "Editors" }, Column(Query(access, "SELECT * FROM Groups"), "Name"));
                Query(access, "EXEC AddUserToGroup LoginName = 'i:0#.w|ann', Group = 'Editors'");
                Assert.Equal(new[] { "i:0#.w|ann" }, site.GroupMembers("Editors"));
                // Group is bracketed because GROUP is an SQL keyword.
                Assert.Equal(new[] { "Ann" }, Column(Query(access, "SELECT * FROM Users WHERE [Group] = 'Editors'"), "Name"));
                Query(access, "DELETE FROM Groups WHERE Name = 'Editors'");
                // Once the group is deleted, the site knows no members for it at all, rather than
                // an empty list.
                Assert.Null(site.GroupMembers("Editors"));

                // A SOAP fault fails with the server's error string.
                System.Exception fault = Assert.ThrowsAny<System.Exception>(() => Query(access, "DELETE FROM Groups WHERE Name = 'Editors'"));
                // The second delete of the same group is what raises the fault.
                Assert.Contains("Group cannot be found.", fault.Message);
            }
        }

        [Fact]
        public void ViewsOfAList()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                Query(access, "INSERT INTO Views (List, Name) VALUES ('Tasks', 'Mine')");
                // The default "All Items" view is listed before the added one.
                Assert.Equal(new[] { "All Items", "Mine" }, Column(Query(access, "SELECT * FROM Views WHERE List = 'Tasks'"), "Name"));
            }
        }

        [Fact]
        public void SelectThroughAViewOfAList()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Owner");
                string[] owners = { "ann", "bob", "ann", "cy", "ann" };
                for (int i = 0; i < owners.Length; i++)
                {
                    site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "task " + (i + 1) }, { "Owner", owners[i] } });
                }
                string view = site.AddView("Tasks", "Ann's", "Title", "<Where><Eq><FieldRef Name='Owner'/><Value Type='Text'>ann</Value></Eq></Where><OrderBy><FieldRef Name='ID' Ascending='FALSE'/></OrderBy>", 0, false);
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);

                // The ViewId pseudo column names the view and builds no CAML: the view's query,
                // order and fields apply.
                EvdeFen.Sql.IResultSet result = Query(access, "SELECT * FROM Tasks WHERE ViewId = @v", "v", view);
                int title = System.Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "Title");
                int owner = System.Array.FindIndex(result.GetMetadata(), c => c.GetColumnName() == "Owner");
                List<string> rows = new List<string>();
                while (result.Next())
                {
                    rows.Add(result.GetValue(title) + "|" + result.GetValue(owner));
                }
                // The view's fields hold only Title, so Owner comes back null and joins as an
                // empty string; its OrderBy on ID descending gives items 5, 3, 1 of the three
                // owned by ann.
                Assert.Equal(new[] { "task 5|", "task 3|", "task 1|" }, rows);
                // The request names the view and sends an empty query, so no CAML is built from
                // the ViewId condition.
                Assert.Contains(site.SoapBodies, b => b.Contains("<GetListItems") && b.Contains("<viewName>" + view + "</viewName>") && b.Contains("<query></query>"));
            }
        }

        [Fact]
        public void GetSchemaListsTheListsAndTheirFields()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddField("Tasks", "Due Date");
                ConnectionInfo connection = SoapConnection(site);
                EvdeFen.Sql.TableInfo[] tables = connection.GetTables(null, null, null);
                string[] names = System.Array.ConvertAll(tables, t => t.GetTableName());
                // The site's lists come before the tables the schema itself defines, such as
                // Users.
                Assert.Equal("Tasks", names[0]);
                Assert.Contains("Users", names);
                Assert.Contains(site.SoapBodies, b => b.Contains("<GetListCollection"));
                EvdeFen.Sql.ColumnInfo[] columns = connection.GetColumns(null, null, "Tasks");
                Assert.Equal(new[] { "ID", "Title", "Modified", "Due Date" }, System.Array.ConvertAll(columns, c => c.GetColumnName()));
                // ID is the key and cannot be written.
                Assert.True(columns[0].GetIsKey());
                Assert.True(columns[0].GetIsReadonly());

                // A table of the schema's own scripts takes its columns from the script.
                columns = connection.GetColumns(null, null, "Groups");
                // Name is the first column and the key of Groups.
                Assert.Equal("Name", columns[0].GetColumnName());
                Assert.True(columns[0].GetIsKey());
            }
        }

        [Fact]
        public void PseudoColumnsSettingAddsThePseudoColumnsToTheColumns()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                System.Func<ConnectionInfo, string[]> names = c => System.Array.ConvertAll(c.GetColumns(null, null, "Tasks"), col => col.GetColumnName());
                // By default the pseudo columns are left out of a list's columns.
                Assert.DoesNotContain("ViewId", names(SoapConnection(site)));
                ConnectionInfo connection = new SharePointConnection("URL=" + site.Url + ";Schema=SOAP;SharePointEdition=SharePoint OnPremise;User=tester;Password=secret;PseudoColumns=*=*").CreateDataConnection();
                // With every pseudo column on, CAMLQuery, QueryOptions and ViewId follow the
                // list's own columns in this order.
                Assert.Equal(new[] { "ID", "Title", "Modified", "CAMLQuery", "QueryOptions", "ViewId" }, names(connection));
            }
        }

        [Fact]
        public void UploadDocumentAndAddAttachmentSendTheFile()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                site.AddList("Tasks", "Tasks", 0);
                int id = site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "one" } });
                string file = System.IO.Path.GetTempFileName();
                // The local file is written first because both scripts read it from disk, and it
                // is deleted in the finally block.
                System.IO.File.WriteAllText(file, "report");
                try
                {
                    ConnectionInfo connection = SoapConnection(site);
                    Assert.Equal("true", Run(connection, "UPLOADDOCUMENT.RSB", "Library", "Docs", "File", file, "Name", "report.txt").GetAttr("Result"));
                    Assert.True(site.HasFile("/sites/test/Docs/report.txt"));

                    ScriptItem row = Run(connection, "ADDATTACHMENT.RSB", "File", file, "List", "Tasks", "ItemId", id.ToString());
                    // The attachment takes the name of the local temporary file, so the expected
                    // name and URL are built from that path.
                    Assert.True(site.HasAttachment("Tasks", id.ToString(), System.IO.Path.GetFileName(file)));
                    Assert.Equal(site.Url + "/Lists/Tasks/Attachments/" + id + "/" + System.IO.Path.GetFileName(file), row.GetAttr("URL"));
                    // This script reports its result as "True" with a capital letter, unlike the
                    // "true" of the document scripts; the match is exact.
                    Assert.Equal("True", row.GetAttr("Result"));
                }
                finally
                {
                    System.IO.File.Delete(file);
                }
            }
        }

        [Fact]
        public void ListItemsOperationReadsTheListOverSoap()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "one" } });
                site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "two" } });
                ConnectionParameters input = new ConnectionParameters();
                input.SetValue("operationname", "spsListItems");
                input.SetValue("list", "Tasks");
                input.SetValue("internalname#", "Title");
                // The operation reads the named list and returns one row per item in item order,
                // with Title as an attribute.
                ScriptItem[] rows = SoapConnection(site).RunOperation(new SharePointOperationDispatcher(), input, null, null);
                Assert.Equal(new[] { "one", "two" }, System.Array.ConvertAll(rows, r => r.GetAttr("Title")));
            }
        }

        [Fact]
        public void UpdateListSetsTheListsProperties()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddList("Tasks", "Tasks", 0);
                ScriptItem row = Run(SoapConnection(site), "UPDATELIST.RSB", "List", "Tasks", "Description", "team tasks", "EnableVersioning", "True");
                Assert.Equal("success", row.GetAttr("Result"));
                Assert.Equal("team tasks", site.ListProperty("Tasks", "Description"));
                // EnableVersioning is checked on the site's stored properties only.
                Assert.Equal("True", site.ListProperty("Tasks", "EnableVersioning"));
                // The match is on the exact serialized element, spacing included.
                Assert.Contains(site.SoapBodies, b => b.Contains("<listProperties><List Description=\"team tasks\" /></listProperties>"));
            }
        }

        [Fact]
        public void UpdateRoleChangesItsDescriptionAndPermissions()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                BaseDataAccess access = new BaseDataAccess(SoapConnection(site), null);
                Query(access, "INSERT INTO Roles (Name, Description, Permissions) VALUES ('Readers', 'read', '138612833')");
                Query(access, "UPDATE Roles SET Description = 'read only', Permissions = '1' WHERE Name = 'Readers'");
                // RoleInfo joins the description and the mask with a bar.
                Assert.Equal("read only|1", site.RoleInfo("Readers"));
                // The role is addressed by its old name, so a rename would go through the same
                // call.
                Assert.Contains(site.SoapBodies, b => b.Contains("<UpdateRoleDefInfo xmlns=\"http://schemas.microsoft.com/sharepoint/soap/directory/\"><oldRoleName>Readers</oldRoleName>"));
            }
        }
    }
}
