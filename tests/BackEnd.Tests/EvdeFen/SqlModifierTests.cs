using System.Collections.Generic;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Engine
{
    public class SqlModifierTests
    {
        /// <summary>
        /// Records the clause each table is visited in and gives every source table the "src"
        /// prefix. Name, alias and join are carried over so the joined tables stay linked.
        /// </summary>
        private sealed class RenameTables : SqlModifier
        {
            public readonly List<CLAUSE_TYPE> Clauses = new List<CLAUSE_TYPE>();

            protected override SqlTable Visit(SqlTable table)
            {
                Clauses.Add(_clause);
                SqlTable visited = base.Visit(table);
                // Tables that only qualify columns, such as a in a.x, are not source tables and
                // come back unchanged. Only FROM items get the prefix.
                return visited.IsSourceTable()
                    ? new SqlTable(visited.GetCatalog(), "src", visited.GetName(), visited.HasAlias() ? visited.GetAlias() : null, visited.GetJoin(), null, null, null, null, null)
                    : visited;
            }
        }

        private sealed class DropTrueCriteria : SqlModifier
        {
            /// <summary>
            /// Returning null from Visit removes the node. In an AND, the other side takes its
            /// place. A sole condition that is removed leaves the statement with no criteria.
            /// </summary>
            protected override SqlConditionNode Visit(SqlConditionNode node)
            {
                SqlCriteria criteria = node as SqlCriteria;
                // Only conditions that can be evaluated without row data are candidates, so column
                // comparisons always stay.
                if (criteria != null && criteria.IsEvaluatable() && criteria.Evaluate().GetValueAsBool())
                {
                    return null;
                }
                return base.Visit(node);
            }
        }

        [Fact]
        public void Modify_ReplacesTablesEverywhereIncludingNestedQueries()
        {
            SqlParser parser = SqlParser.Parse("SELECT a.x FROM A a JOIN B ON a.k = B.k WHERE a.y IN (SELECT y FROM C) AND EXISTS (SELECT 1 FROM D)");
            RenameTables modifier = new RenameTables();

            Assert.True(modifier.Modify(parser));
            // Tables inside the IN and EXISTS subqueries are renamed too, while the qualifiers a
            // and B in the ON clause keep their names.
            Assert.Equal("SELECT a.x FROM src.A AS a INNER JOIN src.B ON a.k = B.k WHERE a.y IN (SELECT y FROM src.C) AND EXISTS (SELECT 1 FROM src.D)", parser.ToString());
            Assert.Contains(CLAUSE_TYPE.TABLE, modifier.Clauses);
        }

        [Fact]
        public void Modify_RemovedConditionLeavesTheOtherSideOrNoCriteria()
        {
            SqlParser parser = SqlParser.Parse("UPDATE T SET v = 1 WHERE 1 = 1 AND id = @id");
            Assert.True(new DropTrueCriteria().Modify(parser));
            Assert.Equal("UPDATE T SET v = 1 WHERE id = @id", parser.ToString());

            SqlParser only = SqlParser.Parse("DELETE FROM T WHERE 2 > 1");
            Assert.True(new DropTrueCriteria().Modify(only));
            Assert.Null(only.GetDelete().GetCriteria());

            // Modify reports false when the visitor changed nothing.
            Assert.False(new DropTrueCriteria().Modify(SqlParser.Parse("SELECT * FROM T WHERE id = 3")));
        }

        [Fact]
        public void Normalize_ResolveTableAlias_TiesColumnsToTheirFromItems()
        {
            SqlParser parser = SqlParser.Parse("SELECT o.Id, Name FROM Orders o WHERE o.Total > 1 AND Id IN (SELECT OrderId FROM Lines l WHERE l.Qty > o.Total)");
            // Rules are chosen by name, and an unknown name throws as soon as the option is built.
            parser.Normalize(NormalizationOption.BuildNormalizationOption(new[] { "ResolveTableAlias" }), null);

            SqlQueryStatement select = parser.GetSelect();
            SqlTable orders = select.GetTable();
            // Name has no qualifier but is bound to Orders, the only FROM item of the outer query.
            Assert.Same(orders, select.GetColumns().Get(0).GetTable());
            Assert.Same(orders, select.GetColumns().Get(1).GetTable());
            SqlConditionInSelect inSelect = (SqlConditionInSelect)((SqlCondition)select.GetCriteria()).GetRight();
            SqlCriteria inner = (SqlCriteria)inSelect.GetRightQuery().GetCriteria();
            Assert.Equal("Lines", ((SqlColumn)inner.GetLeft()).GetTable().GetName());
            // o.Total inside the subquery resolves to the outer Orders table, not to Lines.
            Assert.Same(orders, ((SqlColumn)inner.GetRight()).GetTable());
            Assert.Equal("SELECT o.Id, o.Name FROM Orders AS o WHERE o.Total > 1 AND o.Id IN (SELECT l.OrderId FROM Lines AS l WHERE l.Qty > o.Total)", parser.ToString());

            Assert.Throws<DataAccessException>(() => NormalizationOption.BuildNormalizationOption(new[] { "NoSuchRule" }));
        }

        private static string Normalized(string sql, params string[] rules)
        {
            SqlParser parser = SqlParser.Parse(sql);
            parser.Normalize(NormalizationOption.BuildNormalizationOption(rules), null);
            return parser.ToString();
        }

        [Fact]
        public void Normalize_CriteriaRules_PutColumnsFirstAndDropConditionsThatSayNothing()
        {
            // Constant-first comparisons are turned around with the operator mirrored: 5 < Price
            // becomes Price > 5, and @q >= Qty becomes Qty <= @q. A comparison of two constants, 1
            // < 2, is left as written.
            Assert.Equal(
                "SELECT Id FROM T WHERE Price > 5 AND Qty <= @q AND Name = 'x' AND 1 < 2",
                Normalized("SELECT Id FROM T WHERE 5 < Price AND @q >= Qty AND Name = 'x' AND 1 < 2", "Criteria"));
            // 1 = 1 is dropped from the AND, the repeated Price > 5 is kept once, and 1 = 2 is
            // dropped from the OR.
            Assert.Equal(
                "SELECT Id FROM T WHERE Price > 5 AND (Kind = 'a' OR Kind = 'b')",
                Normalized("SELECT Id FROM T WHERE 1 = 1 AND Price > 5 AND Price > 5 AND (Kind = 'a' OR 1 = 2 OR Kind = 'b')", "MinimizeCriteria"));
            // When the only condition is dropped, the WHERE clause goes with it.
            Assert.Equal("SELECT Id FROM T", Normalized("SELECT Id FROM T WHERE 1 = 1", "MinimizeCriteria"));
            // An OR with a side that always holds is not a condition that says nothing on one side.
            Assert.Equal("SELECT Id FROM T WHERE Price > 5 OR 1 = 1", Normalized("SELECT Id FROM T WHERE Price > 5 OR 1 = 1", "MinimizeCriteria"));
        }

        [Fact]
        public void Normalize_OperationExpression_WorksOutArithmeticOnConstants()
        {
            // Constants are folded: 2 * 3 gives 6, 1 + 1 gives 2, 'a' || 'b' gives 'ab', and 4 + 6
            // gives 10. @a + 1 stays because the parameter has no value during normalization.
            Assert.Equal(
                "SELECT 6 AS n, Price * 2, 'ab' FROM T WHERE Qty > 10 AND Total = @a + 1",
                Normalized("SELECT 2 * 3 AS n, Price * (1 + 1), 'a' || 'b' FROM T WHERE Qty > 4 + 6 AND Total = @a + 1", "OperationExpression"));
            Assert.Equal("UPDATE T SET Qty = 3 WHERE Id = 1", Normalized("UPDATE T SET Qty = 1 + 2 WHERE Id = 1", "OperationExpression"));
        }

        [Fact]
        public void Normalize_FormulaAlias_NamesUnaliasedFunctionsOfTheSelectList()
        {
            // COUNT(*) takes its function name as alias. MAX(Price) already has an alias and is
            // left alone, and functions in WHERE get none.
            Assert.Equal(
                "SELECT COUNT(*) AS COUNT, MAX(Price) AS m, Name FROM T WHERE LEN(Name) > 1",
                Normalized("SELECT COUNT(*), MAX(Price) AS m, Name FROM T WHERE LEN(Name) > 1", "FormulaAlias"));
        }

        [Fact]
        public void Merge_IsReadAndWrittenBack()
        {
            string sql = "MERGE INTO Target AS t USING Source AS s ON t.Id = s.Id WHEN MATCHED THEN UPDATE SET Name = s.Name WHEN NOT MATCHED THEN INSERT (Id, Name) VALUES (s.Id, s.Name)";
            SqlParser parser = SqlParser.Parse(sql);
            SqlMergeStatement merge = parser.GetMerge();
            Assert.Equal(StatementType.MERGE, parser.GetStatementType());
            Assert.Equal("Source", merge.GetSourceTable().GetName());
            Assert.IsType<SqlMergeUpdateSpec>(merge.GetMergeOpSpec().Get(0));
            Assert.Equal(3, merge.GetColumns().Size());
            Assert.Equal(sql, parser.ToString());
        }
    }
}
