/*
 * Rewrites parsed SELECT statements and merges the two halves of a UNION for the connector.
 * OverClauseRewriter turns aggregate columns that carry an OVER (PARTITION BY ...) clause into
 * inner joins against grouped copies of the same query. CrossApplyRewriter replaces a table's
 * CROSS APPLY chain with a chain of inner-joined one-column subqueries, each calling a table
 * function. Both rewriters override RewriteQuery and return null for cases they do not handle.
 * UnionResultSet runs both halves of a UNION or UNION ALL, merges their column metadata, then
 * streams all top rows before the bottom rows, dropping repeats for UNION.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector
{

    /// <summary>
    /// Handles OVER clauses only when they hold a plain PARTITION BY of columns, with no ORDER BY
    /// and no frame. Each such column is computed by its own grouped subquery, which is joined back
    /// to the outer query on the partition columns.
    /// </summary>
    internal sealed class OverClauseRewriter : SqlRewriterBase
    {

        public OverClauseRewriter(IDataStatement statement, IFunctionResolver resolver) : base(statement, resolver)
        {
        }

        /// <summary>
        /// Gives null when there is no OVER column, or when any OVER column is not an aggregate or
        /// uses ORDER BY, a frame or a non-column partition. Otherwise it returns a clone of the
        /// query whose OVER columns read from joined partition tables.
        /// </summary>
        protected override SqlQueryStatement RewriteQuery(IDataStatement statement)
        {
            SqlQueryStatement query = statement.GetQuery().GetQuery().GetSelect();
            if (query is SqlSelectStatement)
            {
                SqlCollection<SqlColumn> columns = query.GetColumns();
                // Stays null until a formula column with an OVER clause is found, so null later
                // means there is nothing to rewrite.
                ItemList<SqlFormulaColumn> overColumns = null;
                foreach (SqlColumn column in columns)
                {
                    if (column is SqlFormulaColumn)
                    {
                        SqlFormulaColumn formula = (SqlFormulaColumn)column;
                        SqlOverClause over = formula.GetOverClause();
                        if (over == null)
                        {
                            continue;
                        }
                        if (overColumns == null)
                        {
                            overColumns = new ItemList<SqlFormulaColumn>();
                        }
                        // A single non-aggregate OVER column makes the whole query unhandled, even
                        // if other OVER columns could be rewritten.
                        if (!IdentifierChecks.IsAggregateName(formula.GetColumnName()))
                        {
                            return null;
                        }
                        overColumns.Add(formula);
                    }
                }
                if (overColumns == null)
                {
                    return null;
                }
                // GROUP BY together with OVER throws, unlike the other unsupported cases, which
                // return null.
                SqlCollection<SqlExpression> groupBy = query.GetGroupBy();
                if (groupBy != null && groupBy.Size() > 0)
                {
                    throw new System.Exception("Cannot use GROUP BY in a query containing OVER clause.");
                }
                // The rewritten query is a clone, so the original query object is left as it was;
                // newColumns is the clone's own column list and is edited in place below.
                SqlSelectStatement rewritten = (SqlSelectStatement)query.Clone();
                SqlCollection<SqlColumn> newColumns = rewritten.GetColumns();
                ItemList<SqlTable> partitionTables = new ItemList<SqlTable>();
                ItemList<SqlConditionNode> joinConditions = new ItemList<SqlConditionNode>();
                using (ItemEnumerator<SqlFormulaColumn> overIterator = overColumns.GetIterator())
                {
                    while (overIterator.MoveNext())
                    {
                        SqlFormulaColumn formula = overIterator.Current;
                        SqlOverClause over = formula.GetOverClause();
                        SqlCollection<SqlExpression> partition = over.GetPartitionClause();
                        SqlCollection<SqlOrderSpec> order = over.GetOrderClause();
                        // The checks on ORDER BY, the frame and the partition expressions can fail
                        // after earlier OVER columns were processed. Returning null then drops the
                        // partly built rewrite.
                        if (order != null && order.Size() > 0)
                        {
                            return null;
                        }
                        SqlFrameClause frame = over.GetFrameClause();
                        if (frame != null)
                        {
                            return null;
                        }
                        string alias = formula.GetAlias();
                        // Each partition table is named after the aggregate and its position, so
                        // two OVER columns using the same aggregate get distinct table aliases.
                        string tableAlias = AliasHelper.Sanitize(formula.GetColumnName()) + "_partition" + partitionTables.GetCount();
                        // The new aggregate gets only the function name, alias and parameters, not
                        // the OVER clause, so the subquery computes a plain grouped aggregate.
                        SqlFormulaColumn aggregate = new SqlFormulaColumn(formula.GetColumnName(), alias, formula.GetParameters());
                        SqlCollection<SqlColumn> subColumns = new SqlCollection<SqlColumn>();
                        subColumns.Add(aggregate);
                        // The subquery is a clone of the original query, with the same tables and
                        // filters. Its columns are swapped for the aggregate, it is grouped by the
                        // partition expressions and its ORDER BY is cleared.
                        SqlSelectStatement subQuery = (SqlSelectStatement)query.Clone();
                        subQuery.SetColumns(subColumns);
                        subQuery.SetGroupByClause(partition, false);
                        subQuery.SetOrderBy(new SqlCollection<SqlOrderSpec>());
                        SqlTable partitionTable = new SqlTable(subQuery, tableAlias, tableAlias);
                        // The OVER column is found by reference in the original list, and the same
                        // index is replaced in the clone's list. This relies on the clone keeping
                        // column order. The replacement reads the aggregate's alias from the
                        // partition table.
                        for (int index = 0; index < columns.Size(); index++)
                        {
                            if (columns.Get(index) == formula)
                            {
                                SqlColumn replacement = new SqlGeneralColumn(partitionTable, alias);
                                newColumns.RemoveAt(index);
                                newColumns.Add(index, replacement);
                                break;
                            }
                        }
                        ItemList<SqlCriteria> criteria = new ItemList<SqlCriteria>();
                        // Each partition column yields an equality between the outer column and
                        // the partition table's column of the same alias. For PARTITION BY a, b
                        // this gives a = P.a and b = P.b.
                        foreach (SqlExpression partitionExpression in partition)
                        {
                            if (!(partitionExpression is SqlColumn))
                            {
                                return null;
                            }
                            SqlColumn outerColumn = (SqlColumn)partitionExpression.Clone();
                            SqlColumn innerColumn = (SqlColumn)partitionExpression.Clone();
                            subColumns.Add(innerColumn);
                            criteria.Add(new SqlCriteria(outerColumn, ComparisonType.EQUAL, new SqlGeneralColumn(partitionTable, outerColumn.GetAlias())));
                        }
                        // An empty PARTITION BY leaves the condition null, so that partition table
                        // is joined with no condition.
                        SqlConditionNode condition = null;
                        if (criteria.GetCount() > 0)
                        {
                            condition = criteria.ItemAt(0);
                            // Folds the criteria into one condition node pair by pair. With three
                            // partition columns, this gives ((c1 AND c2) AND c3).
                            for (int index = 1; index < criteria.GetCount(); index++)
                            {
                                condition = new SqlCondition(condition, SqlLogicalOperator.And, criteria.ItemAt(index));
                            }
                        }
                        partitionTables.Add(partitionTable);
                        joinConditions.Add(condition);
                    }
                }
                // The partition tables are chained from last to first, so the first one is
                // outermost. With P0 and P1, index 1 gives INNER JOIN P1 ON c1, and index 0 wraps
                // it as INNER JOIN P0 ON c0, with P0 carrying the join to P1.
                SqlJoin join = null;
                for (int index = partitionTables.GetCount() - 1; index >= 0; index--)
                {
                    SqlTable joined = TableJoiner.WithJoin(partitionTables.ItemAt(index), join);
                    SqlConditionNode condition = joinConditions.ItemAt(index);
                    join = new SqlJoin(JoinType.INNER, joined, condition);
                }
                // The original FROM tables are rebuilt from the back, and the partition joins are
                // hung off the last table. Each table Ti takes the join type and condition that
                // T(i-1) used to reach it. The order becomes T0, T1, ..., Tn, P0, P1, and so on. A
                // missing join between neighbouring tables aborts with null.
                SqlCollection<SqlTable> tables = rewritten.GetTables();
                bool singleTable = tables.Size() == 1;
                for (int index = tables.Size() - 1; index >= 1; index--)
                {
                    SqlTable joined = TableJoiner.WithJoin(tables.Get(index), join);
                    SqlJoin previousJoin = tables.Get(index - 1).GetJoin();
                    if (previousJoin == null)
                    {
                        return null;
                    }
                    join = new SqlJoin(previousJoin.GetJoinType(), joined, previousJoin.GetCondition());
                }
                SqlTable rootTable = TableJoiner.WithJoin(tables.Get(0), join);
                rewritten.SetColumns(newColumns);
                rewritten.SetTable(rootTable);
                // SetSourceTable is called only when the original query read exactly one table.
                if (singleTable)
                {
                    SetSourceTable(rootTable);
                }
                return rewritten;
            }
            return null;
        }
    }

    /// <summary>
    /// Rewrites CROSS APPLY by turning each applied table function into a subquery table named with
    /// a generated prefix plus a sequence number. The subquery tables are inner-joined after the
    /// base table, in apply order.
    /// </summary>
    internal sealed class CrossApplyRewriter : SqlRewriterBase
    {

        /// <summary>
        /// Recognises the generated apply tables by the name prefix that RewriteTable gives them.
        /// It is false for a null table or a table without a name.
        /// </summary>
        public static bool IsCrossApplyAlias(SqlTable table)
        {
            return table != null && table.GetName() != null && table.GetName().StartsWith("_ca1234567890");
        }

        /// <summary>
        /// Walks the apply chain from its head and qualifies each function's parameters. It pushes
        /// each apply's alias and column names only after qualifying that apply, so an apply sees
        /// the tables in scope before it but not itself. It then rebuilds the chain from its tail.
        /// Trailing applies that already have an alias and column definitions are reused as they
        /// are. From the first one that is not, every earlier apply is rebuilt to link to the new
        /// chain. If nothing changed, the same table object is returned.
        /// </summary>
        private static SqlTable ExpandCrossApply(SqlTable table, TrackingStack<string> aliases, TrackingStack<string[]> columnLists)
        {
            TrackingStack<SqlCrossApply> applies = new TrackingStack<SqlCrossApply>();
            SqlCrossApply apply = table.GetCrossApply();
            while (apply != null)
            {
                applies.Push(apply);
                QualifyParameters(apply.GetTableValuedFunction(), aliases, columnLists);
                // The scope name is the apply alias, or the function name when there is no alias.
                aliases.Push(StringHelpers.IsNullOrEmpty(apply.GetAlias()) ? apply.GetTableValuedFunction().GetColumnName() : apply.GetAlias());
                string[] columnNames = new string[apply.GetColumnDefinitions().Size()];
                for (int index = 0; index < apply.GetColumnDefinitions().Size(); index++)
                {
                    SqlColumnDefinition definition = apply.GetColumnDefinitions().Get(index);
                    columnNames[index] = definition.ColumnName;
                }
                columnLists.Push(columnNames);
                apply = apply.GetCrossApply();
            }
            bool changed = false;
            SqlCrossApply chain = null;
            while (applies.GetCount() > 0)
            {
                apply = applies.Pop();
                SqlCollection<SqlColumnDefinition> definitions = apply.GetColumnDefinitions();
                // Once changed is true, every earlier apply must be rebuilt, because its next link
                // has to point at the rebuilt tail. For A1 -> A2 with A2 lacking an alias, A2 is
                // rebuilt first and then A1.
                if (!changed && !StringHelpers.IsNullOrEmpty(apply.GetAlias()) && definitions.Size() != 0)
                {
                    chain = apply;
                }
                else
                {
                    string alias = apply.GetAlias();
                    // A STRING_SPLIT with no column list gets one column, value, as varchar of
                    // size 2000, added to the apply's own definitions collection.
                    if (definitions.Size() == 0 && StringHelpers.EqualsIgnoreCase(apply.GetTableValuedFunction().GetColumnName(), "STRING_SPLIT"))
                    {
                        SqlColumnDefinition valueDefinition = new SqlColumnDefinition();
                        valueDefinition.ColumnName = "value";
                        valueDefinition.DataType = "varchar";
                        valueDefinition.ColumnSize = "2000";
                        definitions.Add(valueDefinition);
                    }
                    chain = new SqlCrossApply(apply.GetTableValuedFunction(), alias, definitions, chain);
                    changed = true;
                }
                // These pops balance the pushes of the first loop, so the caller's stacks end at
                // the depth they had on entry.
                aliases.Pop();
                columnLists.Pop();
            }
            // The rebuilt table keeps every part of the original except the new apply chain and a
            // null final argument.
            return changed ? new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias(), table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), chain, null) : table;
        }

        /// <summary>
        /// Each parameter is qualified recursively. A changed parameter is removed and reinserted
        /// at the same index, so argument order is kept and the function's own parameter list is
        /// changed in place.
        /// </summary>
        private static void QualifyParameters(SqlFormulaColumn function, TrackingStack<string> aliases, TrackingStack<string[]> columnLists)
        {
            SqlCollection<SqlExpression> parameters = function.GetParameters();
            for (int index = 0; index < parameters.Size(); index++)
            {
                SqlExpression parameter = parameters.Get(index);
                SqlExpression qualified = QualifyExpression(parameter, aliases, columnLists);
                if (parameter != qualified)
                {
                    parameters.RemoveAt(index);
                    parameters.Add(index, qualified);
                }
            }
        }

        /// <summary>
        /// Nested formulas are qualified in place and returned as they are, and wildcards are left
        /// untouched. Only a general column with no table is replaced. It gets an owner table named
        /// by aliases.PeekAt(0).
        /// </summary>
        private static SqlExpression QualifyExpression(SqlExpression expression, TrackingStack<string> aliases, TrackingStack<string[]> columnLists)
        {
            if (expression is SqlFormulaColumn)
            {
                QualifyParameters((SqlFormulaColumn)expression, aliases, columnLists);
            }
            else if (expression is SqlWildcardColumn)
            {
            }
            else if (expression is SqlGeneralColumn)
            {
                SqlGeneralColumn column = (SqlGeneralColumn)expression;
                if (column.GetTable() == null)
                {
                    // When more than one scope is on the stack, an unqualified column is passed to
                    // IdentifierChecks.CheckAmbiguousColumn before it is qualified.
                    if (aliases.GetCount() > 1)
                    {
                        IdentifierChecks.CheckAmbiguousColumn(column.GetColumnName(), null);
                    }
                    SqlTable ownerTable = new SqlTable(aliases.PeekAt(0));
                    column = new SqlGeneralColumn(ownerTable, column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
                    expression = column;
                }
            }
            return expression;
        }

        public CrossApplyRewriter(IDataStatement statement, IFunctionResolver resolver) : base(statement, resolver)
        {
        }

        /// <summary>
        /// Rewrites a table and, recursively, the table it joins to. It returns null when neither
        /// the table nor anything down its join chain has a CROSS APPLY. The scope pushed here is
        /// popped in the finally block, so the stacks stay balanced on return and on throw.
        /// </summary>
        private static SqlTable RewriteTable(SqlTable table, Dialect dialect, SqlCollection<SqlValueExpression> parameters, System.Collections.Generic.HashSet<string> applyAliases, TrackingStack<string> aliases, TrackingStack<string[]> columnLists)
        {
            aliases.Push(table.HasAlias() ? table.GetAlias() : table.GetName());
            columnLists.Push(new string[] { "*" });
            try
            {
                SqlJoin join = table.GetJoin();
                if (join != null)
                {
                    // The join target is rewritten first. If only the join target changed, the
                    // table is copied with the new join and null for its nested join, query, table
                    // function and apply.
                    SqlTable joinedTable = RewriteTable(join.GetTable(), dialect, parameters, applyAliases, aliases, columnLists);
                    if (joinedTable != null)
                    {
                        join = new SqlJoin(join.GetJoinType(), joinedTable, join.GetCondition(), join.IsEach(), join.HasOuter());
                        if (!table.HasCrossApply())
                        {
                            return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias(), join, null, null, null, null, null);
                        }
                    }
                }
                if (!table.HasCrossApply())
                {
                    return null;
                }
                // The clone is expanded so that alias and column fixes do not change the caller's
                // table.
                table = ExpandCrossApply((SqlTable)table.Clone(), aliases, columnLists);
                int sequence = 1;
                TrackingStack<SqlCrossApply> applies = new TrackingStack<SqlCrossApply>();
                SqlCrossApply apply = table.GetCrossApply();
                while (apply != null)
                {
                    applies.Push(apply);
                    apply = apply.GetCrossApply();
                }
                int applyCount = applies.GetCount();
                // Applies are popped from last to first. The last apply wraps the existing join,
                // and each earlier apply wraps the one after it. The result is base -> A1 -> ...
                // -> An -> original join. The last apply gets sequence number 1.
                while (applies.GetCount() > 0)
                {
                    apply = applies.Pop();
                    SqlCollection<SqlExpression> arguments = new SqlCollection<SqlExpression>();
                    SqlFormulaColumn function = (SqlFormulaColumn)apply.GetTableValuedFunction().Clone();
                    string functionName;
                    string alias = apply.GetAlias();
                    if (StringHelpers.IsNullOrEmpty(alias))
                    {
                        // A missing alias is allowed only when the chain holds a single apply.
                        // Given aliases are recorded in lower case in applyAliases.
                        if (applyCount > 1)
                        {
                            throw new System.Exception("Table-valued function '" + function.GetColumnName() + "' in CROSS APPLY clause requires an alias");
                        }
                    }
                    else
                    {
                        applyAliases.Add(alias.ToLower());
                    }
                    SqlCollection<SqlColumnDefinition> definitions = apply.GetColumnDefinitions();
                    // With a column list, the arguments hold OUTPARNUM, then one Pn per output
                    // column, then INPARNUM, the function's parameters and the SQL text of the
                    // apply. For alias s, columns a and b and function f(x), this gives
                    // OUTPARNUM=2, P1="s.a", P2="s.b", INPARNUM=1, x, CA=text.
                    if (definitions.Size() > 0)
                    {
                        arguments.Add(new SqlConstantColumn("OUTPARNUM", new SqlValueExpression(new SqlValue(SqlValueType.INT, definitions.Size()))));
                        for (int index = 0; index < definitions.Size(); index++)
                        {
                            SqlColumnDefinition definition = definitions.Get(index);
                            string outputName = StringHelpers.IsNullOrEmpty(alias) ? definition.ColumnName : alias + "." + definition.ColumnName;
                            arguments.Add(new SqlConstantColumn("P" + (index + 1), new SqlValueExpression(new SqlValue(SqlValueType.STRING, outputName))));
                        }
                        arguments.Add(new SqlConstantColumn("INPARNUM", new SqlValueExpression(new SqlValue(SqlValueType.INT, function.GetParameters().Size()))));
                        foreach (SqlExpression parameter in function.GetParameters())
                        {
                            arguments.Add((SqlExpression)parameter.Clone());
                        }
                        // The apply text is built from a copy with no next link, so CA describes
                        // only this one apply. A null text throws.
                        SqlCrossApply standalone = new SqlCrossApply(apply.GetTableValuedFunction(), apply.GetAlias(), apply.GetColumnDefinitions(), (SqlCrossApply)null);
                        string applyText = SqlBuilder.CreateBuilder().BuildCrossApply(standalone);
                        if (applyText == null)
                        {
                            throw new System.Exception(CrossApplyTableSource.ErrorMessage);
                        }
                        arguments.Add(new SqlConstantColumn("CA", new SqlValueExpression(new SqlValue(SqlValueType.STRING, applyText))));
                        functionName = CrossApplyTableSource.TableValueCode;
                    }
                    else
                    {
                        // Without a column list, the cloned function itself is the single argument
                        // of the table-function call.
                        arguments.Add(function);
                        functionName = ValueFunctionNames.TableFunction;
                    }
                    SqlFormulaColumn sourceFunction = new SqlFormulaColumn(functionName, function.GetAlias(), arguments);
                    SqlCollection<SqlColumn> selectColumns = new SqlCollection<SqlColumn>();
                    selectColumns.Add(sourceFunction);
                    // Each apply becomes a one-column SELECT from #DUMMY, aliased like the apply.
                    // It shares the outer query's parameter list.
                    SqlSelectStatement select = new MockedQuery(new SqlSelectStatement(dialect), false, false);
                    select.SetParameterList(parameters);
                    select.SetColumns(selectColumns);
                    select.SetTable(new SqlTable("#DUMMY", alias));
                    // The generated table joins to the previous join with an inner join and a null
                    // condition.
                    SqlTable applyTable = new SqlTable(null, null, "_ca1234567890" + sequence++, alias, join, null, select, null, null, null);
                    join = new SqlJoin(JoinType.INNER, applyTable, null);
                }
                return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), table.GetAlias(), join, null, null, null, null, null);
            }
            finally
            {
                aliases.Pop();
                columnLists.Pop();
            }
        }

        /// <summary>
        /// Returns a clone of the query with its table replaced by the rewritten join chain, or
        /// null when there is no CROSS APPLY anywhere in the chain. The original table is read from
        /// the query before cloning, and RewriteTable builds new tables rather than editing it.
        /// </summary>
        protected override SqlQueryStatement RewriteQuery(IDataStatement statement)
        {
            SqlQueryStatement query = statement.GetQuery().GetQuery().GetSelect();
            if (!(query is SqlSelectStatement))
            {
                return null;
            }
            SqlTable table = query.GetTable();
            System.Collections.Generic.HashSet<string> applyAliases = new System.Collections.Generic.HashSet<string>();
            TrackingStack<string> aliases = new TrackingStack<string>();
            TrackingStack<string[]> columnLists = new TrackingStack<string[]>();
            query = (SqlQueryStatement)query.Clone();
            SqlTable rewrittenTable = RewriteTable(table, query.GetDialectProcessor(), query.GetParameterList(), applyAliases, aliases, columnLists);
            if (rewrittenTable == null)
            {
                return null;
            }
            query.SetTable(rewrittenTable);
            return query;
        }

        /// <summary>
        /// Whatever flag the caller passes, the base plan is always created with false.
        /// </summary>
        protected override ResultPlan CreateQueryPlan(ConnectionContext context, DataStatement statement, bool flag)
        {
            return base.CreateQueryPlan(context, statement, false);
        }
    }

    /// <summary>
    /// Streams a UNION or UNION ALL as one result. The top query's rows come first, then the bottom
    /// query's rows, with the bottom values converted to the top column types. ExecutePushedQuery
    /// must run before ReadMetadata, and ReadMetadata before reading rows, because each step uses
    /// fields set by the one before.
    /// </summary>
    internal class UnionResultSet : PushedQueryReader
    {
        private IResultSet topResults;
        private IResultSet bottomResults;
        private SqlQueryStatement topQuery;
        private SqlQueryStatement bottomQuery;
        /// <summary>
        /// Non-null only for UNION. Because it uses the structural comparer, two object[] keys
        /// match when their elements are equal, not when they are the same array.
        /// </summary>
        private System.Collections.Hashtable seenRows;
        private ColumnInfo[] topColumns;
        private ColumnInfo[] bottomColumns;
        /// <summary>
        /// True while bottom rows may still be read. It becomes false once the bottom cursor is
        /// used up, so Next is not called on it again.
        /// </summary>
        private bool readingBottom = true;
        private ConnectionSettings3 settings;
        /// <summary>
        /// Maps lower-case aliases and names to the merged column info. MergeMetadata fills it and
        /// RegisterTable uses it.
        /// </summary>
        private CacheDictionary<string, ItemList<ColumnInfo>> columnMap = new CacheDictionary<string, ItemList<ColumnInfo>>();

        internal UnionResultSet(IDataAccess dataAccess, ConnectionContext context, SqlSelectUnionStatement union, JoinType joinType, ExecutionContext2 executionContext) : base(dataAccess, context, union.GetLeft().GetTable(), joinType, executionContext)
        {
            UnionType unionType = union.GetUnionType();
            // EXCEPT and INTERSECT throw. Any other union type that is not UNION leaves seenRows
            // null, which turns off duplicate removal.
            if (unionType == UnionType.EXCEPT || unionType == UnionType.INTERSECT)
            {
                throw new System.Exception(unionType + " is not supported.");
            }
            if (unionType == UnionType.UNION)
            {
                seenRows = new System.Collections.Hashtable(System.Collections.StructuralComparisons.StructuralEqualityComparer);
            }
            topQuery = union.GetLeft();
            bottomQuery = union.GetRight();
            settings = context.GetConnection().GetSettings();
        }

        /// <summary>
        /// The base class closes the result set it was given, and the bottom results, held only in
        /// this class, are closed here too.
        /// </summary>
        protected override void CloseResultSet(IResultSet resultSet)
        {
            base.CloseResultSet(resultSet);
            if (bottomResults != null)
            {
                bottomResults.Close();
            }
        }

        /// <summary>
        /// Runs the top query and then the bottom one. Each run is wrapped in trace enter and exit
        /// calls that record any exception before rethrowing it. Only the top results are returned;
        /// the bottom results stay in a field for later reads.
        /// </summary>
        protected override IResultSet ExecutePushedQuery(CommandContext command, SqlTable table, ColumnInfo[] columns, ReaderRequest request, int mode)
        {
            System.Exception error = null;
            try
            {
                ExecutionModel.TraceEnter("*** Executing top union query *** ");
                topResults = ExecuteQueryStatement(topQuery, request, mode, command);
            }
            catch (System.Exception ex)
            {
                error = ex;
                throw;
            }
            finally
            {
                ExecutionModel.TraceExit(error, topResults);
            }
            // In the default fetch mode, when both halves read a table of the same name (ignoring
            // case), the bottom query runs with mode 2.
            if (FetchOptions.IsDefaultMode(mode))
            {
                SqlTable topTable = topQuery.GetTable();
                SqlTable bottomTable = bottomQuery.GetTable();
                if (StringHelpers.EqualsIgnoreCase(topTable.GetName(), bottomTable.GetName()))
                {
                    mode = 2;
                }
            }
            try
            {
                ExecutionModel.TraceEnter("*** Executing bottom union query *** ");
                bottomResults = ExecuteQueryStatement(bottomQuery, request, mode, command);
            }
            catch (System.Exception ex)
            {
                error = ex;
                throw;
            }
            finally
            {
                ExecutionModel.TraceExit(error, bottomResults);
            }
            return topResults;
        }

        /// <summary>
        /// The bottom metadata is read straight from bottomResults, so the bottom query must
        /// already have run. The top columns are returned to the caller.
        /// </summary>
        protected override ColumnInfo[] ReadMetadata(IResultSet resultSet, CommandContext command)
        {
            topColumns = base.ReadMetadata(resultSet, command);
            bottomColumns = bottomResults.GetMetadata();
            MergeMetadata();
            return topColumns;
        }

        /// <summary>
        /// The two halves must have the same number of columns, or this throws. Each top column's
        /// size may be widened from the bottom column. Both maps are keyed in lower case.
        /// </summary>
        private void MergeMetadata()
        {
            if (topColumns.Length != bottomColumns.Length)
            {
                string message = "Queries combined using a UNION must have an equal number of items in their target lists. Top query items: {0}. Bottom query items: {1}";
                throw new System.Exception(string.Format(message, topColumns.Length, bottomColumns.Length));
            }
            CacheDictionary<string, ItemList<ColumnInfo>> nameMap = new CacheDictionary<string, ItemList<ColumnInfo>>();
            for (int index = 0; index < topColumns.Length; index++)
            {
                ColumnInfo topColumn = topColumns[index];
                ColumnInfo bottomColumn = bottomColumns[index];
                ColumnInfo merged = topColumn;
                int topSize = topColumn.GetColumnSize();
                int bottomSize = bottomColumn.GetColumnSize();
                // When the top size is not negative, it takes the bottom size if the bottom is
                // larger or negative. Top 10 and bottom 50 give 50. Top 10 and bottom -1 give -1.
                // A negative top size is kept.
                if (topSize >= 0 && (topSize < bottomSize || bottomSize < 0))
                {
                    topSize = bottomSize;
                    merged = new MetaInfo(merged.GetOrdinal(), merged.GetCatalogName(), merged.GetSchemaName(), merged.GetTableName(), merged.GetTableAlias(), merged.GetColumnName(), merged.GetColumnAlias(), merged.GetDataType(), 0, topSize, merged.GetPrecision(), merged.GetScale(), merged.GetIsDbGenerated(), merged.GetIsOwnedByDB(), merged.GetIsHidden(), merged.GetIsNullable(), merged.GetIsReadonly(), merged.GetIsKey(), merged.GetIsAutoIncrement(), merged.GetDescription(), merged.GetReference(), InfoUtilities.CloneExtraInfo(merged));
                }
                // The key is the alias, or the column name when there is no alias. A name that
                // differs from the alias goes into nameMap, keeping only the first column with
                // that name.
                string name = merged.GetColumnName();
                string alias = merged.GetColumnAlias();
                if (StringHelpers.IsNullOrEmpty(alias))
                {
                    alias = name;
                }
                alias = alias.ToLower();
                name = name.ToLower();
                AddColumn(columnMap, alias, merged, true);
                if (!StringHelpers.EqualsIgnoreCase(name, alias))
                {
                    AddColumn(nameMap, name, merged, false);
                }
            }
            // Name keys are added only where no alias uses the same key, so aliases win. For
            // column id with alias userid, both userid and id resolve to it unless another column
            // is aliased id.
            foreach (string name in nameMap.GetKeys())
            {
                if (!(columnMap.ContainsKey(name)))
                {
                    columnMap.Put(name, nameMap.Get(name));
                }
            }
        }

        /// <summary>
        /// When allowMultiple is false, the first entry for a key is kept and later ones are
        /// ignored. When it is true, a column is appended unless an entry with the same name and
        /// alias (ignoring case) is already listed.
        /// </summary>
        private void AddColumn(CacheDictionary<string, ItemList<ColumnInfo>> map, string key, ColumnInfo column, bool allowMultiple)
        {
            ItemList<ColumnInfo> entries;
            if (map.ContainsKey(key))
            {
                if (!allowMultiple)
                {
                    return;
                }
                entries = map.Get(key);
                using (ItemEnumerator<ColumnInfo> entryIterator = entries.GetIterator())
                {
                    while (entryIterator.MoveNext())
                    {
                        ColumnInfo existing = entryIterator.Current;
                        if (StringHelpers.EqualsIgnoreCase(existing.GetColumnName(), column.GetColumnName()) && StringHelpers.EqualsIgnoreCase(existing.GetColumnAlias(), column.GetColumnAlias()))
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                entries = new ItemList<ColumnInfo>();
                map.Put(key, entries);
            }
            entries.Add(column);
        }

        /// <summary>
        /// Registers the single union table with the merged column map, so lookups by alias or name
        /// reach the merged info.
        /// </summary>
        protected override void RegisterTable(SqlTable table, CommandContext command, ColumnInfo[] columns)
        {
            ItemList<SqlTable> tables = new ItemList<SqlTable>();
            tables.Add(table);
            command.RegisterColumns(false, false, tables, columnMap, columns, 0);
        }

        /// <summary>
        /// Rewinding also moves the bottom cursor to before its first row and clears the seen
        /// rows; otherwise a second pass would skip every row as a duplicate.
        /// </summary>
        protected override void RewindToFirstRow(IResultSet resultSet)
        {
            base.RewindToFirstRow(resultSet);
            bottomResults.Absolute(CursorResultSet.Unpositioned);
            readingBottom = true;
            if (seenRows != null)
            {
                seenRows.Clear();
            }
        }

        /// <summary>
        /// Returns the next top row while one exists. After that it fills the request with the next
        /// bottom row, or returns null once the bottom is used up. Bottom values are coerced to the
        /// top types and added by index, which relies on the equal column counts checked in
        /// MergeMetadata.
        /// </summary>
        private ReaderRequest ReadNextRow(IResultSet resultSet, ReaderRequest request)
        {
            ReaderRequest row = base.ReadRow(resultSet, request);
            if (row != null)
            {
                return row;
            }
            else if (!(readingBottom && bottomResults.Next()))
            {
                readingBottom = false;
                return null;
            }
            int columnCount = bottomResults.GetColumnCount();
            for (int index = 0; index < columnCount; index++)
            {
                request.AddValue(new RowValue(CoerceValue(index, bottomResults.GetValue(index)), topColumns[index].GetDataType(), ShouldUseRsbTime()));
            }
            return request;
        }

        /// <summary>
        /// Runs UNION de-duplication: it keeps reading until it gets a row whose values have not
        /// been seen yet, or input runs out. When seenRows is null (UNION ALL), the first row read
        /// is returned unchanged.
        /// </summary>
        protected override ReaderRequest ReadRow(IResultSet resultSet, ReaderRequest request)
        {
            ReaderRequest row;
            object[] hash;
            do
            {
                // The request is cleared on each pass, so values from a skipped duplicate row are
                // not kept.
                request.Clear();
                row = ReadNextRow(resultSet, request);
                if (row == null || seenRows == null)
                {
                    return row;
                }
                hash = GetRowHash(row);
            }
            while (seenRows.ContainsKey(hash));
            // Only a row that passes the check is recorded, so a later equal row from either half
            // is skipped.
            seenRows[hash] = null;
            return row;
        }

        /// <summary>
        /// When the data types match, the value passes through unchanged. Otherwise it is turned
        /// into a plain value and converted to the top column's type and scale.
        /// </summary>
        private object CoerceValue(int index, object value)
        {
            object result;
            if (topColumns[index].GetDataType() == bottomColumns[index].GetDataType())
            {
                result = value;
            }
            else
            {
                result = settings.ConvertTo(settings.ToPlainValue(value), topColumns[index].GetDataType(), topColumns[index].GetScale());
            }
            return result;
        }

        // The row's values, which seenRows compares one by one.
        private object[] GetRowHash(ReaderRequest row)
        {
            object[] values = new object[row.GetCount()];
            for (int index = 0; index < values.Length; index++)
            {
                // These values are read after coercion, so a top row and a bottom row whose
                // converted values match count as duplicates.
                values[index] = row.ItemAt(index).GetValue();
            }
            return values;
        }

        /// <summary>
        /// The watcher is added to both cursors, so paging on the bottom query is also reported.
        /// </summary>
        protected override void RegisterNextPageWatcher(IResultSet resultSet, INextPageWatcher watcher)
        {
            resultSet.AddNextPageWatcher(watcher);
            if (bottomResults != null)
            {
                bottomResults.AddNextPageWatcher(watcher);
            }
        }
    }

}
