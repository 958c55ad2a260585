/*
 * Rewrites parsed SQL so that column references and tables point at specific sources, using the
 * query model from EvdeFen.Sql. ColumnRewriter qualifies a column with one table's alias and, for
 * a select-list formula column, caches a TableColumnResolver across calls. TableMatcher picks, per
 * table part type, which tables to accept, which to unwind and how to copy them.
 * SelectStatementRewriter recurses into unions, runs a SubQueryVisitor over each SELECT first, and
 * only then, given metadata, fills a missing catalog or schema on the main table and on every
 * table along its join chain.
 */
namespace DevOpsConnector
{
    using EvdeFen.Sql;
    using SqlJoinType = EvdeFen.Sql.JoinType;
    using System;
    using System.Collections.Generic;

    internal sealed class ColumnRewriter : ExpressionRewriter
    {
        private readonly SqlTable table;
        private TableColumnResolver columnResolver;

        public ColumnRewriter(SqlTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// False when the column is a wildcard and the source is a formula column whose name is
        /// checked against "COUNT" by StringUtil.yr; otherwise true only for a SqlGeneralColumn.
        /// </summary>
        public bool CanRewriteColumn(SqlExpression column, SqlExpression source)
        {
            return !((column is SqlWildcardColumn) && ((source is SqlFormulaColumn) && StringUtil.yr("COUNT", ((SqlFormulaColumn) source).GetColumnName()))) && ((column is SqlGeneralColumn));
        }

        public SqlExpression RewriteColumn(SqlExpression column, SqlExpression source)
        {
            // A query with any join at all gets the column back unchanged.
            if (this.table.GetQuery().GetJoins().Size() > 0)
            {
                return column;
            }
            // This cast throws for anything other than a SqlGeneralColumn, so callers are expected
            // to test CanRewriteColumn first.
            SqlGeneralColumn generalColumn = (SqlGeneralColumn) column;
            if (source != null)
            {
                // With a source present, the reference itself is qualified and the select list is
                // never scanned.
                return new TableAliasBuilder().T(column).L(new SqlTable(this.table.GetAlias())).R();
            }
            // Without a source, the select list is scanned for a column whose alias matches under
            // StringUtil.yr, and the first match decides the result.
            SqlCollectionEnum<SqlColumn> enumerator = this.table.GetQuery().GetColumns().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    SqlColumn current = enumerator.Current;
                    if (StringUtil.yr(generalColumn.GetAlias(), current.GetAlias()))
                    {
                        if (current is SqlFormulaColumn)
                        {
                            // The resolver is built on the first formula match and kept in the
                            // field, so later calls on the same rewriter reuse it.
                            if (this.columnResolver == null)
                            {
                                this.columnResolver = new TableColumnResolver(this.table);
                            }
                            return JoinHelper.F(column, source, this.columnResolver);
                        }
                        // For a plain match, the select-list column is qualified in place of the
                        // reference.
                        return new TableAliasBuilder().T(current).L(new SqlTable(this.table.GetAlias())).R();
                    }
                }
            }
            finally
            {
                // Disposal runs even when a return leaves the loop early.
                if (enumerator != null)
                {
                    ((IDisposable) enumerator).Dispose();
                }
            }
            // No alias matched, so the original reference is qualified.
            return new TableAliasBuilder().T(column).L(new SqlTable(this.table.GetAlias())).R();
        }
    }

    internal sealed class TableMatcher : ITableMatch
    {
        private bool unwindAliased = false;

        public TableMatcher(bool unwindAliased)
        {
            this.unwindAliased = unwindAliased;
        }

        /// <summary>
        /// Copies only the parts that suit the part type: a nested join keeps just its alias and
        /// join, a nested query keeps its query and alias, and any type not listed keeps only name
        /// and alias. SimpleTable and JoinPart produce the same copy.
        /// </summary>
        public SqlTable Create(SqlTable table, TablePartType partType)
        {
            TablePartType type = partType;
            if (TablePartType.SimpleTable == type)
            {
                return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias());
            }
            if (TablePartType.NestedJoin == type)
            {
                return new SqlTable(table.GetAlias(), table.GetNestedJoin());
            }
            if (TablePartType.NestedQuery == type)
            {
                return new SqlTable(table.GetQuery(), table.GetAlias());
            }
            if (TablePartType.JoinPart == type)
            {
                return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias());
            }
            return new SqlTable(table.GetName(), table.GetAlias());
        }

        public bool Accept(SqlTable table, TablePartType partType)
        {
            // Rejects a simple table that Unwind would unwind, any pivot, and any function-value
            // table that has no alias. For example, with unwindAliased true and an alias not
            // flagged by ReservedNames.F, a simple table gives Accept false and Unwind true.
            return !((partType == TablePartType.SimpleTable) && (this.unwindAliased && IsNotReserved(table.GetAlias()))) && (!(partType == TablePartType.Pivot) && !(table.IsFunctionValueTable() && !table.HasAlias()));
        }

        public bool Unwind(SqlTable table, TablePartType partType)
        {
            // Matches the first rejection clause of Accept, so a table that unwinds is never also
            // accepted.
            return (((partType == TablePartType.SimpleTable) && (this.unwindAliased && IsNotReserved(table.GetAlias()))) ? true : false);
        }

        private static bool IsNotReserved(string alias)
        {
            return (!ReservedNames.F(alias));
        }
    }

    internal sealed class SelectStatementRewriter : StatementVisitor
    {
        public SelectStatementRewriter(StatementVisitor parent, IList<Exception> errors) : base(parent, errors)
        {
        }

        /// <summary>
        /// Statements that are not queries pass through untouched. A union is handled by rewriting
        /// its left side and then its right side.
        /// </summary>
        public override void RewriteStatement(SqlStatement statement, IDataMetadata metadata)
        {
            if (statement is SqlQueryStatement)
            {
                if (statement is SqlSelectUnionStatement)
                {
                    this.RewriteStatement(((SqlSelectUnionStatement) statement).GetLeft(), metadata);
                    this.RewriteStatement(((SqlSelectUnionStatement) statement).GetRight(), metadata);
                }
                else
                {
                    SqlSelectStatement selectStatement = (SqlSelectStatement) statement;
                    SubQueryVisitor visitor = new SubQueryVisitor(this, this.buv, metadata);
                    // Subqueries are visited before any qualification, even when metadata is null.
                    statement.Accept(visitor);
                    if (metadata != null)
                    {
                        SqlTable table = selectStatement.GetTable();
                        // Function-value tables are left alone.
                        if (((table != null) && !table.IsFunctionValueTable()))
                        {
                            table = this.QualifyTable(table, metadata);
                            SqlJoin join = table.GetJoin();
                            while (join != null)
                            {
                                SqlTable table2 = this.QualifyTable(join.GetTable(), metadata);
                                // The reference comparison works because QualifyTable returns the
                                // same instance whenever it changes nothing.
                                if (table2 != join.GetTable())
                                {
                                    SqlJoinType joinType = join.GetJoinType();
                                    SqlExpression condition = join.GetCondition();
                                    bool flag = join.IsEach();
                                    bool flag2 = join.HasOuter();
                                    // The new join copies the type, condition and both flags, but
                                    // holds the qualified table. The condition is cast to
                                    // SqlConditionNode.
                                    table = JoinHelper.y(table, join, new SqlJoin(joinType, table2, (SqlConditionNode)condition, flag, flag2));
                                }
                                // The walk moves on through the qualified table, whose join was
                                // carried over from the original table.
                                join = table2.GetJoin();
                            }
                            selectStatement.SetTable(table);
                        }
                    }
                }
            }
        }

        private SqlTable QualifyTable(SqlTable table, IDataMetadata metadata)
        {
            if (table.IsNestedJoinTable())
            {
                // A nested join is wrapped in a temporary SELECT with an empty column list, so
                // that the same rewrite qualifies the tables inside it.
                SqlSelectStatement statement = new SqlSelectStatement(null);
                statement.SetTable(table.GetNestedJoin());
                statement.SetColumns(new SqlCollection<SqlColumn>());
                this.RewriteStatement(statement, metadata);
                if (table.GetNestedJoin() != statement.GetTable())
                {
                    // The wrapper is rebuilt only when the inner chain changed, and it keeps the
                    // alias and the outer join.
                    table = new SqlTable(null, null, null, table.GetAlias(), table.GetJoin(), statement.GetTable(), null, null, null, null);
                }
                return table;
            }
            if (!table.IsNestedQueryTable())
            {
                // A lookup happens only when the catalog or the schema is missing. A nested-query
                // table is returned as it is.
                if (((table.GetCatalog() == null) || (table.GetSchema() == null)))
                {
                    TableInfo info = FindTableInfo(table, metadata);
                    if (info != null)
                    {
                        table = new SqlTable(info.GetCatalogName(), info.GetSchemaName(), table.GetName(), table.GetAlias(), table.GetJoin(), null, null, null, null, null);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Tables are searched before views, and views only when no table matched. Two or more
        /// table matches throw before any view is looked up.
        /// </summary>
        private static TableInfo FindTableInfo(SqlTable table, IDataMetadata metadata)
        {
            TableInfo[] tableMetadata = metadata.GetTableMetadata(table.GetCatalog(), table.GetSchema(), table.GetName());
            TableInfo info = SelectSingle(table, tableMetadata);
            if (info != null)
            {
                return info;
            }
            TableInfo[] viewMetadata = metadata.GetViewMetadata(table.GetCatalog(), table.GetSchema(), table.GetName());
            info = SelectSingle(table, viewMetadata);
            return info;
        }

        private static TableInfo SelectSingle(SqlTable table, TableInfo[] infos)
        {
            // Null and empty results both yield null, one match is returned, and more than one
            // throws with the table's full name.
            if (((infos != null) && (infos.Length > 1)))
            {
                throw ExceptionFactory2.a("Table Ambiguous Exception", "Table '{0}' is ambiguous.", new object[] { table.GetFullName() });
            }
            if (((infos != null) && (infos.Length == 1)))
            {
                return infos[0];
            }
            return null;
        }
    }
}
