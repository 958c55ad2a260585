using System;
using System.Collections.Generic;
using System.Data;
using System.Data.CData.REST;
using System.IO;
using System.Linq;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestQueryTests
    {
        private static List<string> Names(CoreConnection core, string sql)
        {
            List<string> names = new List<string>();
            using (var reader = new RESTDataReader(core.ExecuteQuery(sql, null, 0), "people", 0))
            {
                int name = reader.GetOrdinal("name");
                while (reader.Read())
                {
                    names.Add(reader.GetString(name));
                }
            }
            return names;
        }

        [Fact]
        public void ConnectTestsTheSource()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                Assert.True(core.IsConnected());
                core.Test();
                Assert.Contains(server.Requests, r => r.StartsWith("GET /people.json"));
                core.Disconnect();
                Assert.False(core.IsConnected());
            }
        }

        [Theory]
        [InlineData("people.json", "JSON", "$.people", "people")]
        [InlineData("people.xml", "XML", "/people/row", "row")]
        public void SelectReadsTheDocumentOverHttp(string resource, string format, string xpath, string table)
        {
            // The table is named after the repeat element of the path: "people" in $.people, "row"
            // in /people/row.
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + resource + ";Format=" + format + ";XPath=" + xpath);
                Assert.Equal(Enumerable.Range(1, 5).Select(i => "Person " + i), Names(core, "SELECT * FROM " + table));
                Assert.Equal(new[] { "Person 2", "Person 3" }, Names(core, "SELECT name FROM " + table + " LIMIT 2 OFFSET 1"));
            }
        }

        [Fact]
        public void SelectReadsACsvDocumentOverHttp()
        {
            // The header row names the columns; a quoted field keeps its comma.
            using (var server = RestFixture.Server())
            {
                server.Add("people", new Dictionary<string, object> { { "name", "Doe, Jane" }, { "age", 40 } });
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.csv;Format=CSV");
                Assert.Equal(Enumerable.Range(1, 5).Select(i => "Person " + i).Concat(new[] { "Doe, Jane" }), Names(core, "SELECT * FROM people"));
            }
        }

        [Fact]
        public void SelectReadsALocalFileThroughTheUriSetting()
        {
            string folder = RestFixture.TempFolder();
            string file = Path.Combine(folder, "people.json");
            File.WriteAllText(file, "{\"people\":[{\"name\":\"Local 1\"},{\"name\":\"Local 2\"}]}");
            CoreConnection core = RestFixture.Open("URI=" + file + ";Format=JSON;XPath=$.people");
            Assert.Equal(new[] { "Local 1", "Local 2" }, Names(core, "SELECT * FROM people"));
        }

        [Theory]
        [InlineData("people.xml", "Format=XML;XPath=/people/row", "row", "<people><row><name>Local 1</name></row><row><name>Local 2</name></row></people>")]
        [InlineData("people.csv", "Format=CSV", "people", "name,age\r\nLocal 1,31\r\n\"Local 2\",32\r\n")]
        public void SelectReadsALocalXmlOrCsvFile(string fileName, string settings, string table, string text)
        {
            string file = Path.Combine(RestFixture.TempFolder(), fileName);
            File.WriteAllText(file, text);
            CoreConnection core = RestFixture.Open("URI=" + file + ";" + settings);
            Assert.Equal(new[] { "Local 1", "Local 2" }, Names(core, "SELECT * FROM " + table));
        }

        [Theory]
        [InlineData("Format=Delimited(;)\r\nColNameHeader=False\r\nCol1=name Text\r\nCol2=city Text", "Ann;\"Oslo; Norway\"\r\nBob;Bergen\r\n")]
        [InlineData("Format=FixedLength\r\nColNameHeader=True\r\nCol1=name Text Width 5\r\nCol2=city Text Width 14", "NAME CITY\r\nAnn  Oslo; Norway\r\nBob  Bergen\r\n")]
        public void SelectReadsACsvFileAsItsSchemaIniDescribesIt(string section, string text)
        {
            // schema.ini beside the file sets the delimiter or the field widths, whether the first
            // line is a header, and the column names.
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "schema.ini"), "[people.txt]\r\n" + section + "\r\n");
            File.WriteAllText(Path.Combine(folder, "people.txt"), text);
            CoreConnection core = RestFixture.Open("URI=" + Path.Combine(folder, "people.txt") + ";Format=CSV");
            Assert.Equal(new[] { "Ann", "Bob" }, Names(core, "SELECT * FROM people"));
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT * FROM people", null, 0), "people", 0))
            {
                Assert.True(reader.Read());
                Assert.Equal("Oslo; Norway", reader.GetString(reader.GetOrdinal("city")));
            }
        }

        [Fact]
        public void AnUnknownSchemaIniFormatIsRefused()
        {
            string folder = RestFixture.TempFolder();
            File.WriteAllText(Path.Combine(folder, "schema.ini"), "[people.csv]\r\nFormat=Pipes\r\n");
            File.WriteAllText(Path.Combine(folder, "people.csv"), "name\r\nAnn\r\n");
            // Connecting tests the source by reading its columns: the schema is read there.
            var refusal = Assert.Throws<RSSBus.RSBException>(() => RestFixture.Open("URI=" + Path.Combine(folder, "people.csv") + ";Format=CSV"));
            Assert.Contains("Invalid format specified in: [" + Path.Combine(folder, "schema.ini") + "]", refusal.Message);
        }

        [Theory]
        [InlineData("people.json;pagesize=2;pagesizeparam=pagesize;pageoffsetparam=offset", "offset=", 3)]
        [InlineData("people.json?pagesize=2;pagetokenpath=$.next_page_token;pagetokenparam=pagetoken", "pagetoken=", 2)]
        [InlineData("people.json?pagesize=2;pageurlpath=$.next_page_url", "pagetoken=", 2)]
        [InlineData("people.json?pagesize=2;pageurlpath=header:Link", "pagetoken=", 2)]
        public void SelectFollowsThePagesTheSourceHandsOut(string paging, string pageParameter, int pageRequests)
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + paging + ";Format=JSON;XPath=$.people");
                Assert.Equal(new[] { "Person 1", "Person 2", "Person 3", "Person 4", "Person 5" }, Names(core, "SELECT * FROM people"));
                Assert.Equal(pageRequests, server.Requests.Count(r => r.StartsWith("GET /people.json?") && r.Contains("pagesize=2") && r.Contains(pageParameter)));
            }
        }

        [Fact]
        public void OffsetPagingWithoutAPageSizeIsRefused()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people;pageoffsetparam=offset");
                var refusal = Assert.Throws<RSSBus.RSBException>(() => Names(core, "SELECT * FROM people"));
                Assert.StartsWith("pagesize must be set", refusal.Message);
                Assert.DoesNotContain(server.Requests, r => r.Contains("offset="));
            }
        }

        [Fact]
        public void SelectFiltersSortsAndGroupsTheRowsItRead()
        {
            // The document applies no clause: WHERE, GROUP BY with its aggregates, HAVING and
            // ORDER BY are worked out over the rows read, before OFFSET and LIMIT.
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                Assert.Equal(new[] { "Person 5", "Person 4" }, Names(core, "SELECT name FROM people WHERE age > 22 AND name <> 'Person 3' ORDER BY age DESC"));
                Assert.Equal(new[] { "Person 4" }, Names(core, "SELECT name FROM people WHERE name LIKE 'Person _' ORDER BY age DESC LIMIT 1 OFFSET 1"));
                server.Add("people", new Dictionary<string, object> { { "name", "Person 1" }, { "age", 40 } });
                var groups = new List<string>();
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT name, COUNT(*) AS n, SUM(age) AS total FROM people GROUP BY name HAVING COUNT(*) > 1", null, 0), "people", 0))
                {
                    while (reader.Read())
                    {
                        groups.Add(reader.GetString(0) + "/" + reader.GetString(reader.GetOrdinal("n")) + "/" + reader.GetString(reader.GetOrdinal("total")));
                    }
                }
                Assert.Equal(new[] { "Person 1/2/61" }, groups);
                using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT COUNT(*) AS n, SUM(age) AS total, MIN(name) FROM people WHERE age >= 24 AND age < 40", null, 0), "people", 0))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("2", reader.GetString(reader.GetOrdinal("n")));
                    Assert.Equal("49", reader.GetString(reader.GetOrdinal("total")));
                    Assert.Equal("Person 4", reader.GetString(2));
                    Assert.False(reader.Read());
                }
            }
        }

        [Theory]
        [InlineData("INSERT INTO people (name) VALUES ('New')", "Inserts are currently only supported using custom scripts")]
        [InlineData("UPDATE people SET name = 'Changed' WHERE id = '1'", "Updates are currently only supported using custom scripts")]
        [InlineData("DELETE FROM people WHERE id = '1'", "Deletes are currently only supported using custom scripts")]
        public void ChangesAreRefusedWithoutACustomScript(string sql, string message)
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                var refusal = Assert.Throws<RSSBus.RSBException>(() => core.ExecuteQuery(sql, null, 0));
                Assert.Equal("500", refusal.Code);
                Assert.StartsWith(message, refusal.Message);
                Assert.Equal(5, server.Rows("people").Count);
            }
        }

        private const string Orders = "{\"orders\":[{\"id\":1,\"items\":[{\"sku\":\"a\"},{\"sku\":\"b\"}]},{\"id\":2,\"items\":[{\"sku\":\"c\"}]}]}";

        [Theory]
        [InlineData("orders.json", "Format=JSON", Orders, "orders", "orders", "id", "1,2")]
        [InlineData("orders.json", "Format=JSON;DataModel=Relational", Orders, "orders,items", "items", "sku", "a,b,c")]
        [InlineData("lines.json", "Format=JSON;JSONFormat=LDJSON", "{\"name\":\"A\"}\n{\"name\":\"B\"}\n", "lines", "lines", "name", "A,B")]
        [InlineData("people.xml", "Format=XML", "<people><row><name>A</name></row><row><name>B</name></row><count>2</count></people>", "row", "row", "name", "A,B")]
        public void TablesAreFoundInADocumentWithoutAPath(string fileName, string settings, string text, string tables, string table, string column, string values)
        {
            // Without XPath the document is sampled for its repeating elements: one table for the
            // outermost (document model), one per level (relational), the file's name for the
            // root rows of line-delimited JSON.
            string file = Path.Combine(RestFixture.TempFolder(), fileName);
            File.WriteAllText(file, text);
            CoreConnection core = RestFixture.Open("URI=" + file + ";" + settings);
            Assert.Equal(tables.Split(','), core.GetSchemaTable("Tables", null).Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
            var read = new List<string>();
            using (var reader = new RESTDataReader(core.ExecuteQuery("SELECT " + column + " FROM " + table, null, 0), table, 0))
            {
                while (reader.Read())
                {
                    read.Add(reader.GetString(0));
                }
            }
            Assert.Equal(values.Split(','), read);
        }

        [Fact]
        public void GetSchemaListsTheSampledTablesAndColumns()
        {
            using (var server = RestFixture.Server())
            {
                CoreConnection core = RestFixture.Open("URI=" + server.Url + "people.json;Format=JSON;XPath=$.people");
                DataTable tables = core.GetSchemaTable("Tables", null);
                Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["TABLE_NAME"] == "people");
                DataTable columns = core.GetSchemaTable("Columns", new[] { null, null, "people" });
                Assert.Equal(new[] { "age", "id", "name" }, columns.Rows.Cast<DataRow>().Select(r => (string)r["COLUMN_NAME"]));
                Assert.Throws<ArgumentException>(() => core.GetSchemaTable("Nothing", null));
            }
        }
    }
}
