namespace EvdeFen.Sql
{
    /// <summary>
    /// Reads FROM items: named tables, nested queries, nested joins in parentheses and
    /// table-valued functions, each with an alias, and the joins between them.
    /// </summary>
    public static class SqlTableExpressionParser
    {
        /// <summary>
        /// One FROM item with the joins that follow it.
        /// </summary>
        public static SqlTable Parse(SqlTokenizer tokenizer, Dialect dialect)
        {
            // Nested expressions are parsed against a new select statement of the given dialect,
            // since no enclosing statement is passed in.
            return ParseJoined(tokenizer, new SqlSelectStatement(dialect));
        }

        /// <summary>
        /// item [join item ON ...]... [, item ...]; a comma join continues the chain as a COMMA
        /// join, so the list holds the first item.
        /// </summary>
        public static SqlCollection<SqlTable> ParseFromList(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
            SqlTable first = ParseJoined(tokenizer, statement);
            tables.Add(first);
            while (ReservedNames.SkipComma(tokenizer))
            {
                SqlTable next = ParseJoined(tokenizer, statement);
                // Each comma item is attached to the end of the whole chain, after any joins read
                // so far. So "a JOIN b ON x, c" becomes a -> b -> c, and the last link is a COMMA
                // join.
                Last(first).SetJoin(new SqlJoin(JoinType.COMMA, next, null));
            }
            return tables;
        }

        private static SqlTable Last(SqlTable table)
        {
            // Follows join links to the table that no join leaves from; a lone table is its own
            // last.
            while (table.GetJoin() != null)
            {
                table = table.GetJoin().GetTable();
            }
            return table;
        }

        private static SqlTable ParseJoined(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlTable first = ParseItem(tokenizer, statement);
            while (true)
            {
                // Tokens are only peeked until a join keyword matches. When no join follows, the
                // first non-join token is left unread for the caller.
                int start = tokenizer.CurrentPosition();
                bool outer = false;
                JoinType type;
                SqlToken token = tokenizer.LookaheadToken2();
                bool natural = false;
                // After NATURAL, a token that starts no join raises an error rather than ending
                // the chain.
                if (token.Equals("NATURAL"))
                {
                    tokenizer.NextToken();
                    natural = true;
                    token = tokenizer.LookaheadToken2();
                }
                // A bare JOIN is left unread here; EnsureNextToken below reads it for every join
                // type.
                if (token.Equals("JOIN"))
                {
                    type = natural ? JoinType.NATURAL : JoinType.INNER;
                }
                else if (token.Equals("INNER"))
                {
                    tokenizer.NextToken();
                    type = natural ? JoinType.NATURAL : JoinType.INNER;
                }
                else if (token.Equals("LEFT") || token.Equals("RIGHT") || token.Equals("FULL"))
                {
                    tokenizer.NextToken();
                    type = token.Equals("LEFT") ? JoinType.LEFT : token.Equals("RIGHT") ? JoinType.RIGHT : JoinType.FULL;
                    // OUTER is optional and only kept as a flag; the join type stays LEFT, RIGHT
                    // or FULL.
                    if (tokenizer.LookaheadToken2().Equals("OUTER"))
                    {
                        tokenizer.NextToken();
                        outer = true;
                    }
                }
                else if ((token.Equals("CROSS") || token.Equals("OUTER")) && IsApply(tokenizer))
                {
                    tokenizer.NextToken();
                    tokenizer.EnsureNextToken("APPLY");
                    SqlCrossApply apply = ParseApply(tokenizer, statement, token.Equals("OUTER"));
                    // An APPLY attaches to the last table of the join chain. Further APPLYs on
                    // that table go at the end of its apply chain, so they keep text order.
                    SqlCrossApply previous = Last(first).GetCrossApply();
                    if (previous == null)
                    {
                        Last(first).SetCrossApply(apply);
                    }
                    else
                    {
                        while (previous.GetCrossApply() != null)
                        {
                            previous = previous.GetCrossApply();
                        }
                        previous.SetCrossApply(apply);
                    }
                    // APPLY has no JOIN keyword and no ON, so the loop restarts here.
                    continue;
                }
                else if (token.Equals("CROSS"))
                {
                    tokenizer.NextToken();
                    type = JoinType.CROSS;
                }
                else
                {
                    if (natural)
                    {
                        throw tokenizer.MalformedSql("Expected JOIN after NATURAL.");
                    }
                    tokenizer.Backtrack(start);
                    return first;
                }
                tokenizer.EnsureNextToken("JOIN");
                SqlTable joined = ParseItem(tokenizer, statement);
                SqlConditionNode condition = null;
                // Only CROSS and NATURAL joins may omit ON; their condition then stays null.
                if (tokenizer.LookaheadToken2().Equals("ON"))
                {
                    tokenizer.NextToken();
                    condition = SqlExpressionParser.ParseCondition(tokenizer, statement);
                }
                else if (type != JoinType.CROSS && type != JoinType.NATURAL)
                {
                    throw tokenizer.MalformedSql("Expected ON after the joined table.");
                }
                // Joins are chained, not nested. "a JOIN b ON x JOIN c ON y" gives a -> b -> c,
                // and each link carries its own condition.
                Last(first).SetJoin(new SqlJoin(type, joined, condition, false, outer));
            }
        }

