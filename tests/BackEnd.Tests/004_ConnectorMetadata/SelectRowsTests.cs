using System.Collections.Generic;
using ConnectorMetadata;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>
    /// The range reader (FastQueryCommand) that per-sheet Header or Orientation lists select, and
    /// the rules of its paging and filtering requests.
    /// </summary>
    public class SelectRowsTests : ExcelTestBase
    {
        [Fact]
        public void Per_sheet_header_settings_read_through_the_range_reader()
        {
            string path = Workbooks.People(Folder);
            // Sheet1 has a header row and Sheet2 does not. Sheet2's column is therefore named by
            // its letter, and "Code" is read as data.
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=Sheet1=true,Sheet2=false;Support Enhanced SQL=true");

            StatementResult people = connection.Execute("SELECT * FROM Sheet1 WHERE Age < 40");
            Assert.Equal(new List<string> { "RowId", "Name", "Age", "City" }, people.Columns);
            // Ann is 31 and Bob 25, both under 40; Cid is 47.
            Assert.Equal(new[] { "Ann", "Bob" }, people.Rows.ConvertAll(r => (string)r[1]));

            StatementResult codes = connection.Execute("SELECT * FROM Sheet2");
            Assert.Equal(new List<string> { "RowId", "A" }, codes.Columns);
            Assert.Equal(new[] { "Code", "X1" }, codes.Rows.ConvertAll(r => (string)r[1]));
        }

        [Fact]
        public void Horizontal_sheets_read_columns_as_records()
        {
            string path = System.IO.Path.Combine(Folder, "wide.xlsx");
            // With Horizontal orientation each column after A is one record, and column A holds
            // the field names.
            Workbooks.Create(path, new Dictionary<string, object[][]>
            {
                { "Wide", new[] { new object[] { "Name", "Ann", "Bob" }, new object[] { "Age", 31.0, 25.0 } } },
            }, null);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;Orientation=Horizontal;Support Enhanced SQL=true");

            StatementResult result = connection.Execute("SELECT * FROM Wide WHERE Age > 30");
            Assert.Equal(new List<string> { "RowId", "Name", "Age" }, result.Columns);
            Assert.Single(result.Rows);
            // Ann's column is the second, so her RowId is "2", and the number 31.0 comes back as
            // the text "31".
            Assert.Equal(new object[] { "2", "Ann", "31" }, result.Rows[0]);
        }

        [Fact]
        public void Criteria_or_order_need_enhanced_sql_and_then_lift_the_limit()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path);
            // Criteria without SupportEnhancedSQL are refused, and the message names the setting.
            ExcelFastException error = Assert.Throws<ExcelFastException>(() => connection.Run(new FastQueryCommand(),
                Request("file", path, "sheet", "Sheet1", "criteria", "[B] > 30"), null));
            Assert.Contains("SupportEnhancedSQL", error.Message);

            // With enhanced SQL the order is applied but limit 1 is not, so all 3 data rows come
            // back.
            List<ConnectionProperties> rows = connection.Run(new FastQueryCommand(),
                Request("file", path, "sheet", "Sheet1", "headerlocation", "Sheet1=Top&", "orderby", "[B]", "limit", "1", "SupportEnhancedSQL", "true"), null);
            Assert.Equal(3, rows.Count);
        }

        [Fact]
        public void Pages_carry_on_from_rows_next()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path);
            // Count 2 returns Ann (row 2) and Bob (row 3). The last row carries rows@next = "4",
            // the sheet row where the next page starts.
            List<ConnectionProperties> first = connection.Run(new FastQueryCommand(),
                Request("file", path, "sheet", "Sheet1", "headerlocation", "Sheet1=Top&", "count", "2"), null);
            Assert.Equal(new List<string> { "Ann", "Bob" }, Column(first, "A"));
            string next = first[1].GetValue("rows@next");
            Assert.Equal("4", next);

            // Passing rows@next back resumes at row 4, which holds only Cid.
            List<ConnectionProperties> second = connection.Run(new FastQueryCommand(),
                Request("file", path, "sheet", "Sheet1", "headerlocation", "Sheet1=Top&", "count", "2", "rows@next", next), null);
            Assert.Equal(new List<string> { "Cid" }, Column(second, "A"));
        }
    }
}
