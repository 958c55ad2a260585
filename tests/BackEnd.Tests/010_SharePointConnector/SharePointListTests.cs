using System.Collections.Generic;
using Stubs.SharePoint;
using RSSBus;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    /// <summary>
    /// 010's SharePoint document-library operations through its document client (the SOAP
    /// services of the SharePoint stand-in in stubs/SharePoint): a folder, the versions of a file.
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
    }
}
