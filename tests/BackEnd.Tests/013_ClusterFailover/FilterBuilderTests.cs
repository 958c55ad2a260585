using System;
using Cluster.Failover;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>
    /// SELECT: the WHERE of a statement turned into the API's where filter and request
    /// parameters, with the columns of the shipped table definitions; what the API cannot filter
    /// is left to the client.
    /// </summary>
    public class FilterBuilderTests
    {
        /// <summary>
        /// Columns come from the connection's metadata for the statement's table. Request
        /// parameters are written into the given request.
        /// </summary>
        private static string Build(string sql, IRequestContext request, out XeroFilterBuilder builder)
        {
            var connection = ProviderSettings.CreateConnection("ado");
            var statement = SqlParser.Parse(sql).GetStatement();
            var columns = new ColumnMetadataCollection(connection.GetColumns(null, null, statement.GetTableName()));
            builder = new XeroFilterBuilder();
            return builder.BuildRequestFilter(statement, columns, request);
        }

        [Fact]
        public void WhereBecomesTheApiFilter()
        {
            var request = new XeroRequestContext();
            XeroFilterBuilder builder;
            string filter = Build("SELECT * FROM Contacts WHERE Name = 'Bob' AND EmailAddress <> 'x@example.org' AND UpdatedDateUTC > '2020-01-01'", request, out builder);

            // <> becomes "!=null AND !=value", which matches SQL, where NULL <> 'x' is not true.
            // UpdatedDateUTC goes to a request parameter, not to the filter.
            Assert.Equal("(Name==\"Bob\") AND ((EmailAddress!=null) AND (EmailAddress!=\"x@example.org\"))", filter);
            // Parameter names are looked up in lower case.
            Assert.Equal("2020-01-01", request.GetValue("updateddateutc"));
            // True only when the API applies the whole WHERE.
            Assert.True(builder.CanUseRemoteFilter());

            // LIKE narrows the request, and the client applies the pattern on what comes back.
            filter = Build("SELECT * FROM Contacts WHERE EmailAddress LIKE '%@example.org'", new XeroRequestContext(), out builder);
            Assert.Equal("((EmailAddress!=null) AND (EmailAddress.endsWith(\"@example.org\")))", filter);
            // The filter only narrows the request; the client still checks the LIKE on every row.
            Assert.False(builder.CanUseRemoteFilter());
        }

        [Fact]
        public void KeysAndOrAreLeftToTheClient()
        {
            XeroFilterBuilder builder;
            // With an OR, no filter is sent and the whole WHERE is evaluated by the client.
            Assert.Equal("", Build("SELECT * FROM Contacts WHERE ContactID = 'a' OR Name = 'Bob'", new XeroRequestContext(), out builder));
            Assert.False(builder.CanUseRemoteFilter());
            Assert.True(builder.HasOrCondition());

            // A condition on a line-item column is not sent as a filter either.
            Assert.Equal("", Build("SELECT * FROM Invoices WHERE LineItem_Description = 'x'", new XeroRequestContext(), out builder));
            Assert.False(builder.CanUseRemoteFilter());
        }

        [Fact]
        public void JournalFiltersBecomeRequestParameters()
        {
            var request = new XeroRequestContext();
            XeroFilterBuilder builder;
            Assert.Equal("", Build("SELECT * FROM Journals WHERE CreatedDateUTC >= '2021-02-03'", request, out builder));
            // On Journals, CreatedDateUTC >= maps to the modifiedafter parameter, not to
            // updateddateutc.
            Assert.Equal("2021-02-03", request.GetValue("modifiedafter"));
            Assert.Null(request.GetValue("updateddateutc"));
        }

        [Fact]
        public void StatementValueOfAColumnIsFound()
        {
            var insert = SqlParser.Parse("INSERT INTO Contacts (Name, TenantId) VALUES ('Bob', '')").GetStatement();
            // The column lookup ignores case. An empty value yields null.
            Assert.Equal("Bob", XeroFilterBuilder.GetColumnValueFromStatement(insert, "name"));
            Assert.Null(XeroFilterBuilder.GetColumnValueFromStatement(insert, "TenantId"));

            var select = SqlParser.Parse("SELECT * FROM Contacts WHERE ContactID = 'c1' AND Name = 'Bob'").GetStatement();
            Assert.Equal("c1", XeroFilterBuilder.GetColumnValueFromStatement(select, "ContactID"));
            var or = SqlParser.Parse("SELECT * FROM Contacts WHERE ContactID = 'c1' OR ContactID = 'c2'").GetStatement();
            // An OR gives the column no single value, so the result is null.
            Assert.Null(XeroFilterBuilder.GetColumnValueFromStatement(or, "ContactID"));
        }
    }
}
