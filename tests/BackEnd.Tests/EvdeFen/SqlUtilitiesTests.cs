using System.Collections.Generic;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Engine
{
    public class SqlUtilitiesTests
    {
        [Fact]
        public void GetSourceTables_ListsEachReadTableOnceButNotColumnQualifiers()
        {
            // A is read twice but listed once. The qualifiers a and b are not tables, and B is
            // found inside the derived table.
            SqlStatement statement = SqlParser.Parse(
                "SELECT a.x, (SELECT MAX(v) FROM dbo.V) FROM A a JOIN (SELECT * FROM B) b ON a.k = b.k WHERE a.y IN (SELECT y FROM C) AND EXISTS (SELECT 1 FROM A)").GetStatement();
            List<string> names = new List<string>();
            foreach (SqlTable table in SqlUtilities.GetSourceTables(statement))
            {
                names.Add(table.GetFullName());
            }
            // Sorted so the assertion does not depend on the order in which tables are found.
            names.Sort(System.StringComparer.Ordinal);
            Assert.Equal(new List<string> { "A", "B", "C", "dbo.V" }, names);
        }

        [Fact]
        public void ConstantColumnsAndSemanticChecks()
        {
            SqlCollection<SqlColumn> columns = SqlParser.Parse("SELECT 1, 'a' || 'b', UPPER('x'), Name, UPPER(Name) FROM T").GetSelect().GetColumns();
            Assert.True(SqlUtilities.IsConstantColumn(columns.Get(0)));
            Assert.True(SqlUtilities.IsConstantColumn(columns.Get(1)));
            // A function of constants only is constant; UPPER(Name) depends on the row.
            Assert.True(SqlUtilities.IsConstantColumn(columns.Get(2)));
            Assert.False(SqlUtilities.IsConstantColumn(columns.Get(3)));
            Assert.False(SqlUtilities.IsConstantColumn(columns.Get(4)));

            // ORDER BY 2 refers to the second select column, COUNT(*).
            SqlUtilities.CheckQuerySemantic(SqlParser.Parse("SELECT g, COUNT(*) FROM T GROUP BY g ORDER BY 2").GetSelect());
            // h is neither grouped nor aggregated.
            Assert.Throws<DataAccessException>(() => SqlUtilities.CheckQuerySemantic(SqlParser.Parse("SELECT g, h FROM T GROUP BY g").GetSelect()));
            // Position 3 is past the single select column.
            Assert.Throws<DataAccessException>(() => SqlUtilities.CheckQuerySemantic(SqlParser.Parse("SELECT a FROM T ORDER BY 3").GetSelect()));
            // Two FROM items share the alias x.
            Assert.Throws<DataAccessException>(() => SqlUtilities.CheckQuerySemantic(SqlParser.Parse("SELECT * FROM T x JOIN U x ON x.a = x.b").GetSelect()));

            // The temp table name is the table name followed by "#TEMP".
            Assert.Equal("Issues#TEMP", SqlUtilities.BuildTempTable(new SqlTable("Issues")).GetName());
            Assert.True(SqlUtilities.IsTempTable("Issues#TEMP"));
            Assert.True(SqlUtilities.IsNoTable("#DUMMY"));
        }
    }
}
