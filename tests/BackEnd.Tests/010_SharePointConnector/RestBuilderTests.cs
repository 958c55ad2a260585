using System.Data;
using System.Data.CData.REST;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestBuilderTests
    {
        [Fact]
        public void BuilderKeepsTypedSettingsInItsConnectionString()
        {
            var builder = new RESTConnectionStringBuilder();
            builder.URI = "http://127.0.0.1:1/people.json";
            builder.Format = "JSON";
            var copy = new RESTConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal("http://127.0.0.1:1/people.json", copy["uri"]);
            Assert.Equal("JSON", copy["format"]);
        }

        [Fact]
        public void AdapterFillsATableBehindTheLicenceCheck()
        {
            using (var server = RestFixture.Server())
            {
                string connectionString = "URI=" + server.Url + "people.json;Format=JSON;XPath=$.people";
                var connection = new RESTConnection(connectionString);
                connection._coreConnection = RestFixture.Open(connectionString);
                var adapter = new RESTDataAdapter(new RESTCommand("SELECT name, age FROM people", connection));
                var table = new DataTable();
                Assert.Equal(5, adapter.Fill(table));
                Assert.Equal("Person 1", table.Rows[0]["name"]);
            }
        }
    }
}
