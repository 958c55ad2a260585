using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Grammar pieces the dialects share: identifiers, data types and column definitions.
    /// </summary>
    public static class DialectUtilities
    {
        public static string ParseIdentifierName(SqlToken token, Dialect dialect)
        {
            // A null dialect falls back to Dialect.Default.
            return (dialect ?? Dialect.Default).ParseIdentifierName(token);
        }

        /// <summary>
        /// type [words...] [(factor [, factor])], e.g. varchar(20), numeric(10, 2),
        /// double precision.
        /// </summary>
        public static DataTypeDefinition ParseDataType(SqlTokenizer tokenizer, Dialect dialect)
        {
            string type = tokenizer.NextIdentifier().Value;
            // Only PRECISION, VARYING and UNSIGNED join the type, each after one space and in the
            // case written. Any other word ends the type and is left for the caller.
            while (tokenizer.LookaheadToken2().Kind == TokenKind.Identifier && IsTypeWord(tokenizer.LookaheadToken2().Value))
            {
                type += " " + tokenizer.NextToken().Value;
            }
            List<string> factors = new List<string>();
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                tokenizer.NextToken();
                do
                {
                    SqlToken factor = tokenizer.NextToken();
                    // A factor must be a number or MAX. The tokenizer is moved back to that token
                    // before the error is raised.
                    if (factor.Kind != TokenKind.Number && !factor.Equals("MAX"))
                    {
                        tokenizer.Backtrack(factor.Position);
                        throw tokenizer.MalformedSql("Expected a size in the data type.");
                    }
                    factors.Add(factor.Value);
                }
                while (ReservedNames.SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
            }
            return new DataTypeDefinition(type, factors.ToArray());
        }

        private static bool IsTypeWord(string word)
        {
            string upper = word.ToUpperInvariant();
            return upper == "PRECISION" || upper == "VARYING" || upper == "UNSIGNED";
        }

        /// <summary>
        /// type(size[, scale]) as written in a definition; a missing size leaves the type bare.
        /// </summary>
        public static string AppendDataType(string dataType, string columnSize, string scale)
        {
            if (string.IsNullOrEmpty(columnSize))
            {
                return dataType;
            }
            // A scale without a size is dropped. "numeric", "10", "2" gives "numeric(10, 2)".
            return dataType + "(" + columnSize + (string.IsNullOrEmpty(scale) ? "" : ", " + scale) + ")";
        }

        /// <summary>
        /// name type [(size[, scale])] [NOT NULL | NULL] [PRIMARY KEY] [UNIQUE]
        /// [AUTO_INCREMENT | AUTOINCREMENT | IDENTITY] [DEFAULT value].
        /// </summary>
        public static SqlColumnDefinition ParseColumnDefinition(SqlTokenizer tokenizer, SqlStatement statement, Dialect dialect)
        {
            dialect = dialect ?? Dialect.Default;
            SqlColumnDefinition definition = new SqlColumnDefinition();
            definition.ColumnName = dialect.ParseIdentifierName(tokenizer.NextIdentifier());
            DataTypeDefinition type = ParseDataType(tokenizer, dialect);
            definition.DataType = type.GetDataType();
            if (type.GetFactors().Length > 0)
            {
                definition.ColumnSize = type.GetFactors()[0];
            }
            // Only the first two factors are used; any further ones are ignored.
            if (type.GetFactors().Length > 1)
            {
                definition.Scale = type.GetFactors()[1];
            }
            // Constraints may come in any order and repeat, and later ones win. "NULL PRIMARY KEY"
            // ends non-nullable, "PRIMARY KEY NULL" nullable. The first unknown token ends the
            // loop and stays unread.
            while (true)
            {
                SqlToken token = tokenizer.LookaheadToken2();
                if (token.Equals("NOT"))
                {
                    tokenizer.NextToken();
                    if (tokenizer.NextToken().Kind != TokenKind.Null)
                    {
                        throw tokenizer.MalformedSql("Expected NULL after NOT.");
                    }
                    definition.IsNullable = false;
                }
                else if (token.Kind == TokenKind.Null)
                {
                    tokenizer.NextToken();
                    definition.IsNullable = true;
                }
                else if (token.Equals("PRIMARY"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("KEY");
                    definition.IsKey = true;
                    definition.IsNullable = false;
                }
                else if (token.Equals("UNIQUE"))
                {
                    tokenizer.NextToken();
                    definition.IsUnique = true;
                }
                else if (token.Equals("AUTO_INCREMENT") || token.Equals("AUTOINCREMENT") || token.Equals("IDENTITY"))
                {
                    // The keyword is stored upper-cased, so "identity" is kept as "IDENTITY".
                    definition.AutoIncrement = tokenizer.NextToken().Value.ToUpperInvariant();
                }
                else if (token.Equals("DEFAULT"))
                {
                    tokenizer.NextToken();
                    // Without a statement, a new create-table statement for the dialect is used as
                    // context. The default is rebuilt from the parsed expression, not copied from
                    // the text.
                    SqlExpression value = SqlExpressionParser.ParseExpression(tokenizer, statement ?? new SqlCreateTableStatement(dialect));
                    definition.DefaultValue = SqlBuilder.CreateBuilder(dialect).BuildExpression(value);
                }
                else
                {
                    return definition;
                }
            }
        }

        /// <summary>
        /// NEGATE(x) written as -x, in parentheses unless x is a single term.
        /// </summary>
        public static string BuildNegateColumn(SqlFormulaColumn formula, SqlBuilder builder)
        {
            SqlExpression operand = formula.GetParameters().Get(0);
            string text = builder.BuildExpression(operand);
            // A nested NEGATE is not single, so it gets parentheses. "-(-x)" is written instead of
            // "--x", which SQL would read as a line comment.
            bool single = operand is SqlGeneralColumn || operand is SqlValueExpression || (operand is SqlFormulaColumn && !string.Equals(((SqlFormulaColumn)operand).GetColumnName(), "NEGATE", System.StringComparison.OrdinalIgnoreCase));
            return single ? "-" + text : "-(" + text + ")";
        }
    }
}
