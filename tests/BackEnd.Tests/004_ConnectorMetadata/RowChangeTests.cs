using System.Collections.Generic;
using ConnectorMetadata;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>
    /// The rules behind row changes: buffered changes wait for the close, and the fast insert checks
    /// its cells against its values.
    /// </summary>
    public class RowChangeTests : ExcelTestBase
    {
        [Fact]
        public void Buffered_changes_are_saved_when_the_file_is_closed()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path);
            connection.Run(new ListTablesCommand(), null, null);
            // Listing tables opens the file and leaves a handle in _excelFileHandle; the insert
            // passes it back to reach the open, buffered copy.
            string handle = connection.GetConnectionProperty("_excelFileHandle");
            Assert.False(string.IsNullOrEmpty(handle));

            ConnectionProperties insert = Request("file", path, "handle", handle, "sheet", "Sheet2");
            // The keys end in '#', one triple per cell. Sheet2 fills rows 1 and 2, so the new row
            // lands in A3.
            insert.SetValue("cell#", "A"); insert.SetValue("dataType#", "16"); insert.SetValue("value#", "X2");
            connection.Run(new AppendRowOperation(), insert, null);
            // The change is buffered, so the file on disk has no A3 yet.
            Assert.False(Workbooks.Read(path, "Sheet2").ContainsKey("A3"));

            // ExcelSelectCommand with no request closes the file: the buffered row is written and
            // the handle is cleared to an empty string.
            connection.Run(new ExcelSelectCommand(), null, null);
            Assert.Equal("X2", Workbooks.Read(path, "Sheet2")["A3"]);
            Assert.Equal("", connection.GetConnectionProperty("_excelFileHandle"));
        }

        [Fact]
        public void Fast_insert_needs_matching_cells_and_values()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path);
            ConnectionProperties insert = Request("file", path, "sheet", "Sheet1#A1:C4");
            insert.SetValue("cell#", "A"); insert.SetValue("dataType#", "16"); insert.SetValue("value#", "Eve");
            // Two cells but only one value, so the insert is refused with an AuthException.
            insert.SetValue("cell#", "B"); insert.SetValue("dataType#", "8");
            Assert.Throws<AuthException>(() => connection.Run(new FastInsertCommand(), insert, null));

            // Now two cells have two values. Sheet1 fills rows 1 to 4, so the new row is RowId 5
            // in A5.
            insert.SetValue("value#", "19");
            List<ConnectionProperties> rows = connection.Run(new FastInsertCommand(), insert, null);
            Assert.Equal("5", rows[0].GetValue("RowId"));
            Assert.Equal("Eve", Workbooks.Read(path, "Sheet1")["A5"]);
        }
    }
}
