/*
 * Replaces wildcard columns in parsed SELECT statements with explicit column lists, by three
 * routes. BindConnection hands a clone of the parser to WildcardExpander, which resolves each
 * wildcard through a StatementAnalyzer and gathers columns with ColumnCollector.
 * ExpandWildcardColumns expands against the metadata of a result set. Rewrite and RewriteParser
 * expand against a ColumnGroup cache keyed by table name: RewriteTable builds a per-statement map
 * from alias to columns, and RewriteQuery splices that map into the select list. For the last two
 * routes, ContainsAsterisk and its helpers search unions, nested and joined tables, and WHERE or
 * HAVING subqueries, and a statement without a wildcard comes back as the same object.
 */
using System.Linq;
using EvdeFen.Sql;

namespace DevOpsConnector {
    internal sealed class QueryRewriter {
        /// <summary>
        /// A null advisor returns sqlParser itself. Otherwise the expander works on a clone, and
        /// that clone is returned whatever Modify's bool result says.
        /// </summary>
        public static SqlParser BindConnection(SqlParser sqlParser, StatementBase advisor) {
            StatementAnalyzer sqlContext;
            WildcardExpander aggregator;
            SqlParser result;

            if (advisor == null) {
                result = sqlParser;
                return result;

            }

            // The analyzer is built without a statement; WildcardExpander.Modify sets one before
            // the walk starts.
            sqlContext = new StatementAnalyzer(advisor.requestContext, null);

            aggregator = new WildcardExpander(sqlContext);
            result = (SqlParser)sqlParser.Clone();
            aggregator.Modify(result);

            return result;
        }

