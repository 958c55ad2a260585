using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ConnectorMetadata;
using Xunit;

namespace BackEnd.Tests.ConnectorMetadata
{
    /// <summary>GetSchema of the connection, from the data connection that Open makes past the licence check.</summary>
    public class SchemaTests : ExcelTestBase
    {
        /// <summary>
        /// Reads one column of a schema table as strings, in row order.
        /// </summary>
        private static List<string> Values(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToList();
        }

        [Fact]
        public void Schema_lists_collections_tables_and_restricted_columns_and_refuses_an_unknown_collection()
        {
            ConnectionAdapter connection = Connect("Excel File=" + Workbooks.People(Folder) + ";Header=true");

            // A null collection name lists the collections.
            Assert.Equal(new List<string> { "MetaDataCollections", "Tables", "Columns" }, Values(connection.GetSchema(null, null), "CollectionName"));
            Assert.Equal(new List<string> { "Sheet1", "Sheet2", "Ages" }, Values(connection.GetSchema("Tables", null), "TABLE_NAME"));

            // Restrictions are positional: the third is the table name and the fourth the column
            // name. The column match ignores case ("age" finds Age).
            DataTable columns = connection.GetSchema("Columns", new[] { null, null, "Sheet1" });
            Assert.Equal(new List<string> { "RowId", "Name", "Age", "City" }, Values(columns, "COLUMN_NAME"));
            Assert.Equal(new List<string> { "Sheet1" }, Values(columns, "TABLE_NAME").Distinct().ToList());
            Assert.Equal(new List<string> { "Age" }, Values(connection.GetSchema("Columns", new[] { null, null, "Sheet1", "age" }), "COLUMN_NAME"));

            // A collection outside the three listed is an ArgumentException.
            Assert.Throws<ArgumentException>(() => connection.GetSchema("Procedures", null));
        }
    }
}