        private static bool IsApply(SqlTokenizer tokenizer)
        {
            // Peeks two tokens ahead and then restores the position, so the tokenizer is left
            // where it was.
            int start = tokenizer.CurrentPosition();
            tokenizer.NextToken();
            bool apply = tokenizer.LookaheadToken2().Equals("APPLY");
            tokenizer.Backtrack(start);
            return apply;
        }

        /// <summary>
        /// function(args) [[AS] alias] [WITH (column definitions)] after CROSS/OUTER APPLY.
        /// </summary>
        private static SqlCrossApply ParseApply(SqlTokenizer tokenizer, SqlStatement statement, bool isOuter)
        {
            SqlExpression function = SqlExpressionParser.ParseExpression(tokenizer, statement);
            // Any other expression, such as a column or a literal, is rejected; only a formula
            // column can be cast to a function below.
            if (!(function is SqlFormulaColumn))
            {
                throw tokenizer.MalformedSql("Expected a table-valued function after APPLY.");
            }
            string alias = ReservedNames.ParseAlias(tokenizer, statement.GetDialectProcessor());
            SqlCollection<SqlColumnDefinition> definitions = new SqlCollection<SqlColumnDefinition>();
            if (tokenizer.LookaheadToken2().Equals("WITH"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("(");
                // A WITH clause needs at least one column definition; without WITH the list stays
                // empty.
                do
                {
                    definitions.Add(statement.GetDialectProcessor().ParseColumnDefinition(tokenizer));
                }
                while (ReservedNames.SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
            }
            SqlCrossApply apply = new SqlCrossApply((SqlFormulaColumn)function, alias, definitions, (SqlTable)null);
            apply.SetOuter(isOuter);
            return apply;
        }

        private static SqlTable ParseItem(SqlTokenizer tokenizer, SqlStatement statement)
        {
            Dialect dialect = statement.GetDialectProcessor();
            SqlToken token = tokenizer.LookaheadToken2();
            if (token.IsEmpty())
            {
                throw tokenizer.MalformedSql("Expected table name but statement ended prematurely.");
            }
            if (token.Equals("("))
            {
                tokenizer.NextToken();
                // After "(", a query start or another "(" may mean a sub-query such as "((SELECT
                // ...))". Anything else is read as a nested join like "(a JOIN b)".
                if (SqlExpressionParser.IsQueryStart(tokenizer.LookaheadToken2()) || tokenizer.LookaheadToken2().Equals("("))
                {
                    int start = tokenizer.CurrentPosition();
                    if (IsQueryAhead(tokenizer))
                    {
                        SqlQueryStatement query = SqlParser.ParseQueryExpression(tokenizer, dialect);
                        tokenizer.EnsureNextToken(")");
                        string alias = ReservedNames.ParseAlias(tokenizer, dialect);
                        return new SqlTable(query, alias, alias);
                    }
                    tokenizer.Backtrack(start);
                }
                // A parenthesised join is parsed recursively. It is kept as the nested table of an
                // item that carries only the alias.
                SqlTable nested = ParseJoined(tokenizer, statement);
                tokenizer.EnsureNextToken(")");
                string nestedAlias = ReservedNames.ParseAlias(tokenizer, dialect);
                return new SqlTable(null, null, null, nestedAlias, null, nested, null, null, null, null);
            }
            SqlTable name = ReservedNames.ParseObjectName(tokenizer, dialect);
            // A name followed by "(" is a table-valued function, and "f()" gives an empty argument
            // list.
            if (tokenizer.LookaheadToken2().Equals("("))
            {
                SqlCollection<SqlExpression> args = new SqlCollection<SqlExpression>();
                tokenizer.NextToken();
                if (!tokenizer.LookaheadToken2().Equals(")"))
                {
                    do
                    {
                        args.Add(SqlExpressionParser.ParseExpression(tokenizer, statement));
                    }
                    while (ReservedNames.SkipComma(tokenizer));
                }
                tokenizer.EnsureNextToken(")");
                SqlFormulaColumn function = new SqlFormulaColumn(name.GetName(), args);
                string functionAlias = ReservedNames.ParseAlias(tokenizer, dialect);
                return new SqlTable(name.GetCatalog(), name.GetSchema(), name.GetName(), functionAlias, null, null, null, function, null, null);
            }
            string tableAlias = ReservedNames.ParseAlias(tokenizer, dialect);
            return new SqlTable(name.GetCatalog(), name.GetSchema(), name.GetName(), tableAlias);
        }

        private static bool IsQueryAhead(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            // Skips any run of "(" so that "(((SELECT" counts as a query, then restores the
            // position.
            while (tokenizer.LookaheadToken2().Equals("("))
            {
                tokenizer.NextToken();
            }
            bool query = SqlExpressionParser.IsQueryStart(tokenizer.LookaheadToken2());
            tokenizer.Backtrack(start);
            return query;
        }
    }
}
