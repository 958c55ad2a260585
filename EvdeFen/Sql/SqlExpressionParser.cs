using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Reads value expressions (constants, parameters, columns, function calls, arithmetic,
    /// sub-queries) and conditions (AND/OR/NOT, comparisons, LIKE, IN, IS [NOT] NULL, BETWEEN,
    /// EXISTS).
    /// </summary>
    public static class SqlExpressionParser
    {
        /// <summary>
        /// Keywords that may also name a function when "(" follows them.
        /// </summary>
        private static readonly HashSet<string> KEYWORD_FUNCTIONS = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "LEFT", "RIGHT", "REPLACE", "IF", "INSERT"
        };

        /// <summary>
        /// Keywords that begin, join or close expressions and clauses: never read as a bare name
        /// where a value is expected.
        /// </summary>
        private static readonly HashSet<string> GRAMMAR_KEYWORDS = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "FROM", "WHERE", "GROUP", "BY", "HAVING", "UNION", "EXCEPT", "INTERSECT", "MINUS", "JOIN",
            "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "NATURAL", "ON", "AS", "AND", "OR", "NOT", "IN", "IS",
            "LIKE", "BETWEEN", "EXISTS", "CASE", "WHEN", "THEN", "ELSE", "END", "DISTINCT", "ALL", "ANY", "SOME",
            "WITH", "INTO", "SET", "ESCAPE", "OVER", "USING", "APPLY", "TOP", "LIMIT", "OFFSET", "FETCH", "ASC", "DESC"
        };

        /// <summary>
        /// OR binds loosest, then AND, then NOT. Chains group to the left: a OR b OR c is ((a OR b)
        /// OR c).
        /// </summary>
        public static SqlConditionNode ParseCondition(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlConditionNode left = ParseAnd(tokenizer, statement);
            while (tokenizer.LookaheadToken2().Equals("OR"))
            {
                tokenizer.NextToken();
                left = new SqlCondition(left, SqlLogicalOperator.Or, ParseAnd(tokenizer, statement));
            }
            return left;
        }

        private static SqlConditionNode ParseAnd(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlConditionNode left = ParseNot(tokenizer, statement);
            while (tokenizer.LookaheadToken2().Equals("AND"))
            {
                tokenizer.NextToken();
                left = new SqlCondition(left, SqlLogicalOperator.And, ParseNot(tokenizer, statement));
            }
            return left;
        }

        private static SqlConditionNode ParseNot(SqlTokenizer tokenizer, SqlStatement statement)
        {
            if (tokenizer.LookaheadToken2().Equals("NOT"))
            {
                tokenizer.NextToken();
                // NOT binds tighter than AND, so NOT a AND b is (NOT a) AND b. Repeated NOTs nest.
                return new SqlConditionNot(ParseNot(tokenizer, statement));
            }
            return ParsePredicate(tokenizer, statement);
        }

        private static SqlConditionNode ParsePredicate(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlToken token = tokenizer.LookaheadToken2();
            if (token.Equals("EXISTS"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("(");
                SqlQueryStatement query = SqlParser.ParseQueryExpression(tokenizer, statement.GetDialectProcessor());
                tokenizer.EnsureNextToken(")");
                return new SqlConditionExists(query);
            }
            SqlExpression left;
            // A "(" that does not lead to a query opens one of three things: a nested condition, a
            // row value, or a parenthesised arithmetic term. The check looks past any run of "(",
            // so "((SELECT" also counts as a query.
            if (token.Equals("(") && !IsQueryAhead(tokenizer))
            {
                tokenizer.NextToken();
                // The contents are read as a condition because "(a = 1 OR b = 2)" is one.
                SqlConditionNode inner = ParseCondition(tokenizer, statement);
                // After a comma the contents are a row value, as in (a, b) IN (...). Its first
                // item must be a bare value, so "(a = 1, b)" throws.
                if (tokenizer.LookaheadToken2().Equals(","))
                {
                    // A row value: (a, b) IN (...)
                    List<SqlExpression> items = new List<SqlExpression> { AsExpression(inner, tokenizer) };
                    while (ReservedNames.SkipComma(tokenizer))
                    {
                        items.Add(ParseExpression(tokenizer, statement));
                    }
                    tokenizer.EnsureNextToken(")");
                    left = new SqlExpressionList(items.ToArray());
                }
                else
                {
                    tokenizer.EnsureNextToken(")");
                    SqlCriteria bare = inner as SqlCriteria;
                    // A parenthesised comparison or logical expression ends the predicate. No
                    // comparison is read after it.
                    if (bare == null || bare.GetRight() != null || bare.GetOperator() != ComparisonType.NONE)
                    {
                        return inner;
                    }
                    // A bare value keeps going as arithmetic. In "(a + 1) * 2 = 4", the "* 2" is
                    // picked up here and the "= 4" by ParseComparison.
                    left = ContinueArithmetic(bare.GetLeft(), tokenizer, statement);
                }
            }
            else
            {
                left = ParseExpression(tokenizer, statement);
            }
            return ParseComparison(left, tokenizer, statement);
        }

        private static SqlExpression AsExpression(SqlConditionNode node, SqlTokenizer tokenizer)
        {
            SqlCriteria bare = node as SqlCriteria;
            if (bare == null || bare.GetRight() != null || bare.GetOperator() != ComparisonType.NONE)
            {
                throw tokenizer.MalformedSql("Expected a value.");
            }
            return bare.GetLeft();
        }

        private static SqlConditionNode ParseComparison(SqlExpression left, SqlTokenizer tokenizer, SqlStatement statement)
        {
            // The dialect is asked before the built-in operators, so its operators take
            // precedence.
            string customOp = statement.GetDialectProcessor().GetCustomCompareOp(tokenizer);
            if (customOp != null)
            {
                tokenizer.NextToken();
                return new SqlCriteria(left, ComparisonType.CUSTOM, customOp, ParseExpression(tokenizer, statement));
            }
            SqlToken token = tokenizer.LookaheadToken2();
            ComparisonType op = ComparisonOf(token);
            if (op != ComparisonType.NONE)
            {
                tokenizer.NextToken();
                SqlToken quantifier = tokenizer.LookaheadToken2();
                // Quantified comparison against a sub-query. Only ALL sets the flag, so SOME is
                // handled as ANY.
                if (quantifier.Equals("ANY") || quantifier.Equals("ALL") || quantifier.Equals("SOME"))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("(");
                    SqlQueryStatement query = SqlParser.ParseQueryExpression(tokenizer, statement.GetDialectProcessor());
                    tokenizer.EnsureNextToken(")");
                    return new SqlConditionInSelect(left, query, quantifier.Equals("ALL"), op);
                }
                // The right side is a value expression, not a condition, so "a = b AND c" splits
                // at AND.
                return new SqlCriteria(left, op, ParseExpression(tokenizer, statement));
            }
            if (token.Equals("IS"))
            {
                tokenizer.NextToken();
                bool not = false;
                if (tokenizer.LookaheadToken2().Equals("NOT"))
                {
                    tokenizer.NextToken();
                    not = true;
                }
                // Only NULL may follow IS or IS NOT. "IS TRUE" is rejected.
                if (tokenizer.LookaheadToken2().Kind != TokenKind.Null)
                {
                    throw tokenizer.MalformedSql("Expected NULL after IS" + (not ? " NOT." : "."));
                }
                tokenizer.NextToken();
                // The right side is set to a null value rather than left null, so the criteria is
                // not taken for a bare term.
                return new SqlCriteria(left, not ? ComparisonType.IS_NOT : ComparisonType.IS, new SqlValueExpression(SqlValue.GetNullValueInstance()));
            }
            bool negated = false;
            // The position before any NOT is kept, so an error after NOT can step back to it.
            int start = tokenizer.CurrentPosition();
            if (token.Equals("NOT"))
            {
                tokenizer.NextToken();
                negated = true;
                token = tokenizer.LookaheadToken2();
            }
            if (token.Equals("LIKE"))
            {
                tokenizer.NextToken();
                SqlExpression pattern = ParseExpression(tokenizer, statement);
                SqlExpression escape = null;
                if (tokenizer.LookaheadToken2().Equals("ESCAPE"))
                {
                    tokenizer.NextToken();
                    escape = ParseExpression(tokenizer, statement);
                }
                // NOT LIKE is stored as CUSTOM with the text "NOT LIKE", the form SqlCriteria.Test
                // matches.
                return negated
                    ? new SqlCriteria(left, ComparisonType.CUSTOM, "NOT LIKE", pattern, escape)
                    : new SqlCriteria(left, ComparisonType.LIKE, null, pattern, escape);
            }
            if (token.Equals("IN"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("(");
                // A sub-query inside IN becomes SqlConditionInSelect. Anything else is read as a
                // list of values.
                if (IsQueryStart(tokenizer.LookaheadToken2()))
                {
                    SqlQueryStatement query = SqlParser.ParseQueryExpression(tokenizer, statement.GetDialectProcessor());
                    tokenizer.EnsureNextToken(")");
                    return new SqlConditionInSelect(left, query, false, negated ? ComparisonType.NOT_IN : ComparisonType.IN);
                }
                List<SqlExpression> items = new List<SqlExpression>();
                do
                {
                    items.Add(ParseExpression(tokenizer, statement));
                }
                while (ReservedNames.SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
                return new SqlCriteria(left, negated ? ComparisonType.NOT_IN : ComparisonType.IN, new SqlExpressionList(items.ToArray()));
            }
            if (token.Equals("BETWEEN"))
            {
                tokenizer.NextToken();
                SqlExpression low = ParseExpression(tokenizer, statement);
                // Bounds are value expressions, so this AND belongs to BETWEEN. In "x BETWEEN 1
                // AND 5 AND y = 2", ParseAnd handles the second AND.
                tokenizer.EnsureNextToken("AND");
                SqlExpression high = ParseExpression(tokenizer, statement);
                // The bounds are stored low first, as SqlCriteria.Test reads them.
                return new SqlCriteria(left, ComparisonType.CUSTOM, negated ? "NOT BETWEEN" : "BETWEEN", new SqlExpressionList(new[] { low, high }));
            }
            if (negated)
            {
                // Going back to before NOT makes the error point at NOT.
                tokenizer.Backtrack(start);
                throw tokenizer.MalformedSql("Expected LIKE, IN or BETWEEN after NOT.");
            }
            // With no operator, the value stands alone as a boolean term.
            return new SqlCriteria(left);
        }

        private static ComparisonType ComparisonOf(SqlToken token)
        {
            // Only operator tokens compare. "==" is read as "=" and "!=" as "<>".
            if (token.Kind != TokenKind.Operator)
            {
                return ComparisonType.NONE;
            }
            switch (token.Value)
            {
                case "=":
                case "==": return ComparisonType.EQUAL;
                case ">=": return ComparisonType.BIGGER_EQUAL;
                case ">": return ComparisonType.BIGGER;
                case "<=": return ComparisonType.SMALLER_EQUAL;
                case "<": return ComparisonType.SMALLER;
                case "<>":
                case "!=": return ComparisonType.NOT_EQUAL;
                default: return ComparisonType.NONE;
            }
        }

        internal static bool IsQueryStart(SqlToken token)
        {
            // WITH counts as a query start because it opens a query with common table expressions.
            return token.Equals("SELECT") || token.Equals("WITH");
        }

        private static bool IsQueryAhead(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            SqlToken token;
            do
            {
                tokenizer.NextToken();
                token = tokenizer.LookaheadToken2();
            }
            while (token.Equals("("));
            // The tokenizer goes back in every case, so this lookahead consumes nothing.
            tokenizer.Backtrack(start);
            return IsQueryStart(token);
        }

        /// <summary>
        /// Reads one value expression: terms joined by + - || and * / %.
        /// </summary>
        public static SqlExpression ParseExpression(SqlTokenizer tokenizer, SqlStatement statement)
        {
            // * / % bind tighter than + - || &, and both levels group to the left. "a + b * c" is
            // a + (b * c), and "a - b - c" is (a - b) - c.
            return ContinueArithmetic(ParseTerm(tokenizer, statement), tokenizer, statement);
        }

        private static SqlExpression ContinueArithmetic(SqlExpression left, SqlTokenizer tokenizer, SqlStatement statement)
        {
            // The * / % level runs first, so a left side passed in already parsed still picks up
            // those operators.
            left = ContinueTerm(left, tokenizer, statement);
            while (true)
            {
                SqlToken token = tokenizer.LookaheadToken2();
                SqlOperationType op;
                // & sits at the same level as + and -.
                if (token.Kind == TokenKind.Operator && token.Value == "+") op = SqlOperationType.PLUS;
                else if (token.Kind == TokenKind.Operator && token.Value == "-") op = SqlOperationType.MINUS;
                else if (token.Kind == TokenKind.Operator && token.Value == "||") op = SqlOperationType.CONCAT;
                else if (token.Kind == TokenKind.Operator && token.Value == "&") op = SqlOperationType.BitwiseAND;
                else return left;
                tokenizer.NextToken();
                left = new SqlOperationExpression(op, left, ParseTerm(tokenizer, statement));
            }
        }

        private static SqlExpression ParseTerm(SqlTokenizer tokenizer, SqlStatement statement)
        {
            return ContinueTerm(ParseUnary(tokenizer, statement), tokenizer, statement);
        }

        private static SqlExpression ContinueTerm(SqlExpression left, SqlTokenizer tokenizer, SqlStatement statement)
        {
            while (true)
            {
                SqlToken token = tokenizer.LookaheadToken2();
                SqlOperationType op;
                if (token.Kind == TokenKind.Operator && token.Value == "*") op = SqlOperationType.MULTIPLY;
                else if (token.Kind == TokenKind.Operator && token.Value == "/") op = SqlOperationType.DIVIDE;
                else if (token.Kind == TokenKind.Operator && token.Value == "%") op = SqlOperationType.MODULUS;
                else return left;
                tokenizer.NextToken();
                left = new SqlOperationExpression(op, left, ParseUnary(tokenizer, statement));
            }
        }

        private static SqlExpression ParseUnary(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlToken token = tokenizer.LookaheadToken2();
            if (token.Kind == TokenKind.Operator && (token.Value == "-" || token.Value == "+"))
            {
                tokenizer.NextToken();
                SqlToken next = tokenizer.LookaheadToken2();
                // The sign folds into the number only when no space lies between them. "-5"
                // becomes the number "-5", "- 5" becomes NEGATE(5), and "+5" becomes "5".
                if (next.Kind == TokenKind.Number && next.Position == token.EndPosition)
                {
                    tokenizer.NextToken();
                    return new SqlValueExpression(SqlValueType.NUMBER, token.Value == "-" ? "-" + next.Value : next.Value);
                }
                // Recursion lets signs stack, so "- -x" is NEGATE(NEGATE(x)).
                SqlExpression operand = ParseUnary(tokenizer, statement);
                if (token.Value == "+")
                {
                    return operand;
                }
                SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
                args.Add(operand);
                return new SqlFormulaColumn("NEGATE", args);
            }
            return ParsePrimary(tokenizer, statement);
        }

        /// <summary>
        /// The count after TOP: a number, a parameter or a parenthesised expression, so that
        /// "TOP 5 *" is not read as a product.
        /// </summary>
        internal static SqlExpression ParseTopCount(SqlTokenizer tokenizer, SqlStatement statement)
        {
            return ParsePrimary(tokenizer, statement);
        }

        private static SqlExpression ParsePrimary(SqlTokenizer tokenizer, SqlStatement statement)
        {
            // The dialect gets the first chance at every primary term.
            SqlExpression custom = statement.GetDialectProcessor().ReadTerm(tokenizer);
            if (custom != null)
            {
                return custom;
            }
            SqlToken token = tokenizer.LookaheadToken2();
            if (token.IsEmpty())
            {
                throw tokenizer.MalformedSql("Expected a value but the statement ended.");
            }
            switch (token.Kind)
            {
                case TokenKind.Number:
                    tokenizer.NextToken();
                    return new SqlValueExpression(SqlValueType.NUMBER, token.Value);
                case TokenKind.Str:
                    tokenizer.NextToken();
                    return new SqlValueExpression(SqlValueType.STRING, token.Value);
                case TokenKind.Null:
                    tokenizer.NextToken();
                    return new SqlValueExpression(SqlValue.GetNullValueInstance());
                case TokenKind.Bool:
                    tokenizer.NextToken();
                    return new SqlValueExpression(SqlValueType.BOOLEAN, token.Value.ToUpperInvariant() == "TRUE");
                case TokenKind.Parameter:
                    tokenizer.NextToken();
                    // Names starting with "@@" are kept as literal text. Only single-@ names are
                    // registered with the tokenizer as parameters.
                    if (token.Value.StartsWith("@@", StringComparison.Ordinal))
                    {
                        // A server variable (@@IDENTITY, @@session.x): written back as is, never bound.
                        return new SqlLiteralExpression(token.Value);
                    }
                    SqlValueExpression parameter = new SqlValueExpression(token.Value);
                    tokenizer.AddParameter(parameter);
                    return parameter;
                case TokenKind.Open:
                    tokenizer.NextToken();
                    if (IsQueryStart(tokenizer.LookaheadToken2()))
                    {
                        SqlQueryStatement query = SqlParser.ParseQueryExpression(tokenizer, statement.GetDialectProcessor());
                        tokenizer.EnsureNextToken(")");
                        return new SqlSubQueryExpression(query);
                    }
                    SqlExpression inner = ParseExpression(tokenizer, statement);
                    // A comma turns the parentheses into a list, as used for row values.
                    if (tokenizer.LookaheadToken2().Equals(","))
                    {
                        List<SqlExpression> items = new List<SqlExpression> { inner };
                        while (ReservedNames.SkipComma(tokenizer))
                        {
                            items.Add(ParseExpression(tokenizer, statement));
                        }
                        inner = new SqlExpressionList(items.ToArray());
                    }
                    tokenizer.EnsureNextToken(")");
                    return inner;
                case TokenKind.Operator:
                    if (token.Value == "*")
                    {
                        tokenizer.NextToken();
                        return new SqlWildcardColumn();
                    }
                    if (token.Value == "{")
                    {
                        return ParseFunctionEscape(tokenizer, statement);
                    }
                    break;
                case TokenKind.Keyword:
                    if (token.Equals("CASE"))
                    {
                        return ParseCase(tokenizer, statement);
                    }
                    // These keywords name functions only when "(" follows, so LEFT(x, 3) is a call
                    // while LEFT JOIN is not.
                    if (KEYWORD_FUNCTIONS.Contains(token.Value) && IsFollowedByOpen(tokenizer))
                    {
                        return ParseNamed(tokenizer, statement);
                    }
                    if (!IsFollowedByOpen(tokenizer) && (!GRAMMAR_KEYWORDS.Contains(token.Value) || IsFollowedByComparison(tokenizer)))
                    {
                        // A keyword that no expression begins or joins with names a column here
                        // (Values, Order, View...); so does any keyword a comparison follows
                        // (WHERE Group = 1), as no clause or expression goes on that way.
                        return ParseNamed(tokenizer, statement);
                    }
                    break;
                case TokenKind.Identifier:
                    return ParseNamed(tokenizer, statement);
            }
            throw tokenizer.MalformedSql("Expected a value but found '" + token + "'.");
        }

        /// <summary>
        /// The ODBC escape {fn NAME(args)}: the function call it holds.
        /// </summary>
        private static SqlExpression ParseFunctionEscape(SqlTokenizer tokenizer, SqlStatement statement)
        {
            tokenizer.EnsureNextToken("{");
            tokenizer.EnsureNextToken("fn");
            SqlToken name = tokenizer.LookaheadToken2();
            if ((name.Kind != TokenKind.Identifier && name.Kind != TokenKind.Keyword) || !IsFollowedByOpen(tokenizer))
            {
                throw tokenizer.MalformedSql("Expected a function call after {fn.");
            }
            SqlExpression function = ParseNamed(tokenizer, statement);
            // The escape must close with "}" right after the call.
            tokenizer.EnsureNextToken("}");
            return function;
        }

        /// <summary>
        /// CASE [operand] WHEN x THEN y ... [ELSE z] END.
        /// </summary>
        private static SqlExpression ParseCase(SqlTokenizer tokenizer, SqlStatement statement)
        {
            tokenizer.EnsureNextToken("CASE");
            // Without an operand each WHEN holds a condition. With an operand, each WHEN holds a
            // value compared to it. At least one WHEN is required.
            SqlExpression operand = tokenizer.LookaheadToken2().Equals("WHEN") ? null : ParseExpression(tokenizer, statement);
            SqlCollection<SqlExpression> whens = new SqlCollection<SqlExpression>();
            SqlCollection<SqlExpression> thens = new SqlCollection<SqlExpression>();
            do
            {
                tokenizer.EnsureNextToken("WHEN");
                whens.Add(operand == null ? ParseCondition(tokenizer, statement) : ParseExpression(tokenizer, statement));
                tokenizer.EnsureNextToken("THEN");
                thens.Add(ParseExpression(tokenizer, statement));
            }
            while (tokenizer.LookaheadToken2().Equals("WHEN"));
            SqlExpression elseExpr = null;
            if (tokenizer.LookaheadToken2().Equals("ELSE"))
            {
                tokenizer.NextToken();
                elseExpr = ParseExpression(tokenizer, statement);
            }
            tokenizer.EnsureNextToken("END");
            return new SqlCaseExpression(operand, whens, thens, elseExpr);
        }

        private static bool IsFollowedByOpen(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            tokenizer.NextToken();
            bool open = tokenizer.LookaheadToken2().Equals("(");
            // Both lookahead helpers restore the position, so they consume nothing.
            tokenizer.Backtrack(start);
            return open;
        }

        private static bool IsFollowedByComparison(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            tokenizer.NextToken();
            bool comparison = ComparisonOf(tokenizer.LookaheadToken2()) != ComparisonType.NONE;
            tokenizer.Backtrack(start);
            return comparison;
        }

        /// <summary>
        /// A name: a function call name(args) [OVER (...)], table.* or a (qualified) column.
        /// </summary>
        private static SqlExpression ParseNamed(SqlTokenizer tokenizer, SqlStatement statement)
        {
            Dialect dialect = statement.GetDialectProcessor();
            List<SqlToken> parts = new List<SqlToken> { tokenizer.NextToken() };
            while (tokenizer.LookaheadToken2().Kind == TokenKind.Dot)
            {
                tokenizer.NextToken();
                SqlToken next = tokenizer.LookaheadToken2();
                if (next.Kind == TokenKind.Operator && next.Value == "*")
                {
                    tokenizer.NextToken();
                    // All parts read so far name the table, so "s.t.*" gives the wildcard of table
                    // t in schema s.
                    return new SqlWildcardColumn(TableOf(parts, parts.Count, dialect));
                }
                parts.Add(tokenizer.NextIdentifier());
            }
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                // A one-part function name keeps its token text as written. Dotted names go
                // through ParseIdentifierName and are joined again with ".".
                string name = parts[parts.Count - 1].Value;
                if (parts.Count > 1)
                {
                    List<string> names = parts.ConvertAll(p => dialect.ParseIdentifierName(p));
                    name = string.Join(".", names.ToArray());
                }
                return ParseFunction(name, tokenizer, statement);
            }
            // The last part is the column, and up to three parts before it give table, schema and
            // catalog. In "c.s.t.col" the catalog is c. Any parts before those three are not used.
            SqlTable table = parts.Count > 1 ? TableOf(parts, parts.Count - 1, dialect) : null;
            return new SqlGeneralColumn(table, dialect.ParseIdentifierName(parts[parts.Count - 1]));
        }

        private static SqlTable TableOf(List<SqlToken> parts, int count, Dialect dialect)
        {
            string name = dialect.ParseIdentifierName(parts[count - 1]);
            string schema = count > 1 ? dialect.ParseIdentifierName(parts[count - 2]) : null;
            string catalog = count > 2 ? dialect.ParseIdentifierName(parts[count - 3]) : null;
            return new SqlTable(catalog, schema, name);
        }

        private static SqlExpression ParseFunction(string name, SqlTokenizer tokenizer, SqlStatement statement)
        {
            tokenizer.EnsureNextToken("(");
            SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
            bool distinct = false;
            // Only CAST has its name upper-cased. Its type is stored as a literal second argument
            // built from at most two factors, as in DECIMAL(10, 2).
            if (string.Equals(name, "CAST", StringComparison.OrdinalIgnoreCase))
            {
                args.Add(ParseExpression(tokenizer, statement));
                tokenizer.EnsureNextToken("AS");
                DataTypeDefinition type = DialectUtilities.ParseDataType(tokenizer, null);
                args.Add(new SqlLiteralExpression(DialectUtilities.AppendDataType(type.GetDataType(), type.GetFactors().Length > 0 ? type.GetFactors()[0] : null, type.GetFactors().Length > 1 ? type.GetFactors()[1] : null)));
                tokenizer.EnsureNextToken(")");
                return new SqlFormulaColumn(name.ToUpperInvariant(), args);
            }
            // An empty argument list such as NOW() is allowed.
            if (!tokenizer.LookaheadToken2().Equals(")"))
            {
                // DISTINCT is read only as the first thing inside the parentheses, as in
                // COUNT(DISTINCT x).
                if (tokenizer.LookaheadToken2().Equals("DISTINCT"))
                {
                    tokenizer.NextToken();
                    distinct = true;
                }
                do
                {
                    args.Add(ParseExpression(tokenizer, statement));
                }
                while (ReservedNames.SkipComma(tokenizer));
            }
            tokenizer.EnsureNextToken(")");
            SqlOverClause over = null;
            if (tokenizer.LookaheadToken2().Equals("OVER"))
            {
                tokenizer.NextToken();
                over = ParseOver(tokenizer, statement);
            }
            SqlFormulaColumn formula = new SqlFormulaColumn(name, null, args, false, over);
            formula.SetDistinct(distinct);
            return formula;
        }

        private static SqlOverClause ParseOver(SqlTokenizer tokenizer, SqlStatement statement)
        {
            tokenizer.EnsureNextToken("(");
            SqlCollection<SqlExpression> partition = new SqlCollection<SqlExpression>();
            SqlCollection<SqlOrderSpec> order = new SqlCollection<SqlOrderSpec>();
            // PARTITION BY and ORDER BY are both optional and must come in that order. Anything
            // else before ")" is rejected.
            if (tokenizer.LookaheadToken2().Equals("PARTITION"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("BY");
                do
                {
                    partition.Add(ParseExpression(tokenizer, statement));
                }
                while (ReservedNames.SkipComma(tokenizer));
            }
            if (tokenizer.LookaheadToken2().Equals("ORDER"))
            {
                order = ReservedNames.ParseOrderByList(tokenizer, statement);
            }
            tokenizer.EnsureNextToken(")");
            return new SqlOverClause(partition, order, null);
        }
    }
}