        /// <summary>
        /// The result is decided by reference comparison. ExpandStatementWildcards hands back the
        /// very object it was given when there is nothing to expand, and in that case the caller's
        /// parser is returned. Otherwise a new SELECT parser pairs the original SQL text with the
        /// rewritten statement.
        /// </summary>
        public static SqlParser ExpandWildcardColumns(SqlParser sqlParser, IResultSet resultSet) {
            SqlQueryStatement stmt = ExpandStatementWildcards(sqlParser.GetSelect(), resultSet);

            SqlParser result;
            if (stmt != sqlParser.GetSelect()) {
                result = new SqlParser(sqlParser.GetOriginal(), stmt, StatementType.SELECT);

            } else {
                result = sqlParser;
            }

            return result;
        }
        /// <summary>
        /// Null or wildcard-free statements come back unchanged. Unions are rebuilt with each side
        /// expanded separately and the union type copied. Past the union branch the statement must
        /// be a SqlSelectStatement, since ContainsAsterisk returns false for every other kind.
        /// </summary>
        private static SqlQueryStatement ExpandStatementWildcards(SqlQueryStatement sqlStatement, IResultSet resultSet) {
            ColumnInfo[] metadata;
            SqlSelectStatement selectStmt;
            SqlCollection<SqlColumn> select;
            SqlQueryStatement result;

            if (sqlStatement == null || !ContainsAsterisk(sqlStatement)) {
                result = sqlStatement;
                return result;
            }

            if (sqlStatement is SqlSelectUnionStatement) {
                var unionStmt = (SqlSelectUnionStatement)sqlStatement;
                var newUnion = new SqlSelectUnionStatement(ExpandStatementWildcards(unionStmt.GetLeft(), resultSet), unionStmt.GetDialectProcessor());
                newUnion.SetUnionType(unionStmt.GetUnionType());
                newUnion.SetRight(ExpandStatementWildcards(unionStmt.GetRight(), resultSet));
                result = newUnion;
                return result;
            }

            selectStmt = (SqlSelectStatement)sqlStatement;
            select = selectStmt.GetColumns();

            // Working on a copy lets the loop remove and insert entries without touching the
            // collection that GetColumns returned.
            var selectCollection = new SqlCollection<SqlColumn>();
            foreach (var column in select) {
                selectCollection.Add(column);
            }
            var loopEnds = selectCollection.Size();
            // The index advances by hand, and loopEnds follows every removal and insertion so the
            // bound tracks the list's current size. An unqualified * is replaced in place by one
            // qualified wildcard per table from SqlUtilities.GetTables. The continue leaves the
            // index unchanged, so those wildcards are expanded on the next passes. Example: [*]
            // over tables a and b becomes [a.*, b.*], and loopEnds goes 1, 0, 1, 2. If no tables
            // are returned, the * is simply removed.
            for (var selectCollectionIdx = 0; selectCollectionIdx < loopEnds; ) {
                // Modify "*" to support perforamnceing the query locally
                SqlColumn col = selectCollection.Get(selectCollectionIdx);
                if(col is SqlWildcardColumn == false) {
                    selectCollectionIdx++;
                } else {
                    SqlTable selectTable = col.GetTable();
                    if(selectTable == null) {
                        SqlCollection<SqlTable> fromTables = SqlUtilities.GetTables(selectStmt, new TableMatcher());
                        selectCollection.RemoveAt(selectCollectionIdx);
                        loopEnds--;
                        for (var j = 0; j < fromTables.Size(); j++) {
                            selectCollection.Add(selectCollectionIdx + j, new SqlWildcardColumn(fromTables.Get(j)));
                            loopEnds++;
                        }
                        continue;
                    }

                    // For a qualified wildcard, a metadata column qualifies when its table alias,
                    // or its table name when the alias is null, matches the wildcard table's alias
                    // by StringUtil.yr.
                    var tableAlias = selectTable.GetAlias();
                    // Keeps only the first metadata column for each column alias-or-name (compared
                    // with StringUtil.yr), in metadata order, so repeated names appear once.
                    ItemList<ColumnInfo> columnCache = new ItemList<ColumnInfo>();
                    metadata = resultSet.GetMetadata();
                    for (var i = 0; i < metadata.Length; i++) {
                        ColumnInfo col2 = metadata[i];
                        var otherTableAlias = col2.GetTableAlias() != null ? col2.GetTableAlias() : col2.GetTableName();
                        if (!StringUtil.yr(tableAlias, otherTableAlias)) {
                            continue;
                        }

                        var found = false;
                        using (ItemEnumerator<ColumnInfo> iterator = columnCache.GetIterator()) {
                            while (iterator.MoveNext()) {
                                ColumnInfo col3 = iterator.get_Current();
                                var columnAlias = col3.GetColumnAlias() != null ? col3.GetColumnAlias() : col3.GetColumnName();
                                var otherColumnAlias = col2.GetColumnAlias() != null ? col2.GetColumnAlias() : col2.GetColumnName();
                                if (StringUtil.yr(columnAlias, otherColumnAlias)) {
                                    found = true;
                                    break;
                                }
                            }
                        }
                        if (!found) {
                            columnCache.Add(col2);
                        }
                    }

                    // With no matching metadata, the wildcard stays in the list as written and the
                    // loop moves on.
                    if (columnCache.GetCount() == 0) {
                        selectCollectionIdx++;
                        continue;
                    }

                    // The wildcard is swapped for one SqlGeneralColumn per kept column, each bound
                    // to the wildcard's own table, and the index then skips past them. Example:
                    // [a.*, x] with kept columns id and name becomes [a.id, a.name, x]. loopEnds
                    // goes 2, 1, 3, and the index jumps from 0 to 2, landing on x.
                    loopEnds--;
                    selectCollection.RemoveAt(selectCollectionIdx);                  
                    for (var j = 0; j < columnCache.GetCount(); j++) {
                        ColumnInfo otherCol = columnCache.ItemAt(j);
                        selectCollection.Add(selectCollectionIdx + j, new SqlGeneralColumn(selectTable, otherCol.GetColumnAlias() != null ? otherCol.GetColumnAlias() : otherCol.GetColumnName()));
                        loopEnds++;
                    }
                    selectCollectionIdx += columnCache.GetCount();
                }
            }

            // Every clause except the column list is carried over from the old statement.
            selectStmt = new SqlSelectStatement(selectCollection, selectStmt.GetHavingClause(), selectStmt.GetCriteria(), selectStmt.GetOrderBy(), selectStmt.GetGroupBy(), selectStmt.GetEachGroupBy(), selectStmt.GetTables(), selectStmt.GetParameterList(), selectStmt.GetFromLast(), selectStmt.GetLimitExpr(), selectStmt.GetOffsetExpr(), selectStmt.IsDistinct(), selectStmt.GetDialectProcessor());
            selectStmt.SetOption(selectStmt.GetOption());
            result = selectStmt;

            return result;
        }

