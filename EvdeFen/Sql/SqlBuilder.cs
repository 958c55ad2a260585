using System;
using System.Globalization;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Writes a tree back to SQL text through a dialect: statements, FROM items, expressions
    /// and conditions. Parameters are written as their names, so values stay parameters.
    /// Identifiers are quoted with the build options when set, else only where needed.
    /// </summary>
    public class SqlBuilder
    {
        /// <summary>
        /// One active builder per thread. Build, BuildExpression and BuildTable set it for the
        /// length of the call and restore the previous one in finally. Nested builds on other
        /// builders unwind in order, and other threads are unaffected.
        /// </summary>
        [ThreadStatic]
        private static SqlBuilder active;

        private readonly Dialect dialect;
        private RebuildOptions options;
        private SqlStatement statement;
        private SqlExpression limitOverride;
        private SqlExpression offsetOverride;
        /// <summary>
        /// Set by SetLimitOrTop even when both values are null. Calling SetLimitOrTop(null, null)
        /// therefore removes a query's own limit and offset from the written text.
        /// </summary>
        private bool limitSet;

        protected SqlBuilder(Dialect dialect)
        {
            // A null dialect means Dialect.Default. The options start from that dialect's rebuild
            // options; if they are null, Quote falls back to the dialect's own quoting.
            this.dialect = dialect ?? Dialect.Default;
            options = this.dialect.GetRebuildOptions();
        }

        public static SqlBuilder CreateBuilder()
        {
            return new SqlBuilder(null);
        }

        public static SqlBuilder CreateBuilder(Dialect dialect)
        {
            return new SqlBuilder(dialect);
        }

        /// <summary>
        /// A builder quoting and limiting the way the named database does (SQL, SqlServer,
        /// MySQL, PostgreSQL, SQLite, Oracle, DB2); an unknown name gets the engine's own SQL.
        /// </summary>
        public static SqlBuilder CreateBuilder(string databaseName)
        {
            SqlBuilder builder = new SqlBuilder(null);
            // The match ignores case. A null name counts as empty and, like any unknown name,
            // keeps the default options. SQL and SQLSERVER share the same options.
            switch ((databaseName ?? "").ToUpperInvariant())
            {
                case "SQL":
                case "SQLSERVER": builder.options = RebuildOptions.SQL; break;
                case "MYSQL": builder.options = RebuildOptions.MySQL; break;
                case "POSTGRESQL": builder.options = RebuildOptions.PostgreSQL; break;
                case "SQLITE": builder.options = RebuildOptions.SQLite; break;
                case "ORACLE": builder.options = RebuildOptions.Oracle; break;
                case "DB2": builder.options = RebuildOptions.DB2; break;
            }
            return builder;
        }

        /// <summary>
        /// Sets the columns of the statement given to SetStatement.
        /// </summary>
        public void SetColumns(SqlCollection<SqlColumn> columns)
        {
            // Only a query, INSERT/UPSERT or UPDATE takes columns; any other statement kind is
            // refused with a DataAccessException.
            if (statement is SqlQueryStatement)
            {
                ((SqlQueryStatement)statement).SetColumns(columns);
            }
            else if (statement is SqlXsertStatement)
            {
                ((SqlXsertStatement)statement).SetColumns(columns);
            }
            else if (statement is SqlUpdateStatement)
            {
                ((SqlUpdateStatement)statement).SetColumns(columns);
            }
            else
            {
                throw new DataAccessException("SqlBuilder", "A " + statement.GetType().Name + " takes no columns.");
            }
        }

        public void SetCreateStatement(SqlCreateTableStatement create)
        {
            statement = create;
        }

        public void SetCreateColumns(SqlCollection<SqlColumnDefinition> definitions)
        {
            // The statement must be a CREATE TABLE or the cast throws. The new definitions replace
            // the old ones rather than being added to them.
            SqlCreateTableStatement create = (SqlCreateTableStatement)statement;
            create.GetColumnDefinitions().Clear();
            create.GetColumnDefinitions().AddAll(definitions);
        }

        public void SetUpdateStatement(SqlUpdateStatement update)
        {
            statement = update;
        }

        /// <summary>
        /// The SET list of the UPDATE given to SetUpdateStatement: each column with its value.
        /// </summary>
        public void SetUpdateColumns(SqlCollection<SqlColumn> columns)
        {
            ((SqlUpdateStatement)statement).SetColumns(columns);
        }

        /// <summary>
        /// One VALUES row for the INSERT/UPSERT given to SetStatement: the value expression of
        /// each column, in order.
        /// </summary>
        public void SetValues(SqlCollection<SqlColumn> columns)
        {
            // Replaces any earlier VALUES rows with this single row, one entry per column in
            // column order.
            SqlExpression[] row = new SqlExpression[columns.Size()];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = columns.Get(i).GetValueExpr();
            }
            SqlCollection<SqlExpression[]> rows = new SqlCollection<SqlExpression[]>();
            rows.Add(row);
            ((SqlXsertStatement)statement).SetValues(rows);
        }

        public Dialect GetDialectProcessor()
        {
            return dialect;
        }

        /// <summary>
        /// CROSS APPLY (or OUTER APPLY) function(args) [AS alias] [WITH (definitions)].
        /// </summary>
        public string BuildCrossApply(SqlCrossApply apply)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            WriteApply(apply, buffer);
            // WriteApply begins with a space for use after a table; the space is trimmed here so
            // the text stands alone.
            return buffer.ToString().TrimStart();
        }

        public void SetCriteria(SqlConditionNode criteria)
        {
            statement.SetCriteria(criteria);
        }

        public void SetTable(SqlTable table)
        {
            statement.SetTable(table);
        }

        /// <summary>
        /// The builder now writing for this dialect, so a dialect's terms are written with the
        /// same options; a new one when none is.
        /// </summary>
        internal static SqlBuilder ActiveFor(Dialect dialect)
        {
            // The active builder is reused only when it holds this same dialect. Otherwise a new
            // builder gets that dialect's default options, so one dialect never writes with
            // another's quoting.
            return active != null && active.dialect == dialect ? active : new SqlBuilder(dialect);
        }

        public void SetBuildOptions(RebuildOptions options)
        {
            this.options = options;
        }

        public RebuildOptions GetBuildOptions()
        {
            return options;
        }

        public void SetStatement(SqlStatement statement)
        {
            this.statement = statement;
        }

        /// <summary>
        /// Writes the statement given to SetStatement; a limit set with SetLimitOrTop applies to
        /// the written text only, not to the statement.
        /// </summary>
        public string Build()
        {
            // The override is written into a clone, which leaves the stored statement untouched,
            // so Build can be called again with other limits. Statements that are not queries
            // ignore the override.
            SqlQueryStatement query = statement as SqlQueryStatement;
            if (limitSet && query != null)
            {
                query = (SqlQueryStatement)query.Clone();
                query.SetLimitExpr(limitOverride);
                query.SetOffsetExpr(offsetOverride);
                return Build(query);
            }
            return Build(statement);
        }

        /// <summary>
        /// The row limit and offset Build writes (as LIMIT/OFFSET or TOP, as the options say).
        /// </summary>
        public void SetLimitOrTop(SqlExpression limit, SqlExpression offset)
        {
            limitOverride = limit;
            offsetOverride = offset;
            limitSet = true;
        }

        public string Build(SqlStatement statement)
        {
            // Sets this builder as active for the dialect's callbacks. The finally block restores
            // the previous one even when writing throws.
            SqlBuilder previous = active;
            active = this;
            try
            {
                SqlTextBuilder buffer = new SqlTextBuilder();
                WriteStatement(statement, buffer);
                return buffer.ToString();
            }
            finally
            {
                active = previous;
            }
        }

        public string BuildExpression(SqlExpression expr)
        {
            SqlBuilder previous = active;
            active = this;
            try
            {
                // The dialect writes the term and may fall back to WriteStandardTerm. Because this
                // builder is active first, that fallback uses this builder's options.
                return dialect.WriteTerm(expr);
            }
            finally
            {
                active = previous;
            }
        }

        public string BuildCriteria(SqlConditionNode condition)
        {
            return BuildExpression(condition);
        }

        /// <summary>
        /// The select-list text: items with their aliases, comma separated.
        /// </summary>
        public string BuildColumns(SqlCollection<SqlColumn> columns)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            foreach (SqlColumn column in columns)
            {
                if (buffer.Length() > 0)
                {
                    buffer.Append(", ");
                }
                buffer.Append(BuildExpression(column));
                // A wildcard never takes an alias, because t.* AS x is not valid SQL.
                if (column.HasAlias() && !(column is SqlWildcardColumn))
                {
                    buffer.Append(" AS ").Append(Quote(column.GetAlias()));
                }
            }
            return buffer.ToString();
        }

        public string BuildColumnNames(SqlCollection<SqlColumn> columns)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            foreach (SqlColumn column in columns)
            {
                if (buffer.Length() > 0)
                {
                    buffer.Append(", ");
                }
                buffer.Append(Quote(column.GetColumnName()));
            }
            return buffer.ToString();
        }

        /// <summary>
        /// A FROM item with its alias and the joins after it.
        /// </summary>
        public string BuildTable(SqlTable table)
        {
            SqlBuilder previous = active;
            active = this;
            try
            {
                SqlTextBuilder buffer = new SqlTextBuilder();
                WriteTable(table, buffer);
                return buffer.ToString();
            }
            finally
            {
                active = previous;
            }
        }

        /// <summary>
        /// [catalog.][schema.]name, quoted.
        /// </summary>
        public string BuildTableName(SqlTable table)
        {
            // The schema and then the catalog are put in front of the name. With catalog db, no
            // schema and name t, the result is db..t (each part quoted). The extra dot keeps the
            // empty schema position.
            string text = Quote(table.GetName());
            if (!string.IsNullOrEmpty(table.GetSchema()))
            {
                text = Quote(table.GetSchema()) + "." + text;
            }
            if (!string.IsNullOrEmpty(table.GetCatalog()))
            {
                text = Quote(table.GetCatalog()) + "." + (string.IsNullOrEmpty(table.GetSchema()) ? "." : "") + text;
            }
            return text;
        }

        public string BuildConstraint(TableConstraint constraint)
        {
            if (constraint is CheckConstraint)
            {
                return "CHECK (" + BuildExpression(((CheckConstraint)constraint).GetSearchCondition()) + ")";
            }
            // Any constraint that is neither CHECK nor PRIMARY KEY is written as UNIQUE.
            string kind = constraint.GetTableCstType() == TableConstraintType.PRIMARY_KEY ? "PRIMARY KEY" : "UNIQUE";
            return kind + " (" + BuildColumnNames(constraint.GetColumnList()) + ")";
        }

        private string Quote(string name)
        {
            // A null name writes as empty text instead of failing.
            if (name == null)
            {
                return "";
            }
            // Build options take priority; the dialect's own quoting is used only when the options
            // are null.
            return options != null ? options.QuoteIdentifier(name) : dialect.QuoteName(name);
        }

        private void WriteStatement(SqlStatement statement, SqlTextBuilder buffer)
        {
            if (statement is SqlQueryStatement)
            {
                WriteQuery((SqlQueryStatement)statement, buffer);
            }
            else if (statement is SqlXsertStatement)
            {
                WriteXsert((SqlXsertStatement)statement, buffer);
            }
            else if (statement is SqlUpdateStatement)
            {
                SqlUpdateStatement update = (SqlUpdateStatement)statement;
                buffer.Append("UPDATE ");
                WriteTable(update.GetTable(), buffer);
                // An UPDATE driven by a query writes the optional column list and the query
                // instead of SET, and then returns, so no WHERE follows.
                if (update.GetSelect() != null)
                {
                    if (update.GetColumns().Size() > 0)
                    {
                        buffer.Append(" (").Append(BuildColumnNames(update.GetColumns())).Append(")");
                    }
                    buffer.Append(" ");
                    WriteQuery(update.GetSelect(), buffer);
                    return;
                }
                buffer.Append(" SET ");
                bool first = true;
                foreach (SqlColumn column in update.GetColumns())
                {
                    buffer.Append(first ? "" : ", ").Append(BuildExpression(column)).Append(" = ").Append(BuildExpression(column.GetValueExpr()));
                    first = false;
                }
                WriteWhere(update.GetCriteria(), buffer);
            }
            else if (statement is SqlDeleteStatement)
            {
                buffer.Append("DELETE FROM ");
                WriteTable(statement.GetTable(), buffer);
                // A DELETE driven by a query returns after the query, so no WHERE is written.
                if (((SqlDeleteStatement)statement).GetSelect() != null)
                {
                    buffer.Append(" ");
                    WriteQuery(((SqlDeleteStatement)statement).GetSelect(), buffer);
                    return;
                }
                WriteWhere(statement.GetCriteria(), buffer);
            }
            else if (statement is SqlExecStatement)
            {
                SqlExecStatement exec = (SqlExecStatement)statement;
                buffer.Append("EXEC ").Append(BuildTableName(exec.GetTable()));
                for (int i = 0; i < exec.GetColumns().Size(); i++)
                {
                    SqlColumn argument = exec.GetColumns().Get(i);
                    buffer.Append(i == 0 ? " " : ", ");
                    // A named argument writes as name = value. A name that already starts with @
                    // is written as it is; any other name is quoted.
                    if (!exec.IsPositional(i))
                    {
                        string name = argument.GetColumnName();
                        buffer.Append(name.StartsWith("@", StringComparison.Ordinal) ? name : Quote(name)).Append(" = ");
                    }
                    buffer.Append(BuildExpression(argument.GetValueExpr()));
                }
            }
            else if (statement is SqlCallSPStatement)
            {
                buffer.Append("CALL ").Append(BuildTableName(statement.GetTable())).Append("(");
                bool first = true;
                foreach (SqlValueExpression argument in statement.GetParameterList())
                {
                    buffer.Append(first ? "" : ", ").Append(BuildExpression(argument));
                    first = false;
                }
                buffer.Append(")");
            }
            else if (statement is SqlCreateTableStatement)
            {
                SqlCreateTableStatement create = (SqlCreateTableStatement)statement;
                buffer.Append("CREATE ");
                if (!string.IsNullOrEmpty(create.GetTableType()))
                {
                    buffer.Append(create.GetTableType()).Append(" ");
                }
                buffer.Append("TABLE ");
                if (create.GetCreateIfNotExists())
                {
                    buffer.Append("IF NOT EXISTS ");
                }
                buffer.Append(BuildTableName(create.GetTable())).Append(" (");
                bool first = true;
                foreach (SqlColumnDefinition definition in create.GetColumnDefinitions())
                {
                    buffer.Append(first ? "" : ", ").Append(dialect.BuildColumnDefinition(definition));
                    first = false;
                }
                // The dialect may add a table-level key built from the column definitions. An
                // empty result adds nothing, not even a comma.
                string key = dialect.BuildTableConstraint(create.GetColumnDefinitions());
                if (!string.IsNullOrEmpty(key))
                {
                    buffer.Append(", ").Append(key);
                }
                buffer.Append(")");
            }
            else if (statement is SqlDropStatement)
            {
                SqlDropStatement drop = (SqlDropStatement)statement;
                buffer.Append("DROP ").Append(drop.DropTargetType()).Append(" ");
                if (drop.GetDropIfExist())
                {
                    buffer.Append("IF EXISTS ");
                }
                buffer.Append(BuildTableName(drop.GetTable()));
            }
            else if (statement is SqlAlterTableStatement)
            {
                SqlAlterTableStatement alter = (SqlAlterTableStatement)statement;
                buffer.Append("ALTER TABLE ");
                if (alter.HasIfExists())
                {
                    buffer.Append("IF EXISTS ");
                }
                buffer.Append(BuildTableName(alter.GetTable())).Append(dialect.BuildAlterAction(alter.GetAlterTableAction()));
            }
            else if (statement is SqlViewStatement)
            {
                SqlViewStatement view = (SqlViewStatement)statement;
                // Any view statement that is not a CREATE is written as ALTER.
                buffer.Append(view is SqlCreateViewStatement ? "CREATE " : "ALTER ");
                if (view.IsLocalView())
                {
                    buffer.Append("LOCAL ");
                }
                buffer.Append("VIEW ").Append(BuildTableName(statement.GetTable()));
                SqlCollection<SqlColumn> columns = statement.GetColumns();
                if (columns.Size() > 0)
                {
                    buffer.Append(" (");
                    for (int i = 0; i < columns.Size(); i++)
                    {
                        buffer.Append(i == 0 ? "" : ", ").Append(Quote(columns.Get(i).GetColumnName()));
                    }
                    buffer.Append(")");
                }
                buffer.Append(" AS ");
                WriteQuery(view.GetViewQuery(), buffer);
            }
            else if (statement is SqlCacheStatement)
            {
                WriteCache((SqlCacheStatement)statement, buffer);
            }
            else if (statement is SqlGetDeletedStatement)
            {
                SqlGetDeletedStatement deleted = (SqlGetDeletedStatement)statement;
                buffer.Append("GETDELETED FROM ").Append(BuildTableName(deleted.GetTable()));
                WriteWhere(deleted.GetCriteria(), buffer);
                WriteOrderBy(deleted.GetOrderBy(), buffer);
                WriteLimit(deleted.GetLimitExpr(), deleted.GetOffsetExpr(), false, buffer);
            }
            else if (statement is SqlMergeStatement)
            {
                WriteMerge((SqlMergeStatement)statement, buffer);
            }
            else if (statement is SqlKillStatement)
            {
                // The query id is appended as it is, unquoted.
                buffer.Append("KILL QUERY ").Append(((SqlKillStatement)statement).GetQueryId());
            }
            else if (statement is SqlPassThroughStatement)
            {
                // The stored text is written back unchanged.
                buffer.Append(((SqlPassThroughStatement)statement).GetSqlText());
            }
            else
            {
                throw new DataAccessException("SqlBuilder", "A " + statement.GetType().Name + " cannot be written back as SQL.");
            }
        }

        private void WriteQuery(SqlQueryStatement query, SqlTextBuilder buffer)
        {
            if (query.GetWithClause().Size() > 0)
            {
                buffer.Append("WITH ");
                bool first = true;
                foreach (SqlTable cte in query.GetWithClause())
                {
                    buffer.Append(first ? "" : ", ").Append(Quote(cte.GetName())).Append(" AS (");
                    WriteQuery(cte.GetQuery(), buffer);
                    buffer.Append(")");
                    first = false;
                }
                buffer.Append(" ");
            }
            // TOP comes from the query itself or from options that always use it. A union never
            // writes TOP at its own level; its limit is written after it as LIMIT.
            bool top = query.IsTop() || (options != null && options.GetUseTop());
            bool limitWritten = false;
            SqlSelectUnionStatement union = query as SqlSelectUnionStatement;
            if (union != null)
            {
                WriteUnionPart(union.GetLeft(), buffer);
                switch (union.GetUnionType())
                {
                    case UnionType.UNION: buffer.Append(" UNION "); break;
                    case UnionType.UNION_ALL: buffer.Append(" UNION ALL "); break;
                    case UnionType.EXCEPT: buffer.Append(" EXCEPT "); break;
                    default: buffer.Append(" INTERSECT "); break;
                }
                WriteUnionPart(union.GetRight(), buffer);
                top = false;
            }
            else
            {
                buffer.Append("SELECT ");
                if (query.IsDistinct())
                {
                    buffer.Append("DISTINCT ");
                }
                if (query.GetOption() != null)
                {
                    string option = dialect.WriteOption(query.GetOption());
                    if (!string.IsNullOrEmpty(option))
                    {
                        buffer.Append(option).Append(" ");
                    }
                }
                // The dialect gets the first say on limit and offset, placed right after SELECT,
                // DISTINCT and any option. If it returns null, the limit falls back to TOP here or
                // LIMIT/OFFSET at the end. limitWritten stops the limit from being written twice.
                string dialectLimit = query.GetLimitExpr() == null && query.GetOffsetExpr() == null ? null : dialect.BuildLimitOffset(query.GetLimitExpr(), query.GetOffsetExpr());
                if (dialectLimit != null)
                {
                    buffer.Append(dialectLimit.EndsWith(" ") ? dialectLimit : dialectLimit + " ");
                    limitWritten = true;
                }
                else if (top && query.GetLimitExpr() != null)
                {
                    // With TOP only the limit goes up front. The offset is still written at the
                    // end as OFFSET, because WriteLimit is given a null limit when top is set.
                    buffer.Append("TOP ").Append(BuildExpression(query.GetLimitExpr())).Append(" ");
                }
                buffer.Append(BuildColumns(query.GetColumns()));
                if (query.GetTables().Size() > 0)
                {
                    buffer.Append(" FROM ");
                    bool first = true;
                    foreach (SqlTable table in query.GetTables())
                    {
                        buffer.Append(first ? "" : ", ");
                        WriteTable(table, buffer);
                        first = false;
                    }
                }
                WriteWhere(query.GetCriteria(), buffer);
                if (query.GetGroupBy().Size() > 0)
                {
                    buffer.Append(" GROUP BY ");
                    // EACH is written only when the query asks for it, directly after GROUP BY.
                    if (query.GetEachGroupBy())
                    {
                        buffer.Append("EACH ");
                    }
                    bool first = true;
                    foreach (SqlExpression expr in query.GetGroupBy())
                    {
                        buffer.Append(first ? "" : ", ").Append(BuildExpression(expr));
                        first = false;
                    }
                }
                if (query.GetHavingClause() != null)
                {
                    buffer.Append(" HAVING ").Append(BuildExpression(query.GetHavingClause()));
                }
            }
            WriteOrderBy(query.GetOrderBy(), buffer);
            if (!limitWritten)
            {
                WriteLimit(top ? null : query.GetLimitExpr(), query.GetOffsetExpr(), top, buffer);
            }
        }

        private void WriteUnionPart(SqlQueryStatement part, SqlTextBuilder buffer)
        {
            // A branch is wrapped in parentheses when its own ORDER BY, LIMIT, OFFSET or nested
            // set operation would otherwise bind to the whole union. A TOP limit sits inside its
            // SELECT and needs no wrap. For example, SELECT a FROM t LIMIT 1 UNION SELECT a FROM u
            // is written with the first branch as (SELECT a FROM t LIMIT 1).
            bool wrap = part.GetOrderBy().Size() > 0 || (part.GetLimitExpr() != null && !part.IsTop()) || part.GetOffsetExpr() != null || part is SqlSelectUnionStatement;
            buffer.Append(wrap ? "(" : "");
            WriteQuery(part, buffer);
            buffer.Append(wrap ? ")" : "");
        }

        private void WriteOrderBy(SqlCollection<SqlOrderSpec> orderBy, SqlTextBuilder buffer)
        {
            if (orderBy == null || orderBy.Size() == 0)
            {
                return;
            }
            buffer.Append(" ORDER BY ");
            bool first = true;
            foreach (SqlOrderSpec spec in orderBy)
            {
                buffer.Append(first ? "" : ", ").Append(BuildExpression(spec.GetExpr()));
                // Ascending is the default and is never written. NULLS FIRST or NULLS LAST appears
                // only when the spec states it.
                if (spec.GetOrder() == SortOrder.Desc)
                {
                    buffer.Append(" DESC");
                }
                if (spec.HasNulls())
                {
                    buffer.Append(spec.IsNullsFirst() ? " NULLS FIRST" : " NULLS LAST");
                }
                first = false;
            }
        }

        private void WriteLimit(SqlExpression limit, SqlExpression offset, bool top, SqlTextBuilder buffer)
        {
            if (limit != null)
            {
                buffer.Append(" LIMIT ").Append(BuildExpression(limit));
            }
            if (offset != null)
            {
                buffer.Append(" OFFSET ").Append(BuildExpression(offset));
            }
        }

        private void WriteWhere(SqlConditionNode criteria, SqlTextBuilder buffer)
        {
            if (criteria != null)
            {
                buffer.Append(" WHERE ").Append(BuildExpression(criteria));
            }
        }

        private void WriteXsert(SqlXsertStatement xsert, SqlTextBuilder buffer)
        {
            // A null verb is written as INSERT.
            buffer.Append(xsert.GetVerb() ?? "INSERT").Append(" INTO ").Append(BuildTableName(xsert.GetTable()));
            if (xsert.GetColumns().Size() > 0)
            {
                buffer.Append(" (").Append(BuildColumnNames(xsert.GetColumns())).Append(")");
            }
            if (xsert.GetSelect() != null)
            {
                buffer.Append(" ");
                WriteQuery(xsert.GetSelect(), buffer);
                return;
            }
            SqlCollection<SqlExpression[]> rows = xsert.GetValues();
            // With no VALUES rows, one row is built from each column's value expression, as
            // SetValues does, in a local list that leaves the statement unchanged.
            if (rows.Size() == 0)
            {
                rows = new SqlCollection<SqlExpression[]>();
                SqlExpression[] row = new SqlExpression[xsert.GetColumns().Size()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = xsert.GetColumns().Get(i).GetValueExpr();
                }
                rows.Add(row);
            }
            buffer.Append(" VALUES ");
            bool firstRow = true;
            foreach (SqlExpression[] row in rows)
            {
                // Rows are written as (a, b), (c, d).
                buffer.Append(firstRow ? "(" : ", (");
                for (int i = 0; i < row.Length; i++)
                {
                    buffer.Append(i == 0 ? "" : ", ").Append(BuildExpression(row[i]));
                }
                buffer.Append(")");
                firstRow = false;
            }
        }

        private void WriteMerge(SqlMergeStatement merge, SqlTextBuilder buffer)
        {
            buffer.Append("MERGE INTO ");
            WriteTable(merge.GetTable(), buffer);
            buffer.Append(" USING ");
            WriteTable(merge.GetSourceTable(), buffer);
            buffer.Append(" ON ").Append(BuildExpression(merge.GetCriteria()));
            foreach (SqlMergeOpSpec spec in merge.GetMergeOpSpec())
            {
                if (spec is SqlMergeUpdateSpec)
                {
                    buffer.Append(" WHEN MATCHED THEN UPDATE SET ");
                    bool first = true;
                    foreach (SqlColumn column in ((SqlMergeUpdateSpec)spec).GetUpdateColumns())
                    {
                        buffer.Append(first ? "" : ", ").Append(BuildExpression(column)).Append(" = ").Append(BuildExpression(column.GetValueExpr()));
                        first = false;
                    }
                }
                else if (spec is SqlMergeInsertSpec)
                {
                    SqlCollection<SqlColumn> columns = ((SqlMergeInsertSpec)spec).GetInsertColumns();
                    buffer.Append(" WHEN NOT MATCHED THEN INSERT (").Append(BuildColumnNames(columns)).Append(") VALUES (");
                    bool first = true;
                    foreach (SqlColumn column in columns)
                    {
                        buffer.Append(first ? "" : ", ").Append(BuildExpression(column.GetValueExpr()));
                        first = false;
                    }
                    buffer.Append(")");
                }
                else
                {
                    // Any spec that is neither an update nor an insert is written as DELETE.
                    buffer.Append(" WHEN MATCHED THEN DELETE");
                }
            }
        }

        private void WriteCache(SqlCacheStatement cache, SqlTextBuilder buffer)
        {
            bool replicate = cache is SqlReplicateStatement;
            buffer.Append(replicate ? "REPLICATE" : "CACHE");
            // The forms are checked in order, and a transaction, rename or table-list form returns
            // early, so no options or inner statement follow it.
            if (cache.IsTransactionStatement())
            {
                buffer.Append(" ").Append(cache.GetTransactionAction()).Append(" TRANSACTION ").Append(cache.GetTransactionId());
                return;
            }
            if (cache.IsRenameStatement())
            {
                buffer.Append(" RENAME ").Append(BuildTableName(cache.GetTable())).Append(" TO ").Append(Quote(cache.GetNewTableName()));
                return;
            }
            // A REPLICATE with no inner statement writes only its list of included tables.
            if (replicate && cache.GetCacheStatement() == null)
            {
                bool first = true;
                foreach (SqlTable table in ((SqlReplicateStatement)cache).GetIncludedTables())
                {
                    buffer.Append(first ? " " : ", ").Append(BuildTableName(table));
                    first = false;
                }
                return;
            }
            // SCHEMA ONLY is left out when a SCHEMAONLY option (in any case) is already in the
            // WITH list, so it appears only once.
            if (cache.IsSchemaOnly() && !HasOption(cache, "SCHEMAONLY"))
            {
                buffer.Append(" SCHEMA ONLY");
            }
            if (cache.HasTarget())
            {
                buffer.Append(" ").Append(BuildTableName(cache.GetTable()));
            }
            if (cache.GetOptions().Size() > 0)
            {
                buffer.Append(" WITH ");
                bool first = true;
                foreach (SqlCacheOption option in cache.GetOptions())
                {
                    buffer.Append(first ? "" : ", ").Append(option.GetOpName());
                    if (option.GetOpValue() != null)
                    {
                        buffer.Append(" = ").Append(BuildExpression(option.GetOpValue()));
                    }
                    first = false;
                }
            }
            buffer.Append(" ");
            // The inner statement comes last and is written by this same builder.
            WriteStatement(cache.GetCacheStatement(), buffer);
        }

        private void WriteApply(SqlCrossApply apply, SqlTextBuilder buffer)
        {
            buffer.Append(apply.IsOuter() ? " OUTER APPLY " : " CROSS APPLY ").Append(BuildExpression(apply.GetTableValuedFunction()));
            if (!string.IsNullOrEmpty(apply.GetAlias()))
            {
                buffer.Append(" AS ").Append(Quote(apply.GetAlias()));
            }
            if (apply.GetColumnDefinitions().Size() > 0)
            {
                buffer.Append(" WITH (");
                bool first = true;
                foreach (SqlColumnDefinition definition in apply.GetColumnDefinitions())
                {
                    buffer.Append(first ? "" : ", ").Append(dialect.BuildColumnDefinition(definition));
                    first = false;
                }
                buffer.Append(")");
            }
        }

        private static bool HasOption(SqlCacheStatement cache, string name)
        {
            foreach (SqlCacheOption option in cache.GetOptions())
            {
                if (string.Equals(option.GetOpName(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private void WriteTable(SqlTable table, SqlTextBuilder buffer)
        {
            if (table.GetQuery() != null)
            {
                buffer.Append("(");
                WriteQuery(table.GetQuery(), buffer);
                buffer.Append(")");
            }
            else if (table.GetNestedJoin() != null)
            {
                buffer.Append("(");
                WriteTable(table.GetNestedJoin(), buffer);
                buffer.Append(")");
            }
            else if (table.GetTableValueFunction() != null)
            {
                SqlFormulaColumn function = table.GetTableValueFunction();
                buffer.Append(BuildTableName(table)).Append("(");
                bool first = true;
                foreach (SqlExpression argument in function.GetParameters())
                {
                    buffer.Append(first ? "" : ", ").Append(BuildExpression(argument));
                    first = false;
                }
                buffer.Append(")");
            }
            else
            {
                buffer.Append(BuildTableName(table));
            }
            // A derived table or nested join always writes its alias. A plain table writes its
            // alias only when it differs from the name; the comparison is ordinal, so an alias
            // that differs only in case is still written.
            if (table.HasAlias() && (table.GetQuery() != null || table.GetNestedJoin() != null || !string.Equals(table.GetAlias(), table.GetName(), StringComparison.Ordinal)))
            {
                buffer.Append(" AS ").Append(Quote(table.GetAlias()));
            }
            SqlCrossApply apply = table.GetCrossApply();
            if (apply != null)
            {
                WriteApply(apply, buffer);
            }
            SqlJoin join = table.GetJoin();
            if (join != null)
            {
                // An unknown join type is written as plain JOIN. A COMMA join writes only ", " and
                // takes ON only if it has a condition.
                switch (join.GetJoinType())
                {
                    case JoinType.COMMA: buffer.Append(", "); break;
                    case JoinType.INNER: buffer.Append(" INNER JOIN "); break;
                    case JoinType.LEFT: buffer.Append(join.HasOuter() ? " LEFT OUTER JOIN " : " LEFT JOIN "); break;
                    case JoinType.RIGHT: buffer.Append(join.HasOuter() ? " RIGHT OUTER JOIN " : " RIGHT JOIN "); break;
                    case JoinType.FULL: buffer.Append(join.HasOuter() ? " FULL OUTER JOIN " : " FULL JOIN "); break;
                    case JoinType.CROSS: buffer.Append(" CROSS JOIN "); break;
                    case JoinType.NATURAL: buffer.Append(" NATURAL JOIN "); break;
                    case JoinType.LEFT_SEMI: buffer.Append(" LEFT SEMI JOIN "); break;
                    case JoinType.LEFT_ANTI: buffer.Append(" LEFT ANTI JOIN "); break;
                    default: buffer.Append(" JOIN "); break;
                }
                // The joined table's own join is written after it, so a chain a JOIN b JOIN c
                // comes out left to right.
                WriteTable(join.GetTable(), buffer);
                if (join.GetCondition() != null)
                {
                    buffer.Append(" ON ").Append(BuildExpression(join.GetCondition()));
                }
            }
        }

        /// <summary>
        /// The engine's own writing of one expression (what Dialect.WriteTerm falls back on).
        /// </summary>
        public string WriteStandardTerm(SqlExpression expr)
        {
            if (expr == null)
            {
                return "NULL";
            }
            SqlValueExpression value = expr as SqlValueExpression;
            if (value != null)
            {
                // A parameter is written as its name, never as its value.
                return value.IsParameter() ? WriteParameter(value.GetParameterName()) : WriteValue(value.GetValue());
            }
            if (expr is SqlWildcardColumn)
            {
                SqlTable table = ((SqlColumn)expr).GetTable();
                // A wildcard with a table writes tablename.*; without a table it writes a bare *.
                return table == null ? "*" : Quote(((SqlColumn)expr).GetTableName()) + ".*";
            }
            SqlFormulaColumn formula = expr as SqlFormulaColumn;
            if (formula != null)
            {
                return WriteFormula(formula);
            }
            SqlCaseExpression caseExpr = expr as SqlCaseExpression;
            if (caseExpr != null)
            {
                SqlTextBuilder text = new SqlTextBuilder().Append("CASE");
                if (caseExpr.GetOperand() != null)
                {
                    text.Append(" ").Append(BuildExpression(caseExpr.GetOperand()));
                }
                for (int i = 0; i < caseExpr.GetWhenExpressions().Size(); i++)
                {
                    // WHEN and THEN items are paired by index, so the THEN list must be at least
                    // as long as the WHEN list.
                    text.Append(" WHEN ").Append(BuildExpression(caseExpr.GetWhenExpressions().Get(i))).Append(" THEN ").Append(BuildExpression(caseExpr.GetThenExpressions().Get(i)));
                }
                if (caseExpr.GetElseExpression() != null)
                {
                    text.Append(" ELSE ").Append(BuildExpression(caseExpr.GetElseExpression()));
                }
                return text.Append(" END").ToString();
            }
            // These kinds wrap an inner expression and write only that expression.
            if (expr is SqlConstantColumn || expr is SqlOperationColumn || expr is SqlSubQueryColumn)
            {
                return BuildExpression(((SqlColumn)expr).GetExpr());
            }
            SqlColumn column = expr as SqlColumn;
            if (column != null)
            {
                string tableName = column.GetTableName();
                // The column is qualified only when it has a table name.
                return (string.IsNullOrEmpty(tableName) ? "" : Quote(tableName) + ".") + Quote(column.GetColumnName());
            }
            SqlOperationExpression operation = expr as SqlOperationExpression;
            if (operation != null)
            {
                return WriteOperand(operation.GetLeft(), operation, false) + " " + OperatorText(operation.GetOperator()) + " " + WriteOperand(operation.GetRight(), operation, true);
            }
            SqlSubQueryExpression subQuery = expr as SqlSubQueryExpression;
            if (subQuery != null)
            {
                return "(" + Build(subQuery.GetQuery()) + ")";
            }
            SqlExpressionList list = expr as SqlExpressionList;
            if (list != null)
            {
                return "(" + JoinExpressions(list.GetExprList()) + ")";
            }
            if (expr is SqlLiteralExpression)
            {
                return ((SqlLiteralExpression)expr).GetLiteralValue();
            }
            SqlIntervalExpression interval = expr as SqlIntervalExpression;
            if (interval != null)
            {
                // A false sign puts a minus before the value. The end field is optional and, when
                // present, is written after TO.
                return "INTERVAL " + (interval.GetSign() ? "" : "-") + BuildExpression(interval.GetIvValue()) + " " + interval.GetStartField().GetFieldType() + (interval.GetEndField() == null ? "" : " TO " + interval.GetEndField().GetFieldType());
            }
            if (expr is SqlConditionNode)
            {
                return WriteCondition((SqlConditionNode)expr);
            }
            throw new DataAccessException("SqlBuilder", "A " + expr.GetType().Name + " cannot be written back as SQL.");
        }

        /// <summary>
        /// A parameter as written, or in the build options' pattern ("?", or a pattern with {0}
        /// for the bare name) when one is set.
        /// </summary>
        private string WriteParameter(string name)
        {
            return FormatParameter(name, options);
        }

        internal static string FormatParameter(string name, RebuildOptions options)
        {
            // Without a pattern the name is kept, and a bare ? is never rewritten. A pattern
            // containing {0} gets the bare name; for example, ":{0}" with bare name p gives :p. A
            // pattern without {0}, such as ?, replaces every name.
            string pattern = options == null ? null : options.GetParaNamePattern();
            if (pattern == null || name == "?")
            {
                return name;
            }
            return pattern.Contains("{0}") ? string.Format(pattern, QueryParameter.Bare(name)) : pattern;
        }

        private string JoinExpressions(SqlExpression[] items)
        {
            SqlTextBuilder buffer = new SqlTextBuilder();
            foreach (SqlExpression item in items)
            {
                buffer.Append(buffer.Length() == 0 ? "" : ", ").Append(BuildExpression(item));
            }
            return buffer.ToString();
        }

        private string WriteFormula(SqlFormulaColumn formula)
        {
            string name = formula.GetColumnName();
            SqlCollection<SqlExpression> parameters = formula.GetParameters();
            // NEGATE with one argument and CAST with two arguments have their own forms. Any other
            // argument count falls through to the plain call form. CAST's second argument is
            // written as the target type.
            if (string.Equals(name, "NEGATE", StringComparison.OrdinalIgnoreCase) && parameters.Size() == 1)
            {
                return DialectUtilities.BuildNegateColumn(formula, this);
            }
            if (string.Equals(name, "CAST", StringComparison.OrdinalIgnoreCase) && parameters.Size() == 2)
            {
                return "CAST(" + BuildExpression(parameters.Get(0)) + " AS " + BuildExpression(parameters.Get(1)) + ")";
            }
            SqlTextBuilder buffer = new SqlTextBuilder();
            buffer.Append(name).Append("(");
            if (formula.IsDistinct())
            {
                buffer.Append("DISTINCT ");
            }
            bool first = true;
            foreach (SqlExpression parameter in parameters)
            {
                buffer.Append(first ? "" : ", ").Append(BuildExpression(parameter));
                first = false;
            }
            buffer.Append(")");
            SqlOverClause over = formula.GetOverClause();
            if (over != null)
            {
                buffer.Append(" OVER (");
                if (over.GetPartitionBy().Size() > 0)
                {
                    buffer.Append("PARTITION BY ").Append(JoinExpressions(over.GetPartitionBy().ToArray()));
                }
                SqlTextBuilder order = new SqlTextBuilder();
                WriteOrderBy(over.GetOrderBy(), order);
                // With PARTITION BY the result is OVER (PARTITION BY a ORDER BY b). Without it,
                // the leading space of ORDER BY is trimmed, giving OVER (ORDER BY b).
                buffer.Append(over.GetPartitionBy().Size() > 0 ? order.ToString() : order.ToString().TrimStart());
                buffer.Append(")");
            }
            return buffer.ToString();
        }

        private static int Precedence(SqlOperationType type)
        {
            // Only two levels: * / % bind tighter than every other operator.
            return type == SqlOperationType.MULTIPLY || type == SqlOperationType.DIVIDE || type == SqlOperationType.MODULUS ? 2 : 1;
        }

        private string WriteOperand(SqlExpression operand, SqlOperationExpression parent, bool right)
        {
            string text = BuildExpression(operand);
            SqlOperationExpression child = operand as SqlOperationExpression;
            if (child == null)
            {
                return text;
            }
            int childRank = Precedence(child.GetOperator());
            int parentRank = Precedence(parent.GetOperator());
            // A looser child is always wrapped. An equal-rank right child is wrapped unless the
            // parent is + or *. For example, a - (b - c) and a / (b * c) keep their parentheses,
            // while a + (b + c) is written as a + b + c.
            bool wrap = childRank < parentRank || (right && childRank == parentRank && parent.GetOperator() != SqlOperationType.PLUS && parent.GetOperator() != SqlOperationType.MULTIPLY);
            return wrap ? "(" + text + ")" : text;
        }

        private static string OperatorText(SqlOperationType type)
        {
            switch (type)
            {
                case SqlOperationType.CONCAT: return "||";
                case SqlOperationType.PLUS: return "+";
                case SqlOperationType.MINUS: return "-";
                case SqlOperationType.MULTIPLY: return "*";
                case SqlOperationType.DIVIDE: return "/";
                case SqlOperationType.MODULUS: return "%";
                // Any other operator is written as &.
                default: return "&";
            }
        }

        private string WriteCondition(SqlConditionNode node)
        {
            SqlCondition condition = node as SqlCondition;
            if (condition != null)
            {
                // Any logic operator other than OR joins with AND.
                string op = condition.GetLogicOp() == SqlLogicalOperator.Or ? " OR " : " AND ";
                return WriteConditionPart(condition.GetLeft(), condition) + op + WriteConditionPart(condition.GetRight(), condition);
            }
            SqlConditionNot not = node as SqlConditionNot;
            if (not != null)
            {
                string inner = BuildExpression(not.GetCondition());
                // A compound condition under NOT is wrapped so that NOT covers all of it: NOT (a
                // AND b), not NOT a AND b.
                return not.GetCondition() is SqlCondition ? "NOT (" + inner + ")" : "NOT " + inner;
            }
            SqlConditionExists exists = node as SqlConditionExists;
            if (exists != null)
            {
                return "EXISTS (" + Build(exists.GetSubQuery()) + ")";
            }
            SqlConditionInSelect inSelect = node as SqlConditionInSelect;
            if (inSelect != null)
            {
                string left = BuildExpression(inSelect.GetLeft());
                string query = "(" + Build(inSelect.GetRightQuery()) + ")";
                // IN and NOT IN with a subquery are written directly. Any other comparison becomes
                // a quantified form such as > ANY (...) or = ALL (...), with the operator text
                // taken from a temporary SqlCriteria.
                if (inSelect.GetOperator() == ComparisonType.IN || inSelect.GetOperator() == ComparisonType.NOT_IN)
                {
                    return left + (inSelect.GetOperator() == ComparisonType.IN ? " IN " : " NOT IN ") + query;
                }
                string op = new SqlCriteria(inSelect.GetLeft(), inSelect.GetOperator(), null).GetOperatorAsString();
                return left + " " + op + (inSelect.IsAll() ? " ALL " : " ANY ") + query;
            }
            SqlCriteria criteria = (SqlCriteria)node;
            string leftText = BuildExpression(criteria.GetLeft());
            // A compound condition on the left side is wrapped; a plain comparison is not.
            if (criteria.GetLeft() is SqlConditionNode && !(criteria.GetLeft() is SqlCriteria))
            {
                leftText = "(" + leftText + ")";
            }
            // A criteria with no right side writes only its left side. IS and IS NOT need a right
            // side to be present, but the right side is never written for them.
            if (criteria.GetRight() == null)
            {
                return leftText;
            }
            switch (criteria.GetOperator())
            {
                case ComparisonType.IS:
                    return leftText + " IS NULL";
                case ComparisonType.IS_NOT:
                    return leftText + " IS NOT NULL";
                case ComparisonType.CUSTOM:
                    SqlExpressionList bounds = criteria.GetRight() as SqlExpressionList;
                    // A custom operator ending in BETWEEN (in any case, so NOT BETWEEN as well)
                    // with a list on the right writes x BETWEEN lo AND hi from the list's first
                    // two items. Otherwise it falls through to the general form.
                    if (bounds != null && criteria.GetCustomOp() != null && criteria.GetCustomOp().ToUpperInvariant().EndsWith("BETWEEN"))
                    {
                        return leftText + " " + criteria.GetCustomOp() + " " + BuildExpression(bounds.GetExprList()[0]) + " AND " + BuildExpression(bounds.GetExprList()[1]);
                    }
                    break;
            }
            string text = leftText + " " + criteria.GetOperatorAsString() + " " + BuildExpression(criteria.GetRight());
            if (criteria.GetEscape() != null)
            {
                text += " ESCAPE " + BuildExpression(criteria.GetEscape());
            }
            return text;
        }

        private string WriteConditionPart(SqlConditionNode part, SqlCondition parent)
        {
            string text = BuildExpression(part);
            SqlCondition child = part as SqlCondition;
            // Only a child with a different logic operator is wrapped: a AND (b OR c) keeps its
            // parentheses, while a AND b AND c stays flat.
            return child != null && child.GetLogicOp() != parent.GetLogicOp() ? "(" + text + ")" : text;
        }

        private static string WriteValue(SqlValue value)
        {
            if (value.IsNull())
            {
                return "NULL";
            }
            switch (value.GetValueType())
            {
                case SqlValueType.NUMBER:
                case SqlValueType.INT:
                    return value.GetValueAsString();
                case SqlValueType.BOOLEAN:
                    return value.GetValueAsBool() ? "TRUE" : "FALSE";
                case SqlValueType.DATETIME:
                    // The invariant culture fixes the separators. F digits drop trailing zeros, so
                    // 12:30:05.5000000 is written as 12:30:05.5, and TrimEnd removes any dot left
                    // when the fraction is zero.
                    return "'" + value.GetValueAsDate().ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.') + "'";
                default:
                    // Text and any other value kind are quoted with each ' doubled, so it's is
                    // written as 'it''s'.
                    return "'" + value.GetValueAsString().Replace("'", "''") + "'";
            }
        }
    }
}
