using System.Collections.Generic;
using System.Linq;
using ConnectorMetadata;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>
    /// Selects, row changes and sheet creation as SQL, run by the data connection that Open makes once the licence check has
    /// passed: the statement goes through the operations ProviderRegistry registers.
    /// </summary>
    public class SqlJobTests : ExcelTestBase
    {
        private static List<string> Values(StatementResult result, string column)
        {
            int index = result.Columns.IndexOf(column);
            return result.Rows.Select(r => (string)r[index]).ToList();
        }

        [Fact]
        public void Select_from_a_sheet_and_a_named_range_with_where_order_and_limit()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;Define Tables=Young=Sheet1!A1:C3");

            StatementResult all = connection.Execute("SELECT * FROM Sheet1");
            Assert.Equal(new List<string> { "RowId", "Name", "Age", "City" }, all.Columns);
            Assert.Equal(new List<string> { "2", "3", "4" }, Values(all, "RowId"));

            StatementResult oslo = connection.Execute("SELECT Name, Age AS Years FROM Sheet1 WHERE City = 'Oslo' AND Age > 30 ORDER BY Age DESC LIMIT 1");
            Assert.Equal(new List<string> { "Name", "Years" }, oslo.Columns);
            Assert.Equal(new List<string> { "Cid" }, Values(oslo, "Name"));
            Assert.Equal(new List<string> { "47" }, Values(oslo, "Years"));

            StatementResult first = connection.Execute("SELECT Name FROM Sheet1 LIMIT 2");
            Assert.Equal(new List<string> { "Ann", "Bob" }, Values(first, "Name"));

            StatementResult range = connection.Execute("SELECT * FROM Ages ORDER BY Age");
            Assert.Equal(new List<string> { "RowId", "Name", "Age" }, range.Columns);
            Assert.Equal(new List<string> { "Bob", "Ann" }, Values(range, "Name"));
            Assert.Equal(new List<string> { "Oslo", "Rome" }, Values(connection.Execute("SELECT City FROM Young"), "City"));
        }

        [Fact]
        public void Where_compares_numbers_as_numbers_and_text_without_case()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true");
            Assert.Equal(new List<string> { "Ann", "Cid" }, Values(connection.Execute("SELECT Name FROM Sheet1 WHERE Age >= 31"), "Name"));
            Assert.Equal(new List<string> { "Bob" }, Values(connection.Execute("SELECT Name FROM Sheet1 WHERE city LIKE 'r%' OR NOT (Age > 9)"), "Name"));
            Assert.Equal(new List<string> { "Ann", "Bob" }, Values(connection.Execute("SELECT Name FROM Sheet1 ORDER BY Age DESC LIMIT 2 OFFSET 1"), "Name"));
            ExcelFastException error = Assert.Throws<ExcelFastException>(() => connection.Execute("SELECT Name FROM Sheet1 WHERE Nope = 1"));
            Assert.Contains("[Nope] does not exist", error.Message);
        }

        [Fact]
        public void An_offset_counts_only_the_rows_that_are_not_empty()
        {
            string path = System.IO.Path.Combine(Folder, "gaps.xlsx");
            Workbooks.Create(path, new Dictionary<string, object[][]>
            {
                { "Gaps", new[] { new object[] { "Name" }, new object[] { "Ann" }, new object[] { null }, new object[] { "Bob" }, new object[] { "Cid" } } },
            }, null);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true");
            Assert.Equal(new List<string> { "Cid" }, Values(connection.Execute("SELECT Name FROM Gaps LIMIT 1 OFFSET 2"), "Name"));
        }

        [Fact]
        public void A_limit_of_zero_returns_no_row_and_one_beyond_the_page_size_counts_earlier_pages()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true");
            SqlParser query = new SqlParser("SELECT * FROM Sheet1 LIMIT 3");
            List<ConnectionProperties> first = connection.Run(new FastGetCommand(), Request("file", path, "sheet", "Sheet1", "internalcolumns", "A", "PageSize", "2"), query);
            Assert.Equal(new List<string> { "Ann", "Bob" }, Column(first, "A"));

            // The limit leaves one row for the second page, and no page after it.
            List<ConnectionProperties> second = connection.Run(new FastGetCommand(), Request("file", path, "sheet", "Sheet1", "internalcolumns", "A", "PageSize", "2", "rows@next", first[1].GetValue("rows@next")), query);
            Assert.Single(second);
            Assert.Null(second[0].GetValue("rows@next"));
            Assert.Empty(connection.Execute("SELECT Name FROM Sheet1 LIMIT 0").Rows);
        }

        [Fact]
        public void Insert_update_and_delete_rows_save_the_workbook()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;BufferChanges=false");

            Assert.Equal(1, connection.Execute("INSERT INTO Sheet1 (Name, Age, City) VALUES ('Dan', 52, 'Bern')").RecordsAffected);
            Assert.Equal(2, connection.Execute("UPDATE Sheet1 SET Age = Age + 1 WHERE City = 'Oslo'").RecordsAffected);
            Assert.Equal(1, connection.Execute("DELETE FROM Sheet1 WHERE RowId = 3").RecordsAffected);

            Dictionary<string, string> saved = Workbooks.Read(path, "Sheet1");
            Assert.Equal("32", saved["B2"]);
            Assert.Equal("Cid", saved["A3"]);
            Assert.Equal("48", saved["B3"]);
            Assert.Equal("Dan", saved["A4"]);
            Assert.Equal("52", saved["B4"]);
            Assert.Equal("Bern", saved["C4"]);
            Assert.Equal(new List<string> { "Ann", "Cid", "Dan" }, Values(connection.Execute("SELECT Name FROM Sheet1"), "Name"));
        }

        [Fact]
        public void Update_by_row_id_a_delete_matching_nothing_and_a_read_only_workbook()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;BufferChanges=false");
            Assert.Equal(1, connection.Execute("UPDATE Sheet1 SET City = 'Pisa' WHERE RowId = 3").RecordsAffected);
            Assert.Equal(new List<string> { "Oslo", "Pisa", "Oslo" }, Values(connection.Execute("SELECT City FROM Sheet1"), "City"));
            Assert.Equal(0, connection.Execute("DELETE FROM Sheet1 WHERE Name = 'Nobody'").RecordsAffected);

            ConnectionAdapter readOnly = Connect("Excel File=" + path + ";Header=true;ReadOnly=true");
            ExcelFastException error = Assert.Throws<ExcelFastException>(() => readOnly.Execute("DELETE FROM Sheet1 WHERE RowId = 2"));
            Assert.Contains("read-only", error.Message);
            Assert.Equal("Ann", Workbooks.Read(path, "Sheet1")["A2"]);
        }

        [Fact]
        public void Placeholders_take_their_values_from_the_parameters()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;BufferChanges=false");
            QueryParameterCollection update = new QueryParameterCollection { new QueryParameter("age", 11, 40), new QueryParameter("name", 16, "Bob") };
            Assert.Equal(1, connection.Execute("UPDATE Sheet1 SET Age = @age WHERE Name = @name", update).RecordsAffected);
            Assert.Equal("40", Workbooks.Read(path, "Sheet1")["B3"]);

            QueryParameterCollection select = new QueryParameterCollection { new QueryParameter("p1", 16, "Oslo"), new QueryParameter("p2", 11, 35) };
            Assert.Equal(new List<string> { "Cid" }, Values(connection.Execute("SELECT Name FROM Sheet1 WHERE City = ? AND Age > ?", select), "Name"));
        }

        [Fact]
        public void Inserted_formulas_and_dates_are_stored_as_excel_keeps_them()
        {
            string path = System.IO.Path.Combine(Folder, "events.xlsx");
            Workbooks.Create(path, new Dictionary<string, object[][]>
            {
                { "Events", new[] { new object[] { "Name", "At", "Days" }, new object[] { "Kickoff", new System.DateTime(2024, 5, 1), 3.0 } } },
            }, null);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true;BufferChanges=false;TypeDetectionScheme=RowScan");

            connection.Execute("INSERT INTO Events (Name, At, Days) VALUES ('Review', '2024-06-15', '=C2*2')");
            Assert.Equal("C2*2", Workbooks.Formula(path, "Events", "C3"));
            Assert.Equal(new System.DateTime(2024, 6, 15).ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture), Workbooks.Read(path, "Events")["B3"]);
            Assert.Equal(new List<string> { "2024-05-01", "2024-06-15" }, Values(connection.Execute("SELECT At FROM Events"), "At"));

            Connect("Excel File=" + path + ";Header=true;BufferChanges=false;AllowFormula=false").Execute("UPDATE Events SET Name = '=1+1' WHERE RowId = 2");
            Assert.Equal("=1+1", Workbooks.Read(path, "Events")["A2"]);
        }

        [Fact]
        public void The_reader_gives_each_column_the_type_the_column_listing_gives()
        {
            string path = Workbooks.People(Folder);
            StatementResult result = Connect("Excel File=" + path + ";Header=true;TypeDetectionScheme=RowScan").Execute("SELECT Name, Age, Age + 1 AS Next FROM Sheet1 WHERE City = 'Rome'");
            using (System.Data.Common.DbDataReader reader = new System.Data.CData.Excel.ExcelDataReader(result.ToDataTable(), result.RecordsAffected))
            {
                Assert.Equal(new[] { typeof(string), typeof(double), typeof(string) }, new[] { reader.GetFieldType(0), reader.GetFieldType(1), reader.GetFieldType(2) });
                Assert.True(reader.Read());
                Assert.Equal(25.0, reader.GetDouble(1));
            }
        }

        [Fact]
        public void Create_table_adds_a_sheet_and_drop_table_removes_it()
        {
            string path = Workbooks.People(Folder);
            ConnectionAdapter connection = Connect("Excel File=" + path + ";Header=true");

            connection.Execute("CREATE TABLE Orders (Id INT, Item VARCHAR(20))");
            Assert.Equal(new[] { "Sheet1", "Sheet2", "Orders" }, Workbooks.SheetNames(path));
            Assert.Equal(new List<string> { "RowId", "Id", "Item" }, connection.Execute("SELECT * FROM Orders").Columns);
            connection.Execute("CREATE TABLE IF NOT EXISTS Orders (Id INT)");
            ExcelFastException error = Assert.Throws<ExcelFastException>(() => connection.Execute("CREATE TABLE Orders (Id INT)"));
            Assert.Contains("already exists", error.Message);

            connection.Execute("DROP TABLE Orders");
            Assert.Equal(new[] { "Sheet1", "Sheet2" }, Workbooks.SheetNames(path));
            error = Assert.Throws<ExcelFastException>(() => connection.Execute("DROP TABLE Orders"));
            Assert.Contains("does not exist", error.Message);
        }
    }
}
