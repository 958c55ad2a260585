using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Engine
{
    public class DialectTests
    {
        /// <summary>
        /// Reads DISTINCTROW as a select option, checks for MATCHES as a comparison operator, and
        /// writes paging as TOP … START AT.
        /// </summary>
        private sealed class TestDialect : Dialect
        {
            public override SqlExpression ReadOption(SqlTokenizer tokenizer)
            {
                // A null return leaves the token to the parser. The token is consumed only after
                // it matches, so any other word stays where the parser expects it.
                if (!tokenizer.LookaheadToken2().Equals("DISTINCTROW"))
                {
                    return null;
                }
                tokenizer.NextToken();
                return new SqlValueExpression(SqlValueType.STRING, "DISTINCTROW");
            }

            public override string WriteOption(SqlExpression expr)
            {
                return expr.Evaluate().GetValueAsString("");
            }

            public override string GetCustomCompareOp(SqlTokenizer tokenizer)
            {
                // Returning null for any other token keeps the parser's own comparison operators
                // in use.
                return tokenizer.LookaheadToken2().Equals("MATCHES") ? "MATCHES" : null;
            }

            public override string BuildLimitOffset(SqlExpression limit, SqlExpression offset)
            {
                // START AT counts from one while OFFSET counts from zero, so OFFSET 10 becomes
                // START AT 11.
                return "TOP " + limit.Evaluate().GetValueAsString("") + (offset == null ? "" : " START AT " + (offset.Evaluate().GetValueAsInt() + 1));
            }
        }

        [Fact]
        public void DialectHooks_ReadAndWriteTheDialectsOwnSyntax()
        {
            SqlParser parser = SqlParser.Parse("SELECT DISTINCTROW Name FROM T WHERE Name MATCHES 'a.*' LIMIT 20 OFFSET 10", new TestDialect());
            SqlCriteria criteria = (SqlCriteria)parser.GetSelect().GetCriteria();
            Assert.Equal(ComparisonType.CUSTOM, criteria.GetOperator());
            Assert.Equal("MATCHES", criteria.GetCustomOp());
            // The dialect writes its option and then TOP before the column list, and nothing is
            // written after the WHERE clause.
            Assert.Equal("SELECT DISTINCTROW TOP 20 START AT 11 Name FROM T WHERE Name MATCHES 'a.*'", parser.ToString());

            SqlBuilder mysql = SqlBuilder.CreateBuilder();
            RebuildOptions options = RebuildOptions.MySQL.Clone();
            // With "?" as the pattern, every named parameter is written as a positional marker, so
            // @id becomes ?.
            options.SetParaNamePattern("?");
            mysql.SetBuildOptions(options);
            Assert.Equal("SELECT `Name` FROM `My Table` WHERE `Id` = ? LIMIT 5", mysql.Build(SqlParser.Parse("SELECT Name FROM [My Table] WHERE Id = @id LIMIT 5").GetStatement()));

            // A limit set on the builder shapes the text only; the statement keeps its own.
            SqlParser parser2 = SqlParser.Parse("SELECT * FROM T LIMIT 50");
            SqlBuilder limited = SqlBuilder.CreateBuilder("MySQL");
            limited.SetStatement(parser2.GetStatement());
            limited.SetLimitOrTop(new SqlValueExpression(SqlValueType.NUMBER, "0"), null);
            Assert.Equal("SELECT * FROM `T` LIMIT 0", limited.Build());
            Assert.Equal(50, parser2.GetSelect().GetLimit());
        }
    }
}
