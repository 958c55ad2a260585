using System.Collections.Generic;
using System.IO;
using Stubs.Excel;
using ConnectorMetadata;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>A workbook opens from a file path, from a stream and from a URI.</summary>
    public class OpenWorkbookTests : ExcelTestBase
    {
        [Fact]
        public void Opens_from_path_stream_and_uri()
        {
            string path = Workbooks.People(Folder);
            // Path, stream and URI must list the same two sheets and then the named range Ages, in
            // workbook order.
            List<string> expected = new List<string> { "Sheet1", "Sheet2", "Ages" };

            ConnectionAdapter byPath = Connect("Excel File=" + path);
            Assert.Equal(expected, Column(byPath.Run(new ListTablesCommand(), null, null), "tablename"));

            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            {
                // A stream is passed as an object under "ExcelFile", which a connection string
                // cannot carry.
                ConnectionAdapter byStream = new ConnectionAdapter(new Dictionary<string, object> { { "ExcelFile", stream } });
                Assert.Equal(expected, Column(byStream.Run(new ListTablesCommand(), null, null), "tablename"));
            }

            using (WorkbookFileServer server = new WorkbookFileServer())
            {
                // The server serves a copy of the same bytes, and Downloads counts each fetch.
                server.Put("files/book.xlsx", File.ReadAllBytes(path));
                ConnectionAdapter byUri = Connect("URI=" + server.BaseUrl + "files/book.xlsx");
                Assert.Equal(expected, Column(byUri.Run(new ListTablesCommand(), null, null), "tablename"));
                Assert.Equal(1, server.Downloads);
            }
        }

        [Fact]
        public void Uri_download_is_reused_and_deleted_on_close()
        {
            string path = Workbooks.People(Folder);
            using (WorkbookFileServer server = new WorkbookFileServer())
            {
                server.Put("book.xlsx", File.ReadAllBytes(path));
                // The second command reuses the first download, so Downloads stays at 1.
                ConnectionAdapter connection = Connect("URI=" + server.BaseUrl + "book.xlsx");
                connection.Run(new ListTablesCommand(), null, null);
                connection.Run(new ListColumnsCommand(), Request("Table", "Sheet1"), null);
                // TemporaryExcelFile is the local copy of the downloaded workbook.
                string temporary = (string)connection.RequestObject("TemporaryExcelFile");
                Assert.True(File.Exists(temporary));
                Assert.Equal(1, server.Downloads);

                // ExcelSelectCommand with no request closes the file, as in RowChangeTests, and
                // closing deletes the temporary copy.
                connection.Run(new ExcelSelectCommand(), null, null);
                Assert.False(File.Exists(temporary));
            }
        }

        [Fact]
        public void Uri_with_an_unknown_scheme_or_a_missing_file_is_refused()
        {
            // The ftp scheme is refused with a message naming the URI.
            ConnectionAdapter unknown = Connect("URI=ftp://127.0.0.1/book.xlsx");
            ExcelFastException error = Assert.Throws<ExcelFastException>(() => unknown.Run(new ListTablesCommand(), null, null));
            Assert.Contains("not supported in the URI", error.Message);

            // Neither Excel File nor URI is given.
            ConnectionAdapter none = Connect("Header=true");
            error = Assert.Throws<ExcelFastException>(() => none.Run(new ListTablesCommand(), null, null));
            Assert.Contains("You must specify an Excel file", error.Message);

            using (WorkbookFileServer server = new WorkbookFileServer())
            {
                // Nothing is stored at this path, so the download fails.
                ConnectionAdapter missing = Connect("URI=" + server.BaseUrl + "none.xlsx");
                error = Assert.Throws<ExcelFastException>(() => missing.Run(new ListTablesCommand(), null, null));
                Assert.Contains("Downloading the excel file failed", error.Message);
            }
        }
    }
}
