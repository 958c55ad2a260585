using System.Collections.Generic;
using ConnectorMetadata;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>Tables and columns listed, the connection tested; and a refused setting.</summary>
    public class SheetTests : ExcelTestBase
    {
        [Fact]
        public void Lists_tables_with_defined_tables_and_columns_with_header_names()
        {
            string path = Workbooks.People(Folder);
            // The defined table is listed lower case as "young", after the sheets and the named
            // range Ages. Ages is third, and its description says "named range".
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;Define Tables=Young=Sheet1!A1:C3");
            List<ConnectionProperties> tables = connection.Run(new ListTablesCommand(), null, null);
            Assert.Equal(new List<string> { "Sheet1", "Sheet2", "Ages", "young" }, Column(tables, "tablename"));
            Assert.Contains("named range", tables[2].GetValue("description"));

            // ColumnName comes from the header row, InternalColumnName is the column letter, and
            // RowId is first in both.
            List<ConnectionProperties> columns = connection.Run(new ListColumnsCommand(), Request("Table", "Sheet1"), null);
            Assert.Equal(new List<string> { "RowId", "Name", "Age", "City" }, Column(columns, "ColumnName"));
            Assert.Equal(new List<string> { "RowId", "A", "B", "C" }, Column(columns, "InternalColumnName"));

            // "Young" is found although it is listed as "young". Its range A1:C3 spans the same
            // three header columns.
            columns = connection.Run(new ListColumnsCommand(), Request("Table", "Young"), null);
            Assert.Equal(new List<string> { "RowId", "Name", "Age", "City" }, Column(columns, "ColumnName"));
        }

        [Fact]
        public void Test_connection_succeeds_for_a_file_and_fails_without_one()
        {
            string path = Workbooks.People(Folder);
            List<ConnectionProperties> rows = Connect("Excel File=" + path).Run(new TestConnectionCommand(), null, null);
            Assert.Equal("true", rows[0].GetValue("success"));

            // A missing file with BufferChanges=false fails as a failed test connection.
            ExcelFastException error = Assert.Throws<ExcelFastException>(() =>
                Connect("Excel File=" + System.IO.Path.Combine(Folder, "none.xlsx") + ";BufferChanges=false").Run(new TestConnectionCommand(), null, null));
            Assert.Contains("Test connection failed", error.Message);
        }

        [Fact]
        public void Unknown_type_detection_scheme_is_refused()
        {
            string path = Workbooks.People(Folder);
            // An unknown scheme is refused with an AuthException, not an ExcelFastException.
            AuthException error = Assert.Throws<AuthException>(() =>
                Connect("Excel File=" + path + ";TypeDetectionScheme=guess").Run(new ListTablesCommand(), null, null));
            Assert.Contains("Unknown TypeDetectionScheme", error.Message);
        }
    }
}
