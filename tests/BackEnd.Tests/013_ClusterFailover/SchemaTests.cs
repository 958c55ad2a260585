using System;
using System.Collections.Generic;
using System.Linq;
using Cluster.Failover;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>GetSchema: the system tables, read through the chain the factory builds, from the shipped table definitions.</summary>
    public class SchemaTests
    {
        /// <summary>
        /// The connection is never connected: the system tables are answered from the table
        /// definitions alone.
        /// </summary>
        private static List<Dictionary<string, object>> Read(string sql)
        {
            var connection = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
            var access = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default);
            var result = access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql))), null, -1);
            var names = result.GetMetadata().Select(c => c.GetColumnName()).ToArray();
            var rows = new List<Dictionary<string, object>>();
            while (result.Next())
                rows.Add(names.Select((n, i) => new { n, v = result.GetValue(i) }).ToDictionary(p => p.n, p => p.v));
            return rows;
        }

        [Fact]
        public void SystemTablesDescribeTheTables()
        {
            var columns = Read("SELECT * FROM sys_tablecolumns WHERE TableName = 'Contacts'");
            // The key column is expected to be listed first.
            Assert.Equal("ContactID", columns[0]["ColumnName"]);
            // Flags and DataType come back as strings; DataType is the numeric DbType value as
            // text.
            Assert.Equal("True", columns[0]["IsKey"]);
            Assert.Equal(((int)System.Data.DbType.Boolean).ToString(), columns.Single(c => (string)c["ColumnName"] == "IsSupplier")["DataType"]);
            Assert.Contains(columns, c => (string)c["ColumnName"] == "UpdatedDateUTC" && (string)c["IsReadOnly"] == "True");

            Assert.Equal(new object[] { "ContactID" }, Read("SELECT * FROM sys_primarykeys WHERE TableName = 'Contacts'").Select(r => r["ColumnName"]));
            Assert.Equal(new object[] { "InvoiceID" }, Read("SELECT * FROM sys_indexes WHERE TableName = 'Invoices'").Select(r => r["ColumnName"]));
            // With no foreign keys defined, the query returns no rows rather than an error.
            Assert.Empty(Read("SELECT * FROM sys_foreignkeys WHERE TableName = 'Invoices'"));
            Assert.Contains(Read("SELECT * FROM sys_keycolumns WHERE TableName = 'Accounts'"), r => (string)r["ColumnName"] == "AccountID");
            Assert.Empty(Read("SELECT * FROM sys_procedureparameters WHERE ProcedureName = 'None'"));
        }

        [Fact]
        public void ColumnFiltersAcceptPatterns()
        {
            var columns = Read("SELECT * FROM sys_tablecolumns WHERE TableName = 'Invoices' AND ColumnName LIKE 'LineItem%'");
            // The LIKE is applied as a pattern, and Invoices has six LineItem_ columns.
            Assert.Equal(6, columns.Count);
            Assert.All(columns, c => Assert.StartsWith("LineItem_", (string)c["ColumnName"]));
        }
    }
}
