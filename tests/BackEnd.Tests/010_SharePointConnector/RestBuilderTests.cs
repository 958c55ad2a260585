using System;
using System.ComponentModel;
using System.Data;
using System.Data.CData.REST;
using System.Linq;
using SharePointConnector;
using Xunit;

namespace BackEnd.Tests.SharePointConnector
{
    public class RestBuilderTests
    {
        /// <summary>
        /// PropertyDescriptor is settable so GetStandardValues can see which property is asking.
        /// </summary>
        private sealed class GridContext : ITypeDescriptorContext
        {
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public IContainer Container { get { return null; } }
            public object Instance { get { return null; } }
            public object GetService(Type serviceType) { return null; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }

        [Fact]
        public void ThePropertyGridListsEverySettingWithItsChoices()
        {
            // The builder's sorter gives the grid every setting; a setting with candidate values
            // offers them as its drop-down list.
            var builder = new RESTConnectionStringBuilder();
            PropertyDescriptorCollection properties = TypeDescriptor.GetConverter(builder).GetProperties(new GridContext(), builder, null);
            // Equal counts show the sorter drops no setting.
            Assert.Equal(TypeDescriptor.GetProperties(builder).Count, properties.Count);
            PropertyDescriptor format = properties.Find("JSONFormat", false);
            var choices = format.Converter.GetStandardValues(new GridContext { PropertyDescriptor = format }).Cast<string>();
            Assert.Equal(new[] { "JSON", "JSONRows", "LDJSON" }, choices);
            // What the grid sets, the connection string keeps.
            builder.URI = "http://127.0.0.1:1/people.json";
            builder.Format = "JSON";
            var copy = new RESTConnectionStringBuilder(builder.ConnectionString);
            // Reading back with lower-case keys shows that key lookup ignores case.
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
                // The core connection is assigned already open, so the adapter runs without Open
                // being called.
                connection._coreConnection = RestFixture.Open(connectionString);
                var adapter = new RESTDataAdapter(new RESTCommand("SELECT name, age FROM people", connection));
                var table = new DataTable();
                // Fill returns the 5 rows under $.people.
                Assert.Equal(5, adapter.Fill(table));
                Assert.Equal("Person 1", table.Rows[0]["name"]);
            }
        }
    }
}
