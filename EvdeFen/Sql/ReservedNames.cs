using System;
using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The clause readers the statements share: names, WHERE, ORDER BY, LIMIT/OFFSET, the
    /// SELECT body, INSERT/UPSERT bodies, constraints and WITH option lists.
    /// </summary>
    public static class ReservedNames
    {
        /// <summary>
        /// Consumes the next token only when it is a comma. The list loops run do-while, so every
        /// list has at least one item, and a trailing comma makes the next item's parse fail.
        /// </summary>
        public static bool SkipComma(SqlTokenizer tokenizer)
        {
            if (tokenizer.LookaheadToken2().Equals(","))
            {
                tokenizer.NextToken();
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the word is a keyword of the grammar and so cannot stand as a bare alias.
        /// </summary>
        public static bool IsReserved(string word)
        {
            // Tokenizes the word on its own, and only the first token counts. A null word is read
            // as empty. Null and boolean literal tokens count as reserved, like keywords.
            SqlToken token = new SqlTokenizer(word ?? "").LookaheadToken2();
            return token.Kind == TokenKind.Keyword || token.Kind == TokenKind.Null || token.Kind == TokenKind.Bool;
        }

        /// <summary>
        /// Same as IsReserved (the name DevOpsConnector calls it by).
        /// </summary>
        public static bool F(string word)
        {
            return IsReserved(word);
        }

        /// <summary>
        /// Same as ParseTable with the default dialect (the name DevOpsConnector calls it by).
        /// </summary>
        public static SqlTable S(SqlTokenizer tokenizer)
        {
            return ParseTable(tokenizer, null);
        }

        /// <summary>
        /// [catalog.][schema.]name, no alias.
        /// </summary>
        public static SqlTable ParseObjectName(SqlTokenizer tokenizer, Dialect dialect)
        {
            // A null dialect means Dialect.Default.
            dialect = dialect ?? Dialect.Default;
            List<string> parts = new List<string>();
            parts.Add(dialect.ParseIdentifierName(tokenizer.NextIdentifier()));
            while (tokenizer.LookaheadToken2().Kind == TokenKind.Dot)
            {
                tokenizer.NextToken();
                // Two dots in a row leave that part null. For example, "cat..tbl" gives catalog
                // "cat", schema null and name "tbl".
                if (tokenizer.LookaheadToken2().Kind == TokenKind.Dot)
                {
                    parts.Add(null);
                    continue;
                }
                parts.Add(dialect.ParseIdentifierName(tokenizer.NextIdentifier()));
            }
            // The check runs after every part has been read.
            if (parts.Count > 3)
            {
                throw tokenizer.MalformedSql("A name has at most three parts.");
            }
            // Parts are aligned from the right: "a.b" gives schema "a" and name "b", and "a.b.c"
            // adds catalog "a".
            string name = parts[parts.Count - 1];
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
            string catalog = parts.Count > 2 ? parts[parts.Count - 3] : null;
            return new SqlTable(catalog, schema, name);
        }

        public static SqlTable ParseTableName(SqlTokenizer tokenizer, Dialect dialect)
        {
            // At end of input this returns a table with an empty name, where ParseTable throws.
            if (tokenizer.EOF())
            {
                return new SqlTable("");
            }
            return ParseObjectName(tokenizer, dialect);
        }

        /// <summary>
        /// A table name with an optional [AS] alias.
        /// </summary>
        public static SqlTable ParseTable(SqlTokenizer tokenizer, Dialect dialect)
        {
            if (tokenizer.EOF())
            {
                throw tokenizer.MalformedSql("Expected table name but statement ended prematurely.");
            }
            SqlTable name = ParseObjectName(tokenizer, dialect);
            string alias = ParseAlias(tokenizer, dialect);
            return alias == null ? name : new SqlTable(name.GetCatalog(), name.GetSchema(), name.GetName(), alias);
        }

        /// <summary>
        /// [AS] alias, or null when none follows.
        /// </summary>
        public static string ParseAlias(SqlTokenizer tokenizer, Dialect dialect)
        {
            dialect = dialect ?? Dialect.Default;
            SqlToken token = tokenizer.LookaheadToken2();
            // After AS, a string literal is taken as the alias; otherwise an identifier is
            // required.
            if (token.Equals("AS"))
            {
                tokenizer.NextToken();
                SqlToken alias = tokenizer.LookaheadToken2();
                if (alias.Kind == TokenKind.Str)
                {
                    return tokenizer.NextToken().Value;
                }
                return dialect.ParseIdentifierName(tokenizer.NextIdentifier());
            }
            // Without AS, only a non-empty identifier or a string literal is an alias. Keywords
            // are a different token kind, so in "t WHERE ..." the WHERE is left unread.
            if (token.Kind == TokenKind.Identifier && !token.IsEmpty())
            {
                return dialect.ParseIdentifierName(tokenizer.NextToken());
            }
            if (token.Kind == TokenKind.Str)
            {
                return tokenizer.NextToken().Value;
            }
            return null;
        }

        public static SqlGeneralColumn ParseColumnName(SqlTokenizer tokenizer, Dialect dialect)
        {
            SqlTable qualified = ParseObjectName(tokenizer, dialect);
            // The name's qualifiers become the column's table, shifted one place. "s.t.c" gives
            // table "t" in schema "s", "t.c" gives table "t", and a bare "c" has no table.
            SqlTable table = qualified.GetSchema() == null ? null : new SqlTable((string)null, qualified.GetCatalog(), qualified.GetSchema());
            return new SqlGeneralColumn(table, qualified.GetName());
        }

        public static SqlConditionNode ParseWhere(SqlTokenizer tokenizer, SqlStatement statement)
        {
            // Returns null with nothing consumed when no WHERE follows.
            if (!tokenizer.LookaheadToken2().Equals("WHERE"))
            {
                return null;
            }
            tokenizer.NextToken();
            return SqlExpressionParser.ParseCondition(tokenizer, statement);
        }

        public static void ParseOrderBy(SqlQueryStatement statement, SqlTokenizer tokenizer)
        {
            if (tokenizer.LookaheadToken2().Equals("ORDER"))
            {
                statement.SetOrderBy(ParseOrderByList(tokenizer, statement));
            }
        }

        /// <summary>
        /// ORDER BY expr [ASC | DESC] [NULLS FIRST | LAST], ...
        /// </summary>
        public static SqlCollection<SqlOrderSpec> ParseOrderByList(SqlTokenizer tokenizer, SqlStatement statement)
        {
            tokenizer.EnsureNextToken("ORDER");
            tokenizer.EnsureNextToken("BY");
            SqlCollection<SqlOrderSpec> specs = new SqlCollection<SqlOrderSpec>();
            do
            {
                SqlExpression expr = SqlExpressionParser.ParseExpression(tokenizer, statement);
                // Ascending unless DESC is written. hasNulls records whether NULLS was written at
                // all, so its absence stays distinct from NULLS LAST.
                SortOrder order = SortOrder.Asc;
                if (tokenizer.LookaheadToken2().Equals("ASC"))
                {
                    tokenizer.NextToken();
                }
                else if (tokenizer.LookaheadToken2().Equals("DESC"))
                {
                    tokenizer.NextToken();
                    order = SortOrder.Desc;
                }
                bool hasNulls = false;
                bool nullsFirst = false;
                if (tokenizer.LookaheadToken2().Equals("NULLS"))
                {
                    tokenizer.NextToken();
                    hasNulls = true;
                    SqlToken where = tokenizer.NextToken();
                    if (where.Equals("FIRST"))
                    {
                        nullsFirst = true;
                    }
                    else if (!where.Equals("LAST"))
                    {
                        // Backtracks so the error points at the unexpected token.
                        tokenizer.Backtrack(where.Position);
                        throw tokenizer.MalformedSql("Expected FIRST or LAST after NULLS.");
                    }
                }
                specs.Add(new SqlOrderSpec(expr, order, hasNulls, nullsFirst));
            }
            while (SkipComma(tokenizer));
            return specs;
        }

        /// <summary>
        /// LIMIT n [OFFSET m] | LIMIT m, n | OFFSET m [ROWS] [FETCH {FIRST | NEXT} n {ROW | ROWS} ONLY].
        /// </summary>
        public static void ParseLimitOffset(SqlQueryStatement statement, SqlTokenizer tokenizer)
        {
            if (tokenizer.LookaheadToken2().Equals("LIMIT"))
            {
                tokenizer.NextToken();
                SqlExpression first = SqlExpressionParser.ParseExpression(tokenizer, statement);
                // In the "LIMIT m, n" form the first number is the offset: "LIMIT 10, 20" skips 10
                // and takes 20. The method returns at once, so no OFFSET or FETCH is read after
                // that form.
                if (SkipComma(tokenizer))
                {
                    statement.SetOffsetExpr(first);
                    statement.SetLimitExpr(SqlExpressionParser.ParseExpression(tokenizer, statement));
                    return;
                }
                statement.SetLimitExpr(first);
            }
            if (tokenizer.LookaheadToken2().Equals("OFFSET"))
            {
                tokenizer.NextToken();
                statement.SetOffsetExpr(SqlExpressionParser.ParseExpression(tokenizer, statement));
                SqlToken rows = tokenizer.LookaheadToken2();
                // ROW or ROWS is optional after OFFSET but required after FETCH.
                if (rows.Equals("ROWS") || rows.Equals("ROW"))
                {
                    tokenizer.NextToken();
                }
            }
            if (tokenizer.LookaheadToken2().Equals("FETCH"))
            {
                tokenizer.NextToken();
                SqlToken which = tokenizer.NextToken();
                if (!which.Equals("FIRST") && !which.Equals("NEXT"))
                {
                    tokenizer.Backtrack(which.Position);
                    throw tokenizer.MalformedSql("Expected FIRST or NEXT after FETCH.");
                }
                // Overwrites any limit already set by LIMIT or TOP.
                statement.SetLimitExpr(SqlExpressionParser.ParseExpression(tokenizer, statement));
                SqlToken rows = tokenizer.NextToken();
                if (!rows.Equals("ROWS") && !rows.Equals("ROW"))
                {
                    tokenizer.Backtrack(rows.Position);
                    throw tokenizer.MalformedSql("Expected ROWS.");
                }
                tokenizer.EnsureNextToken("ONLY");
            }
        }

        /// <summary>
        /// SELECT [DISTINCT | ALL] [TOP n] columns [FROM ...] [WHERE ...] [GROUP BY [EACH] ...]
        /// [HAVING ...] [ORDER BY ...] [LIMIT/OFFSET].
        /// </summary>
        public static void ParseSelectBody(SqlSelectStatement select, SqlTokenizer tokenizer)
        {
            // ORDER BY and LIMIT/OFFSET are read after the core. ParseSelectCore alone leaves them
            // to its caller.
            ParseSelectCore(select, tokenizer);
            ParseOrderBy(select, tokenizer);
            ParseLimitOffset(select, tokenizer);
        }

        internal static void ParseSelectCore(SqlSelectStatement select, SqlTokenizer tokenizer)
        {
            tokenizer.EnsureNextToken("SELECT");
            bool distinct = false;
            bool top = false;
            bool each = false;
            if (tokenizer.LookaheadToken2().Equals("DISTINCT"))
            {
                tokenizer.NextToken();
                distinct = true;
            }
            else if (tokenizer.LookaheadToken2().Equals("ALL"))
            {
                tokenizer.NextToken();
            }
            // The dialect option is read after DISTINCT/ALL and before TOP, so a dialect option
            // must come in that position.
            select.SetOption(select.GetDialectProcessor().ReadOption(tokenizer));
            if (tokenizer.LookaheadToken2().Equals("TOP"))
            {
                tokenizer.NextToken();
                top = true;
                // TOP sets the same limit that LIMIT and FETCH set. In ParseSelectBody a later
                // LIMIT wins, so "SELECT TOP 5 ... LIMIT 10" ends with a limit of 10.
                select.SetLimitExpr(SqlExpressionParser.ParseTopCount(tokenizer, select));
            }
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            do
            {
                columns.Add(ParseSelectColumn(tokenizer, select));
            }
            while (SkipComma(tokenizer));
            select.SetColumns(columns);
            if (tokenizer.LookaheadToken2().Equals("FROM"))
            {
                tokenizer.NextToken();
                select.SetTables(SqlTableExpressionParser.ParseFromList(tokenizer, select));
            }
            select.SetCriteria(ParseWhere(tokenizer, select));
            if (tokenizer.LookaheadToken2().Equals("GROUP"))
            {
                tokenizer.NextToken();
                tokenizer.EnsureNextToken("BY");
                if (tokenizer.LookaheadToken2().Equals("EACH"))
                {
                    tokenizer.NextToken();
                    each = true;
                }
                SqlCollection<SqlExpression> groupBy = new SqlCollection<SqlExpression>();
                do
                {
                    groupBy.Add(SqlExpressionParser.ParseExpression(tokenizer, select));
                }
                while (SkipComma(tokenizer));
                select.SetGroupByClause(groupBy);
            }
            if (tokenizer.LookaheadToken2().Equals("HAVING"))
            {
                tokenizer.NextToken();
                select.SetHavingClause(SqlExpressionParser.ParseCondition(tokenizer, select));
            }
            select.SetParsedParts(distinct, top, each);
        }

        private static SqlColumn ParseSelectColumn(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlExpression expr = SqlExpressionParser.ParseExpression(tokenizer, statement);
            string alias = ParseAlias(tokenizer, statement.GetDialectProcessor());
            return ToColumn(expr, alias, tokenizer);
        }

        /// <summary>
        /// The select-list item for an expression: columns keep their class, constants,
        /// operations and sub-queries get their column wrapper.
        /// </summary>
        public static SqlColumn ToColumn(SqlExpression expr, string alias, SqlTokenizer tokenizer)
        {
            // A column expression is reused and renamed in place. Without an alias it keeps
            // whatever alias it already had.
            SqlColumn column = expr as SqlColumn;
            if (column != null)
            {
                if (alias != null)
                {
                    column.SetAlias(alias);
                }
                return column;
            }
            if (expr is SqlValueExpression || expr is SqlLiteralExpression)
            {
                return new SqlConstantColumn(alias, expr);
            }
            if (expr is SqlOperationExpression)
            {
                return new SqlOperationColumn((SqlOperationExpression)expr, alias);
            }
            if (expr is SqlSubQueryExpression)
            {
                return new SqlSubQueryColumn((SqlSubQueryExpression)expr, alias);
            }
            // Any other expression kind is rejected here.
            throw tokenizer.MalformedSql("This expression cannot stand in the select list.");
        }

        /// <summary>
        /// verb [INTO] table [(columns)] {VALUES (...)[, (...)] | query}.
        /// </summary>
        public static void ParseXsert(SqlXsertStatement statement, SqlTokenizer tokenizer)
        {
            Dialect dialect = statement.GetDialectProcessor();
            // The verb is consumed without checking which verb it is.
            tokenizer.NextToken();
            if (tokenizer.LookaheadToken2().Equals("INTO"))
            {
                tokenizer.NextToken();
            }
            statement.SetTable(ParseObjectName(tokenizer, dialect));
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            // A "(" can open either a column list or a parenthesized query, so IsQueryInParens
            // peeks past it before the list is read.
            if (tokenizer.LookaheadToken2().Equals("(") && !IsQueryInParens(tokenizer))
            {
                tokenizer.NextToken();
                do
                {
                    columns.Add(ParseColumnName(tokenizer, dialect));
                }
                while (SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
            }
            statement.SetColumns(columns);
            if (tokenizer.LookaheadToken2().Equals("VALUES"))
            {
                tokenizer.NextToken();
                SqlCollection<SqlExpression[]> rows = new SqlCollection<SqlExpression[]>();
                do
                {
                    tokenizer.EnsureNextToken("(");
                    List<SqlExpression> row = new List<SqlExpression>();
                    do
                    {
                        row.Add(SqlExpressionParser.ParseExpression(tokenizer, statement));
                    }
                    while (SkipComma(tokenizer));
                    tokenizer.EnsureNextToken(")");
                    // The count is checked only when a column list was given. For example, "(a, b)
                    // VALUES (1)" fails with "holds 1 values for 2 columns". Without a list, rows
                    // may differ in length.
                    if (columns.Size() > 0 && row.Count != columns.Size())
                    {
                        throw tokenizer.MalformedSql("The VALUES row holds " + row.Count + " values for " + columns.Size() + " columns.");
                    }
                    rows.Add(row.ToArray());
                }
                while (SkipComma(tokenizer));
                statement.SetValues(rows);
                // Only with a single row does each listed column also carry its value. With
                // several rows the values stay only in the rows.
                if (rows.Size() == 1)
                {
                    for (int i = 0; i < columns.Size(); i++)
                    {
                        columns.Get(i).SetValueExpr(rows.Get(0)[i]);
                    }
                }
                return;
            }
            SqlToken next = tokenizer.LookaheadToken2();
            if (SqlExpressionParser.IsQueryStart(next) || next.Equals("("))
            {
                statement.SetSelect(SqlParser.ParseQueryExpression(tokenizer, dialect));
                return;
            }
            throw tokenizer.MalformedSql("Expected VALUES or a query.");
        }

        /// <summary>
        /// The batch tail of UPDATE/DELETE: [(columns)] followed by a query. Returns false, with
        /// nothing consumed, when no query follows.
        /// </summary>
        internal static bool ParseBatchQuery(SqlTokenizer tokenizer, SqlStatement statement, SqlCollection<SqlColumn> columns, out SqlQueryStatement select)
        {
            select = null;
            // The start is remembered so a failed probe can undo the column list it consumed.
            int start = tokenizer.CurrentPosition();
            if (columns != null && tokenizer.LookaheadToken2().Equals("(") && !IsQueryInParens(tokenizer))
            {
                tokenizer.NextToken();
                do
                {
                    columns.Add(ParseColumnName(tokenizer, statement.GetDialectProcessor()));
                }
                while (SkipComma(tokenizer));
                tokenizer.EnsureNextToken(")");
            }
            SqlToken next = tokenizer.LookaheadToken2();
            if (!SqlExpressionParser.IsQueryStart(next) && !(next.Equals("(") && IsQueryInParens(tokenizer)))
            {
                tokenizer.Backtrack(start);
                // The list is emptied entirely, including columns it held before this call, so
                // pass a list that holds only this tail's columns.
                if (columns != null)
                {
                    columns.Clear();
                }
                return false;
            }
            select = SqlParser.ParseQueryExpression(tokenizer, statement.GetDialectProcessor());
            return true;
        }

        private static bool IsQueryInParens(SqlTokenizer tokenizer)
        {
            int start = tokenizer.CurrentPosition();
            // Precondition: the next token is "(". It is consumed only to peek and then restored.
            tokenizer.NextToken();
            bool query = SqlExpressionParser.IsQueryStart(tokenizer.LookaheadToken2());
            tokenizer.Backtrack(start);
            return query;
        }

        /// <summary>
        /// name = value [, name = value...]; a name without "=" is a flag option.
        /// </summary>
        public static SqlCollection<SqlCacheOption> ParseCacheOptions(SqlTokenizer tokenizer, SqlStatement statement)
        {
            SqlCollection<SqlCacheOption> options = new SqlCollection<SqlCacheOption>();
            do
            {
                // The option name is the raw token value. It is not passed through the dialect's
                // identifier parsing, as table and column names are.
                string name = tokenizer.NextIdentifier().Value;
                SqlExpression value = null;
                if (tokenizer.LookaheadToken2().Equals("="))
                {
                    tokenizer.NextToken();
                    value = SqlExpressionParser.ParseExpression(tokenizer, statement);
                }
                options.Add(new SqlCacheOption(name, value));
            }
            while (SkipComma(tokenizer));
            return options;
        }

        /// <summary>
        /// PRIMARY KEY (columns) | UNIQUE (columns) | CHECK (condition).
        /// </summary>
        public static TableConstraint ParseConstraint(SqlTokenizer tokenizer, SqlStatement statement)
        {
            // No CONSTRAINT name is read here, unlike in ParseKeyConstraint.
            SqlToken token = tokenizer.NextToken();
            if (token.Equals("CHECK"))
            {
                tokenizer.EnsureNextToken("(");
                SqlConditionNode condition = SqlExpressionParser.ParseCondition(tokenizer, statement);
                tokenizer.EnsureNextToken(")");
                return new CheckConstraint(condition);
            }
            TableConstraintType type;
            if (token.Equals("PRIMARY"))
            {
                tokenizer.EnsureNextToken("KEY");
                type = TableConstraintType.PRIMARY_KEY;
            }
            else if (token.Equals("UNIQUE"))
            {
                type = TableConstraintType.UNIQUE;
            }
            else
            {
                // Backtracks so the error points at the unexpected token.
                tokenizer.Backtrack(token.Position);
                throw tokenizer.MalformedSql("Expected PRIMARY KEY, UNIQUE or CHECK.");
            }
            return new KeyConstraint(type, ParseColumnList(tokenizer, statement.GetDialectProcessor()));
        }

        /// <summary>
        /// [CONSTRAINT name] PRIMARY KEY (columns) | UNIQUE (columns) in CREATE TABLE: marks the
        /// named column definitions as key or unique.
        /// </summary>
        public static void ParseKeyConstraint(SqlTokenizer tokenizer, SqlCollection<SqlColumnDefinition> definitions, Dialect dialect)
        {
            if (tokenizer.LookaheadToken2().Equals("CONSTRAINT"))
            {
                tokenizer.NextToken();
                // The constraint name is read and dropped.
                tokenizer.NextIdentifier();
            }
            bool primary = tokenizer.LookaheadToken2().Equals("PRIMARY");
            tokenizer.NextToken();
            if (primary)
            {
                tokenizer.EnsureNextToken("KEY");
            }
            foreach (SqlColumn column in ParseColumnList(tokenizer, dialect))
            {
                bool found = false;
                foreach (SqlColumnDefinition definition in definitions)
                {
                    // Names match ignoring case, and every definition with that name is marked,
                    // not just the first.
                    if (string.Equals(definition.ColumnName, column.GetColumnName(), StringComparison.OrdinalIgnoreCase))
                    {
                        if (primary)
                        {
                            definition.IsKey = true;
                        }
                        else
                        {
                            definition.IsUnique = true;
                        }
                        found = true;
                    }
                }
                if (!found)
                {
                    throw tokenizer.MalformedSql("The key names column '" + column.GetColumnName() + "', which the table does not define.");
                }
            }
        }

        /// <summary>
        /// Parentheses are required, and the list holds at least one column.
        /// </summary>
        private static SqlCollection<SqlColumn> ParseColumnList(SqlTokenizer tokenizer, Dialect dialect)
        {
            SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
            tokenizer.EnsureNextToken("(");
            do
            {
                columns.Add(ParseColumnName(tokenizer, dialect));
            }
            while (SkipComma(tokenizer));
            tokenizer.EnsureNextToken(")");
            return columns;
        }
    }
}
