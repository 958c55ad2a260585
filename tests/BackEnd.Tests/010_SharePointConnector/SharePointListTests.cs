using System.Collections.Generic;
using Stubs.SharePoint;
using RSSBus;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    /// <summary>
    /// 010's SharePoint operations against the SOAP services of the SharePoint stand-in in
    /// stubs/SharePoint: list items read and written through the Lists client (ConnectionProxy over
    /// ListsService), and through the document client a folder, an upload, the versions of a file.
    /// </summary>
    public class SharePointListTests
    {
        private static RSBItem[] Run(RSBOperation operation, SharePointStandIn site, params string[] inputs)
        {
            RSBItem input = new RSBItem();
            input.SetAttr("siteurl", site.Url);
            for (int i = 0; i < inputs.Length; i += 2)
            {
                input.SetAttr(inputs[i], inputs[i + 1]);
            }
            return new RSBContext().GetFeed(operation, input);
        }

        [Fact]
        public void AddFolderAddsAFolderItemToTheLibrary()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                RSBItem row = Assert.Single(Run(new AddFolderOperation(), site, "library", "Docs", "name", "Reports"));
                Assert.Contains(site.SoapBodies, b => b.Contains("<listName>Docs</listName>") && b.Contains("<Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">Reports</Field>"));

                // A library the site does not hold fails with the server's message.
                System.Exception missing = Assert.ThrowsAny<System.Exception>(() => Run(new AddFolderOperation(), site, "library", "Nope", "name", "Reports"));
                Assert.Contains("List does not exist.", missing.Message);
            }
        }

        [Fact]
        public void FileVersionsAreListedNewestFirst()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                site.AddLibrary("Docs");
                site.AddFile("/sites/test/Docs/a.txt", "hello");
                RSBItem[] rows = Run(new LibraryFileVersionsOperation(), site, "library", "Docs", "file", "a.txt");
                Assert.Equal("1.0", Assert.Single(rows).GetAttr("version"));
                Assert.Equal(site.Url + "/Docs/a.txt", rows[0].GetAttr("url"));
                Assert.Equal("5", rows[0].GetAttr("size"));
            }
        }

        private static void AddTasks(SharePointStandIn site)
        {
            site.AddList("Tasks", "SP.Data.TasksListItem", 0);
            site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Write" }, { "Due Date", "2026-01-02" } });
            site.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Read" }, { "Due Date", "2026-01-03" } });
        }

        [Fact]
        public void GetListItemsReadsTheItemsOfTheList()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                AddTasks(site);
                RSBItem input = new RSBItem();
                input.SetAttr("siteurl", site.Url);
                input.SetAttr("list", "Tasks");
                input.SetAttr("internalname#", "ID");
                input.SetAttr("internalname#", "Title");
                input.SetAttr("internalname#", "Due_x0020_Date");
                RSBItem[] rows = new RSBContext().GetFeed(new GetListItemsOperation(), input);
                Assert.Equal(new[] { "Write", "Read" }, System.Array.ConvertAll(rows, r => r.GetAttr("Title")));
                Assert.Equal("2026-01-03", rows[1].GetAttr("Due_x0020_Date"));
                Assert.Contains(site.SoapBodies, b => b.Contains("<GetListItems ") && b.Contains("<listName>Tasks</listName>"));

                // A page of one row carries the marker of the next page; the marker reads on from there.
                input.SetAttr("maxresults", "1");
                RSBItem first = Assert.Single(new RSBContext().GetFeed(new GetListItemsOperation(), input));
                Assert.Equal("Write", first.GetAttr("Title"));
                input.SetAttr("itemmarker", first.GetAttr("itemmarker"));
                RSBItem second = Assert.Single(new RSBContext().GetFeed(new GetListItemsOperation(), input));
                Assert.Equal("Read", second.GetAttr("Title"));
                Assert.Null(second.GetAttr("itemmarker"));
            }
        }

        [Fact]
        public void ListItemsAreAddedAndUpdatedThroughUpdateListItems()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                AddTasks(site);
                // A row of the affected count, then the new item's id.
                RSBItem[] added = Run(new AddListItemsOperation(), site, "list", "Tasks", "name#", "Title", "value#", "Plan", "name#", "Due Date", "value#", "2026-02-01");
                Assert.Equal("1", added[0].GetAttr("@affectedrows"));
                Assert.Equal("3", added[1].GetAttr("id"));
                Assert.Equal("2026-02-01", site.Items("Tasks")[2]["Due Date"]);

                RSBItem updated = Assert.Single(Run(new UpdateListItemsOperation(), site, "list", "Tasks", "itemid", "1", "name#", "Title", "value#", "Written"));
                Assert.Equal("true", updated.GetAttr("result"));
                Assert.Equal("Written", site.Items("Tasks")[0]["Title"]);
                Assert.Contains(site.SoapBodies, b => b.Contains("<Method ID=\"0\" Cmd=\"Update\"><Field Name=\"ID\">1</Field>"));

                // An item the list does not hold: the batch result's error is raised.
                System.Exception missing = Assert.ThrowsAny<System.Exception>(() => Run(new UpdateListItemsOperation(), site, "list", "Tasks", "itemid", "99", "name#", "Title", "value#", "x"));
                Assert.Contains("Item does not exist", missing.Message);
            }
        }

        [Fact]
        public void AddingItemsToAListTheSiteDoesNotHoldFails()
        {
            using (SharePointStandIn site = new SharePointStandIn())
            {
                AddTasks(site);
                // The server's refusal is raised instead of a row that reports the item added.
                System.Exception missing = Assert.ThrowsAny<System.Exception>(() => Run(new AddListItemsOperation(), site, "list", "Nope", "name#", "Title", "value#", "Plan"));
                Assert.Contains("List does not exist.", missing.Message);
            }
        }

        [Theory]
        [InlineData("report.txt", "/sites/test/Docs/report.txt")]
        [InlineData("{site}Docs/report%20one.txt", "/sites/test/Docs/report one.txt")]
        public void UploadDocumentPutsTheFileInTheLibrary(string name, string path)
        {
            // A name given as the document's full address is read as the site, library and path.
            using (SharePointStandIn site = new SharePointStandIn())
            {
                name = name.Replace("{site}", site.Url.TrimEnd('/') + "/");
                site.AddLibrary("Docs");
                string file = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(file, "report text");
                try
                {
                    RSBItem row = Assert.Single(Run(new UploadDocumentOperation(), site, "library", "Docs", "file", file, "name", name));
                    Assert.Equal("true", row.GetAttr("result"));
                    Assert.True(site.HasFile(path));
                }
                finally
                {
                    System.IO.File.Delete(file);
                }
            }
        }
    }
}