        /// <summary>
        /// Exact metadata mode is always on here, so RewriteTable skips cache entries flagged as
        /// pseudo columns.
        /// </summary>
        public static SqlParser Rewrite(SqlParser sqlParser, CacheDictionary<string, ColumnGroup> columnCache, StatementBase advisor) {
            return RewriteParser(sqlParser, columnCache, advisor, true);
        }
        /// <summary>
        /// The new parser keeps the original SQL text and the input's statement type. When the
        /// select is null or has no wildcard, sqlParser itself is returned.
        /// </summary>
        public static SqlParser RewriteParser(SqlParser sqlParser, CacheDictionary<string, ColumnGroup> columnCache, StatementBase advisor, bool isExactMetadataMode) {
            SqlQueryStatement stmt;

            SqlParser result;
            if (sqlParser.GetSelect() != null && ContainsAsterisk(sqlParser.GetSelect())) {
                stmt = RewriteQuery(sqlParser.GetSelect(), columnCache, advisor, isExactMetadataMode);
                result = new SqlParser(sqlParser.GetOriginal(), stmt, sqlParser.GetStatementType());

            } else {
                result = sqlParser;
            }

            return result;
        }
        /// <summary>
        /// A union counts as containing a wildcard when either side does. Any statement that is
        /// neither a select nor a union yields false.
        /// </summary>
        private static bool ContainsAsterisk(SqlQueryStatement sqlStatement) {

            bool result;
            if (sqlStatement is SqlSelectStatement) {
                result = SelectContainsAsterisk((SqlSelectStatement)sqlStatement);

            } else if (sqlStatement is SqlSelectUnionStatement) {
                result = ContainsAsterisk(((SqlSelectUnionStatement)sqlStatement).GetLeft()) || ContainsAsterisk(((SqlSelectUnionStatement)sqlStatement).GetRight());

            } else {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks the select list through IsAsteriskQuery, then the table chain from GetTable, then
        /// WHERE, then HAVING, stopping at the first hit.
        /// </summary>
        private static bool SelectContainsAsterisk(SqlSelectStatement selectStmt) {
            bool result;
            var lsc = selectStmt.IsAsteriskQuery();
            if(lsc) {
                result = true;
                return result;
            }

            if (TableContainsAsterisk(selectStmt.GetTable())) {
                result = true;
                return result;
            }
            if (ConditionContainsAsterisk(selectStmt.GetCriteria())) {
                result = true;
                return result;
            }
            if (ConditionContainsAsterisk(selectStmt.GetHavingClause())) {
                result = true;
                return result;
            }

            result = false;
            return result;
        }

        /// <summary>
        /// A null table yields false. A nested query is searched first, and only when it has no
        /// wildcard is the join chain walked. Each joined table is checked recursively, which also
        /// walks its own joins, until one reports a wildcard.
        /// </summary>
        private static bool TableContainsAsterisk(SqlTable table) {
            var foundSelect = false;
            var t = table;
            SqlTable resetTable;

            if (table != null) {
                if (t.IsNestedQueryTable()) {
                    foundSelect = ContainsAsterisk(t.GetQuery());
                }
                if (!foundSelect) {
                    while (t.HasJoin()) {
                        resetTable = t.GetJoin().GetTable();
                        foundSelect = TableContainsAsterisk(resetTable);
                        if (foundSelect) {
                            break;
                        }
                        t = resetTable;
                    }
                }
            }
            
            return foundSelect;
        }
        /// <summary>
        /// Only a condition that is itself an EXISTS or IN-select node has its subquery searched.
        /// Any other node, including null, gives false.
        /// </summary>
        private static bool ConditionContainsAsterisk(SqlConditionNode condition) {
            var foundSelect = false;
            if (condition is SqlConditionExists) {
                SqlConditionExists conditionExists = (SqlConditionExists)condition;
                foundSelect = ContainsAsterisk(conditionExists.GetSubQuery());
            } else if (condition is SqlConditionInSelect) {
                SqlConditionInSelect conditionInSelect = (SqlConditionInSelect)condition;
                foundSelect = ContainsAsterisk(conditionInSelect.GetRightQuery());
            }


            return foundSelect;
        }

        /// <summary>
        /// For one table and everything joined to it, adds alias-to-columns entries to tableCache
        /// and appends those aliases to tableAliases in order; RewriteQuery later reads both to
        /// expand wildcards. Returns the table, rebuilt when its query or join was rewritten. A
        /// nested join matters only through the entries its recursive call adds, since that call's
        /// returned table is not used. A regular table whose name key is missing from columnCache
        /// adds no entry, so wildcards on it stay unexpanded.
        /// </summary>
        private static SqlTable RewriteTable(SqlTable t, CacheDictionary<string, ColumnGroup> columnCache, StatementBase advisor, CacheDictionary<string, SqlCollection<SqlColumn>> tableCache, ItemList<string> tableAliases, bool isExactMetadataMode) {

            SqlTable result = t;
            if (t.IsNestedQueryTable()) {
                // Nested select
                SqlQueryStatement query = t.GetQuery();
                // The subquery is rewritten first, so the columns cached for its alias come from
                // its already expanded select list.
                query = RewriteQuery(query, columnCache, advisor, isExactMetadataMode); // recurse down
                string tableAlias = StringUtil.Tj(t.GetAlias());

                // Add the names of the reslting columns from the select to cache
                SqlCollection<SqlColumn> cols = new SqlCollection<SqlColumn>();
                // Each subquery column is cached under the outer table's alias, named by the
                // column's own alias, so t.* over a derived table expands to the subquery's output
                // names.
                foreach (var col in query.GetColumns()) {
                    SqlTable temp = new SqlTable(result.GetAlias());
                    cols.Add(new SqlGeneralColumn(temp, col.GetAlias()));
                }

                tableAliases.Add(tableAlias);
                tableCache.c(tableAlias, cols);
                // The rebuilt table drops catalog and schema and carries the rewritten query;
                // every other part comes from t.
                result = new SqlTable(null, null, t.GetName(), t.GetAlias(), t.GetJoin(), t.GetNestedJoin(), query, t.GetTableValueFunction(), t.GetCrossApply(), t.GetPivot());

            } else if (t.IsNestedJoinTable()) {
                // Nested join
                RewriteTable(t.GetNestedJoin(), columnCache, advisor, tableCache, tableAliases, isExactMetadataMode);
            } else {
                // Regular Table (This is the end of the recursion - Base case)
                string tableName = StringUtil.Tj(t.GetName());

                //check advisor
                if (null == columnCache) {
                    // columnCache is a parameter, so this fallback to the advisor's cache reaches
                    // only the rest of this call and the join recursion below.
                    if (advisor != null) {
                        columnCache = advisor.GetColumnCache();
                    }
                }

                //check table whitelist
                if (columnCache != null && columnCache.ContainsKey(tableName)) {

                    // For each index below table.y(), the qualifier is chosen in three steps. It
                    // starts as the InternalTableName value, or table.X(i) when StringUtil.QL
                    // holds for that value. It becomes t's name when it matches the lookup key. It
                    // becomes t's alias whenever t has one, which overrides both; for example,
                    // FROM orders o qualifies every column with o. In exact mode, entries whose
                    // IsPseudoColumn matches "true" are skipped. The list is stored under the key
                    // built from t's alias, and t's cross-apply columns are cached after it.
                    ColumnGroup table = (ColumnGroup)(columnCache.P(tableName));
                    SqlCollection<SqlColumn> cacheColumns = new SqlCollection<SqlColumn>();
                    for (var i = 0; i < table.y(); i++) {
                        string internalName = table.xA(i, "InternalTableName");
                        if (isExactMetadataMode && StringUtil.yr(table.xA(i, "IsPseudoColumn"), "true")) {
                            continue;
                        }

                        if (StringUtil.QL(internalName)) {
                            internalName = table.X(i);
                        }

                        if (StringUtil.yr(internalName, tableName)) {
                            internalName = t.GetName();
                        }

                        if (t.HasAlias()) {
                            internalName = t.GetAlias();
                        }

                        SqlGeneralColumn temp = new SqlGeneralColumn(new SqlTable(internalName), (string)table.S(i));
                        cacheColumns.Add(temp);
                    }
                    tableAliases.Add(StringUtil.Tj(t.GetAlias()));
                    tableCache.c(StringUtil.Tj(t.GetAlias()), cacheColumns);

                    CacheCrossApplies(t, tableCache, tableAliases);
                }

            }

            // Cache the joined columns
            if (t.HasJoin()) {
                // The joined table gets its own fresh cache and alias list, which are then merged
                // in. Aliases already in tableCache are skipped, so the first table seen under an
                // alias keeps its columns. The table is rebuilt from result, not t, so a rewritten
                // nested query survives while the join is replaced with one pointing at the
                // rewritten joined table.
                var join = t.GetJoin();
                var joinTable = join.GetTable();
                CacheDictionary<string, SqlCollection<SqlColumn>> joinTableCache = new CacheDictionary<string, SqlCollection<SqlColumn>>();
                ItemList<string> joinTableAliases = new ItemList<string>();

                var resultJoinTable = RewriteTable(joinTable, columnCache, advisor, joinTableCache, joinTableAliases, isExactMetadataMode);
                join = new SqlJoin(join.GetJoinType(), resultJoinTable, join.GetCondition(), join.IsEach(), join.HasOuter());
                result = new SqlTable(result.GetCatalog(), result.GetSchema(), result.GetName(), result.GetAlias(), join, result.GetNestedJoin(), result.GetQuery(), result.GetTableValueFunction(), result.GetCrossApply(), result.GetPivot());

                // Add to table cache
                if (joinTableCache.k() > 0) {
                   
                    using (ItemEnumerator<string> iterator = joinTableAliases.GetIterator()) {
                        while (iterator.MoveNext()) {
                            string joinedTable = iterator.get_Current();
                            SqlCollection<SqlColumn> joinedTableColumns = joinTableCache.P(joinedTable);
                            if (!tableCache.ContainsKey(joinedTable)) {
                                tableCache.c(joinedTable, joinedTableColumns);
                                tableAliases.Add(joinedTable);
                            }
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Walks the chain in which each cross apply links to the next, caching each one in order
        /// until GetCrossApply returns null.
        /// </summary>
        private static void CacheCrossApplies(SqlTable table, CacheDictionary<string, SqlCollection<SqlColumn>> tableCache, ItemList<string> tableAliases) {
            var crossApply = table.GetCrossApply();
            while (crossApply != null) {
                CacheCrossApply(crossApply, tableCache, tableAliases);
                crossApply = crossApply.GetCrossApply();
            }
        }

        /// <summary>
        /// The columns are bound to the pseudo table and named from the column definitions. They
        /// are stored under the cross apply's alias, which also joins tableAliases, so an
        /// unqualified * includes them.
        /// </summary>
        private static void CacheCrossApply(SqlCrossApply crossApplyPredicate, CacheDictionary<string, SqlCollection<SqlColumn>> tableCache, ItemList<string> tableAliases) {
            var pseudoTable = crossApplyPredicate.GetPseudoTable();
            var columns = new SqlCollection<SqlColumn>();
            foreach (var col in crossApplyPredicate.GetColumnDefinitions()) {
                SqlColumn column = new SqlGeneralColumn(pseudoTable, col.ColumnName);
                columns.Add(column);
            }

            tableAliases.Add(StringUtil.Tj(crossApplyPredicate.GetAlias()));
            tableCache.c(StringUtil.Tj(crossApplyPredicate.GetAlias()), columns);
        }

        /// <summary>
        /// Only a select or union that contains a wildcard somewhere is rebuilt; anything else is
        /// returned unchanged. For a select, all tables go through RewriteTable first, so
        /// tableCache is complete before the select list is rebuilt. EXISTS or IN subqueries in
        /// WHERE and HAVING are then rewritten recursively.
        /// </summary>
        private static SqlQueryStatement RewriteQuery(SqlQueryStatement query, CacheDictionary<string, ColumnGroup> columnCache, StatementBase advisor, bool isExactMetadataMode) {

            SqlQueryStatement result;
            if (query is SqlSelectStatement && ContainsAsterisk(query)) {
                var selectStmt = (SqlSelectStatement)query;
                var select = selectStmt.GetColumns();
                var havingClause = selectStmt.GetHavingClause();
                var criteria = selectStmt.GetCriteria();
                
                var orderBy = selectStmt.GetOrderBy();
                var groupBy = selectStmt.GetGroupBy();
                
                var tables = selectStmt.GetTables();
                var parameterList = selectStmt.GetParameterList();
                var fromLast = selectStmt.GetFromLast();
                var limitExpr = selectStmt.GetLimitExpr();
                var offsetExpr = selectStmt.GetOffsetExpr();
                SqlCollection<SqlColumn> newSelect = new SqlCollection<SqlColumn>();
                SqlCollection<SqlTable> newTableCollection = new SqlCollection<SqlTable>();
                CacheDictionary<string, SqlCollection<SqlColumn>> tableCache = new CacheDictionary<string, SqlCollection<SqlColumn>>();
                ItemList<string> tableAliases = new ItemList<string>();

                if (null == columnCache) {
                    if (advisor != null) {
                        columnCache = advisor.GetColumnCache();
                    }
                }

                // Without a usable column cache, from the argument or the advisor, the query is
                // returned as is, and its subqueries are not rewritten either.
                if (columnCache == null || columnCache.k() <= 0)
                {
                    result = query;
                    return result;
                }

                foreach (var tbl in tables) {
                    // Fill the newtable tableCache
                    var newTable = RewriteTable(tbl, columnCache, advisor, tableCache, tableAliases, isExactMetadataMode);
                    // Tables are processed in their listed order, which fixes the order of
                    // tableAliases and so the column order an unqualified * expands to.
                    newTableCollection.Add(newTable);
                }
                

                for (var i = 0; i < select.Size(); i++) {
                    SqlColumn t = select.Get(i);

                    // A qualified wildcard looks up its own alias, and an unqualified one takes
                    // the columns of every cached alias. Other columns, and any wildcard that
                    // cannot be resolved, are copied as they are.
                    if (t is SqlWildcardColumn) {
                        // rebuild columns based on cache columns
                        SqlTable table = t.GetTable();

                        if (table != null) {
                            var tableTemp = StringUtil.Tj(table.GetAlias());

                            if (!tableCache.ContainsKey(tableTemp)) {
                                // Fixes TableKeys not being resolve prior to not lastquery optimization.
                                tableTemp = StringUtil.Tj(selectStmt.GetResolvedTable(tableTemp).GetAlias());
                            }
                            // If neither the written alias nor the alias of the table
                            // GetResolvedTable returns for it is cached, the wildcard stays as
                            // written.
                            if (tableCache.ContainsKey(tableTemp)) {
                                SqlCollection<SqlColumn> cols = tableCache.P(tableTemp);
                                foreach (SqlColumn testCol in cols) {
                                    newSelect.Add(testCol);
                                }
                            } else {
                                newSelect.Add(t);
                            }

                        } else if (tableCache.k() > 0) // Don't expand a wildcard if no table is cached
                        {
                            // Appends the cached columns of each alias in tableAliases order; for
                            // example, FROM a JOIN b gives a's columns, then b's. Tables without a
                            // cache entry contribute nothing, so the * becomes only the columns of
                            // cached tables.
                            using (ItemEnumerator<string> iterator = tableAliases.GetIterator()) {
                                while (iterator.MoveNext()) {
                                    var tempTableAlias = iterator.get_Current();
                                    var lscTableAlias = tempTableAlias;
                                    SqlCollection<SqlColumn> tableColumns = tableCache.P(lscTableAlias);
                                    foreach (SqlColumn testCol in tableColumns) {
                                        newSelect.Add(testCol);
                                    }
                                }
                            }
                        } else {
                            newSelect.Add(t);
                        }
                    } else {
                        newSelect.Add(t);
                    }
                }
                // As in ConditionContainsAsterisk, only a WHERE that is itself EXISTS or IN-select
                // is descended into. The rebuilt IN condition keeps its left side, its ALL flag
                // and its operator.
                if (criteria is SqlConditionExists) {
                    var conditionExists = (SqlConditionExists)criteria;
                    criteria = new SqlConditionExists(RewriteQuery(conditionExists.GetSubQuery(), columnCache, advisor, isExactMetadataMode));
                } else if (criteria is SqlConditionInSelect) {
                    var conditionInSelect = (SqlConditionInSelect)criteria;
                    criteria = new SqlConditionInSelect(conditionInSelect.GetLeft(), RewriteQuery(conditionInSelect.GetRightQuery(), columnCache, advisor, isExactMetadataMode), conditionInSelect.IsAll(), conditionInSelect.GetOperator());
                }

                if (havingClause is SqlConditionExists) {
                    var conditionExists = (SqlConditionExists)havingClause;
                    havingClause = new SqlConditionExists(RewriteQuery(conditionExists.GetSubQuery(), columnCache, advisor, isExactMetadataMode));
                } else if (havingClause is SqlConditionInSelect) {
                    var conditionInSelect = (SqlConditionInSelect)havingClause;
                    havingClause = new SqlConditionInSelect(conditionInSelect.GetLeft(), RewriteQuery(conditionInSelect.GetRightQuery(), columnCache, advisor, isExactMetadataMode), conditionInSelect.IsAll(), conditionInSelect.GetOperator());
                }

                // The statement is rebuilt with the new column and table lists, and its option is
                // copied from the original select.
                var sel = new SqlSelectStatement(newSelect, havingClause, criteria, orderBy, groupBy, selectStmt.GetEachGroupBy(), newTableCollection, parameterList, fromLast, limitExpr, offsetExpr, query.IsDistinct(), query.GetDialectProcessor());
                sel.SetOption(selectStmt.GetOption());
                result = sel;
            } else if (query is SqlSelectUnionStatement && ContainsAsterisk(query)) {
                var unionStmt = (SqlSelectUnionStatement)query;
                var newLeft = RewriteQuery(unionStmt.GetLeft(), columnCache, advisor, isExactMetadataMode);
                var newRight = RewriteQuery(unionStmt.GetRight(), columnCache, advisor, isExactMetadataMode);
                var newUnion = new SqlSelectUnionStatement(newLeft, unionStmt.GetDialectProcessor());
                newUnion.SetUnionType(unionStmt.GetUnionType());
                newUnion.SetRight(newRight);

                result = newUnion;
            } else {
                result = query;
            }

            return result;
        }
        /// <summary>
        /// Used by SqlUtilities.GetTables when an unqualified * is expanded from result-set
        /// metadata. Create builds a fresh SqlTable for each part from name and alias, alias and
        /// nested join, or query and alias, depending on the part type. Accept turns away pivot
        /// parts, and Unwind always returns false.
        /// </summary>
        private sealed class TableMatcher : ITableMatch {
            public SqlTable Create(SqlTable target, TablePartType type) {
                SqlTable result;
                if (TablePartType.SimpleTable == type) {
                    result = new SqlTable(target.GetName(), target.GetAlias());
                } else if (TablePartType.NestedJoin == type) {
                    result = new SqlTable(target.GetAlias(), target.GetNestedJoin());
                } else if (TablePartType.NestedQuery == type) {
                    result = new SqlTable(target.GetQuery(), target.GetAlias());
                } else if (TablePartType.JoinPart == type) {
                    result = new SqlTable(target.GetName(), target.GetAlias());
                } else {
                    result = new SqlTable(target.GetName(), target.GetAlias());
                }
                return result;
            }
            public bool Accept(SqlTable target, TablePartType type) {
                return TablePartType.Pivot != type;
            }
            public bool Unwind(SqlTable target, TablePartType type) {
                return false;
            }
        }
        /// <summary>
        /// Resolves wildcards through the StatementAnalyzer during a SqlModifier walk. The context
        /// always points at the statement whose columns are being visited. For subquery columns and
        /// nested-query tables, a child context set to the inner query is swapped in for the
        /// duration of base.Visit, and the outer one is put back afterwards.
        /// </summary>
        private sealed class WildcardExpander : SqlModifier {
            private StatementAnalyzer context;
            private ColumnCollector collector;

            public WildcardExpander(StatementAnalyzer sqlContext) {
                this.context = sqlContext;
                collector = new ColumnCollector();
            }

            /// <summary>
            /// Each wildcard is replaced by the columns that context.VisitColumn reports to the
            /// collector. Every other item is replaced by its visited version, and a null result
            /// drops it. The original list instance is returned when no item changed by reference
            /// and none was a wildcard, so unchanged subtrees keep their identity.
            /// </summary>
            protected override SqlCollection<F> Visit<F>(SqlCollection<F> list) {
                SqlCollection<F> newList = new SqlCollection<F>();
                var

                modified = false;
                foreach (var item in list) {
                    var newColumn = this._visit<F>(item);
                    if ((object)item != (object)newColumn) {
                        modified = true;
                    }

                    if (item is SqlWildcardColumn) {
                        modified = true;

                        this.context.VisitColumn((SqlColumn)(object)item, collector);
                        SqlCollection<SqlColumn> cols = collector.GetColumns();
                        foreach (SqlColumn testCol in cols) {
                            newList.Add((F)(object)testCol);
                        }
                        // Reset clears the same collection that GetColumns returned, so its items
                        // must be copied into newList before this call.
                        collector.Reset();
                    } else {
                        if (newColumn != null) {
                            newList.Add(newColumn);
                        }
                    }
                }
                return modified ? newList : list;
            }
            protected override SqlColumn Visit(SqlColumn column) {
                SqlColumn result;
                if (column is SqlSubQueryColumn) {
                    SqlSubQueryColumn subQueryColumn = (SqlSubQueryColumn)column;
                    SqlSubQueryExpression subExpr = (SqlSubQueryExpression)subQueryColumn.GetExpr();
                    StatementAnalyzer tmpContext = this.context;
                    // Wildcards inside the subquery must resolve against the subquery itself, so
                    // the child context is pointed at it while base.Visit descends.
                    this.context = this.context.CreateChild();
                    this.context.SetStatement(subExpr.GetQuery());
                    result = base.Visit(column);
                    this.context = tmpContext;
                } else {
                    result = base.Visit(column);
                }

                return result;
            }

            protected override SqlTable Visit(SqlTable table) {
                SqlTable result;

                if (table.IsNestedQueryTable()) {
                    StatementAnalyzer tmpContext = this.context;
                    this.context = this.context.CreateChild();
                    this.context.SetStatement(table.GetQuery());
                    result = base.Visit(table);
                    this.context = tmpContext;
                } else {
                    result = base.Visit(table);
                }

                return result;
            }
            /// <summary>
            /// The statement is set on the context before the walk starts, so the first Visit
            /// already resolves against the top-level statement.
            /// </summary>
            protected override bool Modify(SqlStatement sqlStmt) {
                this.context.SetStatement(sqlStmt);
                return base.Modify(sqlStmt);
            }
        }
        /// <summary>
        /// Holds the columns reported for one wildcard at a time; WildcardExpander reads them and
        /// then calls Reset.
        /// </summary>
        private sealed class ColumnCollector : ColumnVisitor {
            private SqlCollection<SqlColumn> columns;

            public ColumnCollector() {
                columns = new SqlCollection<SqlColumn>();
            }

            public void Reset() {
                columns.Clear();
            }

            public SqlCollection<SqlColumn> GetColumns() {
                return columns;
            }

            /// <summary>
            /// Columns whose IsPseudoColumn matches "true" by StringUtil.yr, and hidden columns,
            /// are left out. The rest are added by column name, bound to the table passed in.
            /// </summary>
            public void AddVisibleColumn(ColumnMetaReader dataContext, SqlTable t, SqlColumn column, ColumnInfo colInfo) {
                if (StringUtil.yr(colInfo.GetExtraInfo("IsPseudoColumn"), "true") || colInfo.GetIsHidden()) {
                    return;
                }                
                columns.Add(new SqlGeneralColumn(t, colInfo.GetColumnName()));
            }

            /// <summary>
            /// Has an empty body, so subqueries reported this way add no columns.
            /// </summary>
            public void SkipSubQuery(ColumnMetaReader dataContext, SqlTable t, SqlColumn column, DataAccessException type, bool[] isSigned) {
            }
        }
    }
}
