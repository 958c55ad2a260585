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
        [InlineData("people.json;pagesize=2;pagesizeparam=pagesize;pageoffsetparam=offset", "offset=", 3)]
        [InlineData("people.json?pagesize=2;pagetokenpath=$.next_page_token;pagetokenparam=pagetoken", "pagetoken=", 2)]
        [InlineData("people.json?pagesize=2;pageurlpath=$.next_page_url", "pagetoken=", 2)]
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
