/*
 * Turns one parsed SQL statement into the pieces of a Salesforce SOQL query: the select list,
 * WHERE, HAVING, GROUP BY and ORDER BY text, plus field maps for join results and relationship
 * values. Every public Build method first calls Initialize, which runs once per builder for SELECT
 * statements. Initialize moves pseudo-column criteria into pseudoColumnValues, removes join
 * equalities from the WHERE tree and turns each join into a JoinNode. A JoinNode marks either a
 * child-to-parent relationship (Alias) or a parent-to-child one (isOuter with JoinCondition).
 * ResolveColumn maps columns through these nodes to dotted relationship paths, and when
 * ThrowOnError is true many unsupported parts are recorded in skippedCriteria instead of throwing.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;
using SalesforceConnector;
namespace SalesforceConnector
{
	partial class SoqlBuilder : IQueryTranslator
	{
		/// <summary>
		/// Used only to log exceptions caught in GetColumnValue and AppendGroupByColumn; while it
		/// is null those exceptions are dropped without any record. SetLogger assigns it.
		/// </summary>
		EvdeFen.Sql.ILogger logger = null;
        /// <summary>
        /// Filled by Initialize through GetStatementTables: the main table first, then the table of
        /// each join. BuildSelectClause adds one Id column per entry when there are two or more.
        /// </summary>
        SqlCollection<SqlTable> tables = null;
        /// <summary>
        /// Set by AppendCriteria when a criterion is skipped because its column is not filterable,
        /// and never reset. From then on AppendCondition writes nothing for any OR group it meets.
        /// </summary>
        bool hasUnfilterableColumn = false;
        /// <summary>
        /// Passed to the SalesforceStatementProcessor name resolvers, and makes BuildSelectClause,
        /// ResolveColumnCore and AppendAggregateFormula load table metadata for that resolution.
        /// </summary>
        bool useFullNames = false;
        /// <summary>
        /// Read only in BuildSelectClause, where it has the same effect as useFullNames on report
        /// column names and on loading metadata.
        /// </summary>
        private bool useRawNames = false;
        /// <summary>
        /// When set, BuildSelectClause loads the main table's metadata from this name, while still
        /// storing it under the lower-cased tableName key.
        /// </summary>
        string tableNameOverride = null;
        /// <summary>
        /// Captured from a criterion of the form FilterScope = value when the table metadata has no
        /// such column; GetTableNameFilter returns it, so it is null until BuildWhereClause has
        /// run.
        /// </summary>
        private string filterScope = null;
        /// <summary>
        /// Created by SetDeferredMode(true). BuildSelectClause adds the zero-based position of each
        /// binary column it leaves out of the select list.
        /// </summary>
        ItemList<Int32> deferredIndexes;
        /// <summary>
        /// When false, unsupported joins, criteria and functions raise ApiException or
        /// ConnectorException. When true, many of the same cases add the item to skippedCriteria,
        /// or return null, and building goes on.
        /// </summary>
        public bool ThrowOnError = false;
        /// <summary>
        /// Holds the right-hand values of criteria removed by ExtractPseudoColumnCriteria, keyed by
        /// column name. ResolveRelationship reads the "SFRealtionshipType" entry to prefer a
        /// parent-to-child relationship.
        /// </summary>
        private NameDictionary<string, string> pseudoColumnValues = new NameDictionary<string, string>();
        /// <summary>
        /// Keys are lower-case column names. A criterion whose left column is a key is moved out of
        /// the WHERE tree, and a select column whose lower-cased name is a key is left out of the
        /// select list.
        /// </summary>
        private NameDictionary<string, string> pseudoColumns = new NameDictionary<string, string>();
        /// <summary>
        /// Set by Initialize when the SELECT has at least one join; it must be true before
        /// BuildJoins runs, because IsTableInOrderBy checks it.
        /// </summary>
        private bool isJoinQuery = false;
        private bool hasGroupBy = false;
        /// <summary>
        /// Set by BuildJoins for a parent-to-child node that came from an INNER join; hasLeftJoin
        /// is the same for LEFT joins.
        /// </summary>
        private bool hasInnerJoin = false;
        private bool hasLeftJoin = false;
        /// <summary>
        /// Set by BuildJoins when an INNER join resolved to a child-to-parent relationship rather
        /// than a child subquery.
        /// </summary>
        private bool hasRequiredJoin = false;
        /// <summary>
        /// Number of parent-to-child nodes. When it is above zero, child columns go into nested
        /// SELECT subqueries, GROUP BY is rejected and aggregates on join columns throw.
        /// </summary>
        private int childJoinCount = 0;
        /// <summary>
        /// Set by ResolveJoin only after it had to swap the two tables of a single INNER join to
        /// find a relationship; ResolveTableName then returns the first node's base table.
        /// </summary>
        private bool joinReversed = false;
        /// <summary>
        /// Filled by ParseDateRange from a &gt; or &gt;= criterion on a date column of a GETDELETED
        /// statement.
        /// </summary>
        private string startDate = null;
		/// <summary>
		/// Only a SELECT statement is kept in selectStatement, so BuildWhereClause and
		/// BuildHavingClause return empty text for other statement kinds.
		/// </summary>
		public SoqlBuilder(IDataConnection connection, SqlStatement statement) {
			this.connection = connection;
			this.statement = statement;
			if (statement is SqlSelectStatement) {
				selectStatement = (SqlSelectStatement)statement;
			}
		}
        /// <summary>
        /// Builds the WHERE text from the criteria left after Initialize has removed pseudo-column
        /// and join criteria.
        /// </summary>
        public string BuildWhereClause() {
            Initialize();
            TextBuilder builder = new TextBuilder();
            SqlConditionNode condition = criteria;
            // An IN whose right query reads from a nested query table is reported through
            // ReportUnsupported. When ThrowOnError is true it is only recorded, and the criterion
            // stays in the tree that is written below.
            if (condition is SqlConditionInSelect) {
                if (((SqlConditionInSelect)condition).GetRightQuery().GetTable().IsNestedQueryTable()) {
                    ReportUnsupported(condition, "sql:in", "The where clause cannot support the 'IN' which has the NestedQuery");
                }
            }
            // The guard tests the statement's original criteria. If every criterion was a join
            // equality, criteria is null and AppendCondition returns without writing anything.
            if (selectStatement != null && selectStatement.GetCriteria() != null) {
                // With parent-to-child joins the tree is split by table. The main table's criteria
                // and those of each joined table that is not a child relationship go here, joined
                // with AND; child-table criteria are written inside the subqueries of
                // BuildSelectClause.
                if (isJoinQuery && childJoinCount > 0) {
                    // ExtractTableCriteria throws ApiException when an OR mixes conditions of two
                    // tables, so such queries fail here.
                    ConditionEntry entry = this.ExtractTableCriteria(tableName, criteria);
                    if (entry != null) {
                        AppendCondition(entry.Condition, builder, selectStatement, false);
                    }
                    foreach (SqlJoin join in selectStatement.GetJoins()) {
                        string joinTableName = join.GetTableName();
                        // childRelationships keys are lower-case resolved table names, so a joined
                        // table is treated as a child when its lower-cased name matches one of
                        // them.
                        if (!childRelationships.ContainsKey(joinTableName.ToLower())) {
                            entry = this.ExtractTableCriteria(joinTableName, criteria);
                            if (entry != null) {
                                if (builder.x() > 0) {
                                    builder.du(" AND ");
                                }
                                AppendCondition(entry.Condition, builder, selectStatement, false);
                            }
                        }
                    }
                } else {
                    AppendCondition(condition, builder, selectStatement, false);
                }
            }
            string result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Passes having as true: logic operators are not swapped under NOT, and each leaf goes
        /// through AppendHavingCriteria, which writes no NOT.
        /// </summary>
        public string BuildHavingClause() {
            Initialize();
            TextBuilder builder = new TextBuilder();
            if (selectStatement != null && selectStatement.GetHavingClause() != null) {
                AppendCondition(selectStatement.GetHavingClause(), builder, selectStatement, true, true);
            }
            string result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Builds the SOQL select list once and caches it in selectClause. It skips pseudo columns,
        /// resolves join columns to relationship paths, gathers child-table columns into nested
        /// SELECT subqueries and falls back to "*". The statement must be a SELECT because it is
        /// cast at the GROUP BY lookup.
        /// </summary>
        public string BuildSelectClause() {
            Initialize();
            if (selectClause != null) {
                return selectClause;
            }
            TextBuilder builder = new TextBuilder();
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            SqlCollection<SqlExpression> groupBy = ((SqlSelectStatement)statement).GetGroupBy();
            ItemList<SqlColumn> selectedColumns = new ItemList<SqlColumn>();
            // Metadata is only needed to spot pseudo columns. Join queries start with null and
            // load metadata when a column names a table.
            TableMetadata metadata = isJoinQuery ? null : ConnectionStringParser2.Z(connection, statement.GetTableName());
            if (columns != null) {
                // Extra Id columns are added only when there is no GROUP BY, no server-side
                // function column and no wildcard in the list; each of those resets this flag.
                bool addIds = groupBy.Size() == 0;
                NameDictionary<string, string> columnTables = new NameDictionary<string, string>();
                string currentTable = isJoinQuery ? "" : statement.GetTableName();
                foreach (SqlColumn column in columns) {
                    if (column is SqlGeneralColumn) {
                        // Metadata is reloaded only when the column's table differs from the
                        // previous one, so a run of columns from one table shares a single lookup.
                        if (!StringUtil.IsNullOrEmpty(column.GetTableName()) && !currentTable.Equals(column.GetTableName())) {
                            metadata = ConnectionStringParser2.Z(connection, column.GetTableName());
                            currentTable = column.GetTableName();
                        }
                        ColumnInfo info = metadata != null ? metadata.W(column.GetColumnName()) : null;
                        // Columns whose metadata marks them with ispseudocolumn "true" are left
                        // out entirely, before any Id or function checks.
                        if (info != null && StringUtil.EqualsIgnoreCase(info.GetExtraInfo("ispseudocolumn"), "true")) {
                            continue;
                        }
                    }
                    selectedColumns.Add(column);
                    string columnTable = column.GetTableName();
                    if (columnTable != null) {
                        columnTables.Nv(columnTable, columnTable);
                    }
                    if (column is SqlFormulaColumn) {
                        // The name is upper-cased and compared with Equals, so entries of
                        // ServerSideFunctionNames match only if they are stored in upper case.
                        string functionName = ((SqlFormulaColumn)column).GetColumnName().ToUpper();
                        string[] functionNames = ProviderConfiguration.ServerSideFunctionNames;
                        for (int i = 0; i < functionNames.Length; i++) {
                            string name = functionNames[i];
                            if (name.Equals(functionName)) {
                                addIds = false;
                                break;
                            }
                        }
                    } else if (column is SqlWildcardColumn) {
                        addIds = false;
                    }
                }
                // For example, SELECT a.Name, c.LastName FROM Account a JOIN Contact c with no
                // GROUP BY adds Account.Id and Contact.Id. These later pass through the same
                // duplicate check as the user's columns.
                if (addIds && tables.Size() > 1) {
                    foreach (SqlTable table in tables) {
                        selectedColumns.Add(new SqlGeneralColumn(table, "Id"));
                    }
                }
            }
            if (statement is SqlSelectStatement && selectedColumns.Ih() > 0) {
                ItemList<string> childColumns = new ItemList<string>();
                StringSet addedColumns = new StringSet();
                // Counts the GroupFieldN names handed out so far; GetGroupFieldAlias moves past an
                // index only when the long-name fallback used it.
                Int32 groupFieldIndex = 1;
                NameDictionary<string, TableMetadata> tableMetadata = null;
                // Metadata per table is needed only for deferred binary columns, currency
                // conversion or full/raw names; otherwise tableMetadata stays null and
                // ResolveReportColumn gets null metadata.
                if (deferredMode || convertCurrency || useFullNames || useRawNames) {
                    tableMetadata = new NameDictionary<string, TableMetadata>();
                    tableMetadata.Nv(tableName.ToLower(), ConnectionStringParser2.Z(connection, tableNameOverride == null ? tableName : tableNameOverride));
                }
                int columnIndex = 0;
                foreach (SqlColumn column in selectedColumns) {
                    // columnIndex is one-based and counts every selected column, including
                    // constants and the added Id columns, so the deferred index stored below is
                    // columnIndex - 1.
                    columnIndex++;
                    // Constant columns produce no SOQL and are left for the caller.
                    if (column is SqlConstantColumn) {
                    } else if (column is SqlFormulaColumn) {
                        SqlFormulaColumn formula = (SqlFormulaColumn)column;
                        string formulaName = ConnectionStringParser2.L(formula);
                        // Formula columns are deduplicated by the name ConnectionStringParser2.L
                        // gives them, so repeating the same aggregate writes it once.
                        if (!addedColumns.Contains(formulaName)) {
                            AppendAggregateFormula(statement, formula, builder, false);
                            addedColumns.Add(formulaName);
                        }
                    } else {
                        FilterDefinition definition = new FilterDefinition();
                        definition.Name = column.GetColumnName();
                        SqlTable table = column.GetTable();
                        string tableKey;
                        // The metadata key is the main table for an unqualified column, otherwise
                        // the real name behind the column's table or alias, lower-cased.
                        if (table == null) {
                            tableKey = tableName.ToLower();
                        } else {
                            SqlTable resolved = statement.GetResolvedTable(table.GetName());
                            if (resolved == null) {
                                resolved = table;
                            }
                            tableKey = resolved.GetName().ToLower();
                        }
                        if (isJoinQuery) {
                            // In join queries the plain column name is replaced by the
                            // relationship path from ResolveColumn, and definition.Value then
                            // names the table the column belongs to.
                            definition = this.ResolveColumn(column);
                        }
                        // convertCurrency is set by SetToolingApi and implies tableMetadata was
                        // created above. A column whose iscurrency extra info is true is written
                        // as convertCurrency(name), for example convertCurrency(Amount).
                        if (convertCurrency) {
                            if (!tableMetadata.ContainsKey(tableKey)) {
                                tableMetadata.Nv(tableKey, ConnectionStringParser2.Z(connection, tableKey));
                            }
                            ColumnInfo info = tableMetadata.U(tableKey).W(column.GetColumnName());
                            if (info != null && StringUtil.GetBoolean(info.GetExtraInfo("iscurrency"), false)) {
                                definition.Name = "convertCurrency(" + definition.Name + ")";
                            }
                        }
                        if (deferredMode) {
                            if (!tableMetadata.ContainsKey(tableKey)) {
                                tableMetadata.Nv(tableKey, ConnectionStringParser2.Z(connection, tableKey));
                            }
                            // A column whose int_DSType is xsd:base64Binary is not written into
                            // the SOQL; only its position is recorded in deferredIndexes.
                            bool isBinary = StringUtil.EqualsIgnoreCase(tableMetadata.U(tableKey).rd(column.GetColumnName(), "int_DSType"), "xsd:base64Binary");
                            if (isBinary) {
                                deferredIndexes.Add(columnIndex - 1);
                                continue;
                            }
                        }
                        string columnKey = definition.Name.ToLower();
                        // Duplicates are found by lower-case name, so Name and NAME are written
                        // once; names listed in pseudoColumns are skipped as well.
                        if (addedColumns.Contains(columnKey) || pseudoColumns.ContainsKey(columnKey)) {
                            continue;
                        }
                        addedColumns.Add(columnKey);
                        if (isJoinQuery) {
                            // A path whose text before the first dot is a child relationship key,
                            // such as Contact.LastName with key contact, is held back for that
                            // relationship's subquery.
                            if (childJoinCount > 0 && childRelationships.ContainsKey(GetRelationshipPrefix(definition.Name))) {
                                childColumns.Add(definition.Name);
                                continue;
                            }
                        }
                        if (builder.x() > 0) {
                            builder.du(",");
                        }
                        // For FROM (SELECT ...) without joins, the outer column is mapped to the
                        // inner query's column name through ResolveNestedColumnName.
                        if (statement.GetTable() != null && statement.GetTable().IsNestedQueryTable() && !statement.IsJoinQuery()) {
                            definition.Label = ResolveNestedColumnName(column);
                        }
                        string columnName = !StringUtil.IsNullOrEmpty(definition.Label) ? definition.Label : definition.Name;
                        builder.du(SalesforceStatementProcessor.ResolveReportColumn(useFullNames || useRawNames, tableMetadata == null ? null : tableMetadata.U(tableKey), columnName));
                        // Under GROUP BY in a join query, a qualified column gets the alias
                        // table_column. For example Account_Name (12 characters) is kept, while
                        // OpportunityLineItem_UnitPrice (29 characters) becomes GroupField1 and
                        // the counter moves to 2.
                        if (((SqlSelectStatement)statement).GetGroupBy() != null) {
                            if (((SqlSelectStatement)statement).GetGroupBy().Size() > 0) {
                                if (!StringUtil.IsNullOrEmpty(column.GetTableName()) && isJoinQuery)
                                {
                                    string alias = this.GetGroupFieldAlias(column.GetTableName() + "_" + column.GetColumnName(), groupFieldIndex);
                                    if (StringUtil.EqualsIgnoreCase(alias, "GroupField" + groupFieldIndex)) {
                                        groupFieldIndex++;
                                    }
                                    builder.du(" ").du(alias);
                                }
                            }
                        }
                    }
                }
                // With exactly one join, the side of its ON condition not on the main table is
                // also selected, unless the same path is already in the list.
                SqlColumn joinColumn = FindJoinColumn();
                if (joinColumn != null && statement != null && ((SqlSelectStatement)statement).GetJoins() != null && ((SqlSelectStatement)statement).GetJoins().Size() > 0){
                    FilterDefinition joinDefinition = this.ResolveColumn(joinColumn);
                    if (!addedColumns.Contains(joinDefinition.Name.ToLower())) {
                        // The join column of a child relationship goes to that child's subquery
                        // rather than the top-level list.
                        if (childJoinCount > 0 && childRelationships.ContainsKey(GetRelationshipPrefix(joinDefinition.Name))) {
                            childColumns.Add(joinDefinition.Name);
                        } else {
                            SqlCollection<SqlJoin> joins = ((SqlSelectStatement)statement).GetJoins();
                            foreach (SqlJoin join in joins) {
                                SqlCriteria joinCriteria = (SqlCriteria)join.GetCondition();
                                string leftName = joinCriteria.GetResolvedLeftName();
                                string rightName = joinCriteria.GetResolvedRightName();
                                string leftTable = StringUtil.Yi(leftName.ToLower(), false, ".")[0];
                                string rightTable = StringUtil.Yi(rightName.ToLower(), false, ".")[0];
                                // Otherwise the column is written only for an INNER join whose ON
                                // condition names both definition.Value and definition.Expression
                                // as the table part, taken from the first element StringUtil.Yi
                                // returns for each resolved side name.
                                if ((leftTable.Equals(joinDefinition.Value.ToLower()) || rightTable.Equals(joinDefinition.Value.ToLower())) && (leftTable.Equals(joinDefinition.Expression.ToLower()) || rightTable.Equals(joinDefinition.Expression.ToLower())) && 
                                    (join.GetJoinType() == JoinType.INNER))
                                {
                                    builder.du(",").du(joinDefinition.Name);
                                    break;
                                }
                            }
                        }
                                        
                    }
                    
                }
                
                // When x() is still zero after every column, "Id" is used if binary columns were
                // deferred, so the query still reads the records; otherwise no column of the main
                // table was chosen and InvalidJoin is thrown.
                if (builder.x() == 0) {
                    if (deferredIndexes != null && deferredIndexes.Ih() > 0) {
                        builder.du("Id");
                    } else {
                        throw new ApiException("InvalidJoin", "You must select at least one column from each of the join tables. No column from " + tableName + " was selected.");
                    }
                }

                if (childJoinCount > 0) {
                    // One subquery is written per child relationship key, each pulling from
                    // childColumns only the paths that start with that key.
                    string[] relationshipKeys = StringUtil.cm<string>(childRelationships);
                    foreach (string relationshipKey in relationshipKeys) {
                        if (childColumns.Ih() > 0) {
                            if (builder.x() > 0) {
                                builder.du(",");
                            }
                            builder.du(" ( SELECT ");
                            int count = 0;
                            foreach (string childColumn in childColumns) {
                                if (childColumn.ToLower().StartsWith(relationshipKey)) {
                                    if (count++ > 0) {
                                        builder.du(", ");
                                    }
                                    builder.du(childColumn);
                                }
                            }
                            // The subquery reads FROM main table . relationship name, for example
                            // Account.Contacts, with ResolveTableName taking joinReversed into
                            // account.
                            builder.du(" FROM " + ResolveTableName(tableName) + "." + childRelationships.U(relationshipKey));
                            // Only criteria belonging to this child table are placed in the
                            // subquery's WHERE; an OR that mixes tables throws ApiException.
                            ConditionEntry childCriteria = this.ExtractTableCriteria(relationshipKey, criteria);
                            TextBuilder whereBuilder = new TextBuilder();
                            if (childCriteria != null) {
                                AppendCondition(childCriteria.Condition, whereBuilder, (SqlSelectStatement)statement, false, false);
                            }
                            string whereClause = whereBuilder.ToString();
                            // AppendCondition wraps groups and leaf criteria in parentheses. When
                            // the text is longer than two characters it is passed through
                            // StringHelper.S with 1 and Length - 1 before WHERE is added.
                            if (whereClause.Length > 2) {
                                whereClause = StringHelper.S(whereClause, 1, whereClause.Length - 1);
                                builder.du(" WHERE " + whereClause);
                            }
                            // BuildOrderByClause keeps only order specs whose columns resolve to
                            // this relationship key, so each subquery gets its own ORDER BY.
                            string orderBy = BuildOrderByClause(relationshipKey);
                            if (!orderBy.Equals("")) {
                                builder.du(" ORDER BY " + orderBy);
                            }
                            builder.du(" ) ");
                        }
                    }
                }
                // This check runs after the list has been built, so a GROUP BY with any
                // parent-to-child join always ends in InvalidQuery.
                if (isJoinQuery && groupBy != null && groupBy.Size() > 0) {
                    if (childJoinCount > 0) {
                        throw new ApiException("InvalidQuery", "GROUP BY clause cannot be used with parent-to-child relationship (join) queries. Switch the order of tables in your query to use the child-to-parent relationship.");
                    }
                }
                
                    
            }

            // No columns at all, for example a null column list, gives "*".
            if (builder.x() == 0) {
                builder.du("*");
            }
            this.selectClause = builder.ToString();
            string result = this.selectClause;
            return result;
        }
        /// <summary>
        /// Finds the inner SELECT column whose alias or name equals the outer column name, ignoring
        /// case, and returns the inner column's name. Throws ApiException with an empty code when
        /// none matches.
        /// </summary>
        private string ResolveNestedColumnName(EvdeFen.Sql.SqlColumn column) {
            EvdeFen.Sql.SqlSelectStatement query =
                (EvdeFen.Sql.SqlSelectStatement)statement.GetTable().GetQuery();
            foreach (EvdeFen.Sql.SqlColumn nestedColumn in query.GetColumns())
            {
                string name = column.GetColumnName();
                if (StringUtil.EqualsIgnoreCase(name, nestedColumn.GetAlias()) || StringUtil.EqualsIgnoreCase(name, nestedColumn.GetColumnName()))
                {
                    string result = nestedColumn.GetColumnName();
                    return result;
                }
            }
            throw new ApiException("", "Column alias could not be resolved.");
        }
        public string GetOrderByClause()
        {
            Initialize();
            // The main table name is the filter, so in join queries only main-table columns reach
            // the top-level ORDER BY.
            string result = BuildOrderByClause(tableName);
            return result;
        }
        /// <summary>
        /// Only for GETDELETED statements. On the first call, or while the value is still empty, it
        /// fetches the date columns from ConnectionStringParser2.T and parses the WHERE tree. Other
        /// statements return null.
        /// </summary>
        public string GetStartDate() {
            if (statement is SqlGetDeletedStatement) {
                if (startDate == null || startDate.Equals("")) {
                    Initialize();
                    string[] dateColumns = ConnectionStringParser2.T(connection, statement.GetTable(), connection.GetLogger());
                    // ParseDateRange fills startDate and endDate in one pass; a date that fails to
                    // parse leaves the field empty, so the next call parses again.
                    ParseDateRange(criteria, dateColumns);
                }
            }
            string result = startDate;
            return result;
        }
        public string GetEndDate() {
            if (statement is SqlGetDeletedStatement) {
                if (endDate == null || endDate.Equals("")) {
                    Initialize();
                    string[] dateColumns = ConnectionStringParser2.T(connection, statement.GetTable(), connection.GetLogger());
                    ParseDateRange(criteria, dateColumns);
                }
            }
            string result = endDate;
            return result;
        }
        /// <summary>
        /// Each GROUP BY expression goes through AppendGroupByColumn with one function resolver
        /// fetched here. The cast makes this valid only for SELECT statements.
        /// </summary>
        public string BuildGroupByClause() {
            Initialize();
            TextBuilder builder = new TextBuilder();
            SqlCollection<SqlExpression> groupBy = ((SqlSelectStatement)statement).GetGroupBy();
            if (groupBy != null) {
                EvdeFen.Sql.IFunctionResolver resolver = connection.GetFunctionResolver(statement);
                for (int i = 0; i < groupBy.Size(); i++) {
                    this.AppendGroupByColumn(builder, groupBy.Get(i), resolver);
                }
            }
            string result = builder.ToString();
            return result;
        }
        public bool IsUpsertStatement() {
            Initialize();
            bool result = false;
            if (statement is SqlUpsertStatement) {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns the column on the non-main side of the ON condition when there is exactly one
        /// join whose condition is a single SqlCriteria; otherwise null.
        /// </summary>
        public SqlColumn FindJoinColumn() {
            SqlColumn result = null;
            if (statement is SqlSelectStatement) {
                SqlCollection<SqlJoin> joins = ((SqlSelectStatement)statement).GetJoins();
                if (statement is SqlSelectStatement && joins != null && joins.Size() == 1) {
                    SqlJoin join = joins.Get(0);
                    if (join.GetCondition() == null) {
                        // A join written without ON has its condition looked up again through
                        // RemoveJoinCriteria on the WHERE tree.
                        RemoveJoinCriteria(statement.GetCriteria(), joins);
                    }
                    if (join.GetCondition() != null && join.GetCondition() is SqlCriteria) {
                        SqlCriteria condition = (SqlCriteria)join.GetCondition();
                        SqlColumn left = (SqlColumn)condition.GetLeft();
                        SqlColumn right = (SqlColumn)condition.GetRight();
                        string mainTable = statement.GetTableName();
                        // The side whose full name starts with the main table name, ignoring case,
                        // counts as the main side. For ON Contact.AccountId = Account.Id with main
                        // table Contact, Account.Id is returned.
                        if (left.GetFullName().ToLower().StartsWith(mainTable.ToLower())) {
                            result = right;
                        } else {
                            result = left;
                        }
                    }
                }
            }
            SqlColumn column = result;
            return column;
        }
        /// <summary>
        /// Builds a comma-separated list of name=alias entries, in first-seen order, that ties each
        /// table or relationship in the join to its SQL alias. Parent-to-child nodes also add their
        /// relationship name alone.
        /// </summary>
        public string BuildRelationshipFieldList() {
            Initialize();
            ItemList<string> keys = new ItemList<string>();
            NameDictionary<string, string> fields = new NameDictionary<string, string>();
            foreach (JoinNode node in joinNodes) {
                string joinedName = node.JoinedTable.GetName();
                string baseName = node.Table.GetName();
                // For child-to-parent nodes the relationship alias replaces the joined table's
                // name, so the entry reads like Account=a. A node with a null Alias adds no joined
                // entry.
                if (!node.isOuter) {
                    joinedName = node.Alias;
                }
                // fields is keyed by the raw name while keys keeps insertion order, so a table
                // reached by several joins is listed once.
                if (!fields.ContainsKey(baseName)) {
                    fields.Nv(baseName, SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, baseName) + "=" + node.Table.GetAlias());
                    keys.Add(baseName);
                }
                if (joinedName != null && !fields.ContainsKey(joinedName)) {
                    fields.Nv(joinedName, joinedName + "=" + node.JoinedTable.GetAlias());
                    keys.Add(joinedName);
                }
                if (node.isOuter) {
                    string relationship = node.JoinCondition;
                    if (!fields.ContainsKey(relationship)) {
                        fields.Nv(relationship, relationship);
                        keys.Add(relationship);
                    }
                }
            }
            TextBuilder builder = new TextBuilder();
            foreach (string key in keys) {
                if (builder.x() > 0) {
                    builder.du(",");
                }
                builder.du(fields.U(key));
            }
            string result = builder.ToString();
            return result;
        }
        /// <summary>
        /// These flags are set by BuildJoins, which Initialize runs, so each getter calls
        /// Initialize first.
        /// </summary>
        public bool HasInnerJoin() {
            Initialize();
            bool result = hasInnerJoin;
            return result;
        }
        public bool HasLeftJoin() {
            Initialize();
            bool result = hasLeftJoin;
            return result;
        }
        public bool HasRequiredJoin() {
            Initialize();
            bool result = hasRequiredJoin;
            return result;
        }
        /// <summary>
        /// Builds semicolon-separated target=source pairs that map result fields back to SQL names;
        /// the whole text is lower-cased on return. Constant columns add nothing.
        /// </summary>
        public string BuildFieldList() {
            Initialize();
            int groupFieldIndex = 1;
            ItemList<string> addedNames = new ItemList<string>();
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            columns = columns == null ? new SqlCollection<SqlColumn>() : columns;
            TextBuilder builder = new TextBuilder();
            foreach (SqlColumn column in columns) {
                if (column is SqlConstantColumn) {
                    continue;
                } else if (column is SqlFormulaColumn) {
                    // A COUNT on a table whose Id column is not aggregatable maps size=alias,
                    // matching the COUNT() form that AppendAggregateFormula writes in that case.
                    // Other formulas map their L name to the alias.
                    if (StringUtil.EqualsIgnoreCase(column.GetColumnName(), "Count")
                        && (!StringUtil.GetBoolean(ConnectionStringParser2.Z(connection,
                                        StringUtil.Coalesce(column.GetTableName(), statement.GetTableName())).W("Id").GetExtraInfo(
                                "aggregatable"), false))) {
                        builder.du("size=").du(column.GetAlias()).du(";");
                    } else {
                        builder.du(ConnectionStringParser2.L((SqlFormulaColumn)column)).du("=").du(column.GetAlias()).du(";");
                    }
                }
                // Formula columns fall through to this block too. addedNames keeps each full
                // column name to one pair, but only from the point at which a pair has been added
                // for it.
                if (!addedNames.Contains(column.GetFullName())) {
                    if (isJoinQuery) {
                        
                        if (!StringUtil.IsNullOrEmpty(column.GetTableName())) {
                            string relationName = this.ResolveColumn(column).Name.ToLower();
                            // Relationship paths containing owner., who. or what. map the part
                            // StringHelper.W gives from that word's index to tableAlias.column.
                            // Other join columns add no pair but are still marked as added.
                            if (relationName.Contains("owner.")) {
                                builder.du(StringHelper.W(relationName, relationName.IndexOf("owner")) + "=" +
                                    column.GetTable().GetAlias() +
                                    "." + column.GetColumnName() + ";");
                            } else if (relationName.Contains("who.")) {
                                builder.du(StringHelper.W(relationName, relationName.IndexOf("who")) + "=" +
                                    column.GetTable().GetAlias() +
                                    "." + column.GetColumnName() + ";");
                            } else if (relationName.Contains("what.")) {
                                builder.du(StringHelper.W(relationName, relationName.IndexOf("what")) + "=" +
                                    column.GetTable().GetAlias() +
                                    "." + column.GetColumnName() + ";");
                            } 
                            addedNames.Add(column.GetFullName());
                        }
                    }
                    // Under GROUP BY in a join query the pair uses the same table_column or
                    // GroupFieldN alias that BuildSelectClause gives, with its own counter
                    // starting at 1.
                    if (hasGroupBy && isJoinQuery) {
                        SqlCollection<SqlExpression> groupBy = ((SqlSelectStatement) statement).GetGroupBy();

                        if (groupBy != null && groupBy.Size() > 0 && !StringUtil.IsNullOrEmpty(column.GetTableName())) {
                             String alias = this.GetGroupFieldAlias(column.GetTableName() + "_" + column.GetColumnName(), groupFieldIndex);
                             builder.du(alias + "=" +
                                        column.GetTable().GetAlias() +
                                        "." + column.GetColumnName() + ";");
                             if (StringUtil.EqualsIgnoreCase(alias, "GroupField" + groupFieldIndex)) {
                                 groupFieldIndex++;
                             }
                            addedNames.Add(column.GetFullName());
                        }
                    }
                }
            }
            string result = builder.ToString().ToLower();
            return result;
        }
        /// <summary>
        /// Collects, from statement columns with values, the relationship values to send with the
        /// record, keyed by relationship. A column written as relationship__r.field, or as
        /// Table.field naming another table, becomes an XML-style fragment from the template
        /// &lt;{0}&gt;{1}&lt;/{0}&gt;.
        /// </summary>
        public NameDictionary<string, string> BuildRelationshipFieldMap() {
            NameDictionary<string, string> result = new NameDictionary<string, string>();
            for (int i = 0; i < statement.GetColumns().Size(); i++) {
                string columnName = statement.GetColumns().Get(i).GetColumnName();
                string lowerName = columnName.ToLower();
                // The first dot must sit right after __r. For account__r.name, __r. is found at 7
                // and the first dot at 10 (7 + 3), and the name is longer than 11, so the column
                // qualifies.
                if (lowerName.IndexOf("__r.") > 0 && lowerName.IndexOf("__r.") + 3 == lowerName.IndexOf(".")
                    && lowerName.Length > lowerName.IndexOf(".") + 1) {
                    string relationship = StringHelper.S(lowerName, 0, lowerName.IndexOf('.'));
                    lowerName = StringHelper.W(lowerName, relationship.Length + 1);
                    string value = this.GetColumnValue(i);
                    // Columns whose value evaluates to empty, or fails to evaluate in
                    // GetColumnValue, add nothing.
                    if (!value.Equals("")) {
                        result.Nv(relationship, StringUtil.dV("<{0}>{1}</{0}>", 
                            new string[] { StringUtil.XmlEscape(lowerName), value}));
                    }
                } else if (columnName.IndexOf(".") > 0) {
                    string[] parts = StringUtil.YJ(columnName, true, '.');
                    // Only names that StringUtil.YJ gives exactly two parts for, with the first
                    // part not the statement's own table, are kept; their key gets the suffix
                    // "@evdefen_relation".
                    if (parts.Length == 2 && !StringUtil.EqualsIgnoreCase(parts[0], statement.GetTableName())) {
                        string value = this.GetColumnValue(i);
                        if (!value.Equals("")) {
                            result.Nv(parts[0] + "@evdefen_relation", StringUtil.dV("<{0}>{1}</{0}>", new string[] { parts[1], value }));
                        }
                    }
                }
                
            }
            return result;
        }
        /// <summary>
        /// Also stores the main table's metadata in objectDescribe, which AppendOrderSpec,
        /// AppendGroupByColumn and IsEmptyIdCriteria read later. For each polymorphic column it
        /// gathers the value and relationship name, then the companion &lt;column&gt;Type and
        /// &lt;column&gt;ExternalFieldName values.
        /// </summary>
        public ItemList<QueryParameters> BuildPolymorphicRelations() {
            ItemList<QueryParameters> relations = new ItemList<QueryParameters>();
            objectDescribe = ConnectionStringParser2.Z(connection, statement.GetTableName());
            SqlCollection<SqlColumn> columns = statement.GetColumns();
            for (int i = 0; i < columns.Size(); i++) {
                string columnName = columns.Get(i).GetColumnName(); 
                string alias = columns.Get(i).GetAlias(); 
                if (objectDescribe.p(columnName, alias)) {
                    ColumnInfo info = objectDescribe.W(columnName);
                    bool isPolymorphic = StringUtil.GetBoolean(info.GetExtraInfo("IsPolymorphic"), false);
                    if (isPolymorphic) {
                        // QueryParameters is reused as a plain holder: Query holds the column
                        // name, JobId its value and Action the relationship name.
                        QueryParameters relation = new QueryParameters();
                        relation.Query = columnName;
                        relation.JobId = this.GetColumnValue(i);
                        relation.Action = info.GetExtraInfo("RelationShipName");
                        relations.Add(relation);
                    }
                }
            }
            ItemList<QueryParameters> resolved = new ItemList<QueryParameters>();
            foreach (QueryParameters relation in relations) {
                String typeColumn = relation.Query + "Type";
                String externalColumn = relation.Query + "ExternalFieldName";
                for (int i = 0; i < columns.Size(); i++) {
                    if (StringUtil.EqualsIgnoreCase(typeColumn, columns.Get(i).GetColumnName())) {
                        relation.ObjectName = this.GetColumnValue(i);
                    } else if (StringUtil.EqualsIgnoreCase(externalColumn, columns.Get(i).GetColumnName())) {
                        relation.ContentType = this.GetColumnValue(i);
                    }
                }
                // Only relations with both companion values present are returned. For a column
                // WhoId, both WhoIdType and WhoIdExternalFieldName must be in the statement with
                // values.
                if (!StringUtil.IsNullOrEmpty(relation.ObjectName) && !StringUtil.IsNullOrEmpty(relation.ContentType)) {
                    resolved.Add(relation);
                }
            }
            ItemList<QueryParameters> result = resolved;
            return result;
        }
        /// <summary>
        /// Evaluates the column's value expression as a string. Any exception is logged at level 3
        /// when a logger is set and gives "", so callers see failures as empty values.
        /// </summary>
        private string GetColumnValue(int index) {
            string value = "";
            try {
                value = statement.GetColumns().Get(index).GetValueExpr().Evaluate().GetValueAsString("");
            } catch (System.Exception ex) {
                if (logger != null) {
                    logger.LogException(3, "", ex);
                }
            }
            string result = value;
            return result;
        }
        /// <summary>
        /// Returns the column definitions of a CREATE TABLE, with any failure wrapped in
        /// ConnectorException; other statements get an empty collection.
        /// </summary>
        public SqlCollection<SqlColumnDefinition> GetCreateTableColumns() {
            SqlCollection<SqlColumnDefinition> result;
            if (statement is SqlCreateTableStatement) {
                try {
                    SqlCreateTableStatement createStatement = (SqlCreateTableStatement)statement;
                    result = createStatement.GetColumnDefinitions();
                } catch (System.Exception ex) {
                    throw new ConnectorException("Create table exception: " + StringUtil.GetErrorMessage(ex));
                }
            } else {
                result = new SqlCollection<SqlColumnDefinition>();
            }
            return result;
        }
        public SqlCollection<SqlColumnDefinition> GetAlterTableColumns() {
            SqlCollection<SqlColumnDefinition> result;
            if (statement is SqlAlterTableStatement) {
                try {
                    SqlAlterTableStatement alterStatement = (SqlAlterTableStatement)statement;
                    result = alterStatement.GetAlterTableAction().GetColumnDefinitions();
                } catch (System.Exception ex) {
                    throw new ConnectorException("Alter table exception: " + StringUtil.GetErrorMessage(ex));
                }
            } else {
                result = new SqlCollection<SqlColumnDefinition>();
            }
            return result;
        }
        /// <summary>
        /// Unlike the column getters, a statement that is not ALTER TABLE throws ConnectorException
        /// here.
        /// </summary>
        public SqlAlterOptions GetAlterOptions() {
            SqlAlterOptions result;
            if (statement is SqlAlterTableStatement) {
                SqlAlterTableStatement alterStatement = (SqlAlterTableStatement)statement;
                result = alterStatement.GetAlterTableAction().GetAlterOption();
            } else {
                throw new ConnectorException("Invalid statement type");
            }
            return result;
        }
        /// <summary>
        /// When the single join was reversed, the argument is ignored and the base table of the
        /// node that joinNodes.Bh(0) returns is used, because that table is the FROM object of the
        /// reversed query.
        /// </summary>
        public string ResolveTableName(string name) {
            string result;
            if (joinReversed) {
                name = this.joinNodes.Bh(0).Table.GetName();
            }
            result = name;
            return result;
        }
        /// <summary>
        /// Reads a list-valued extra info entry, falling back through GetExtraInfoOrOther, and
        /// passes it through StringUtil.dK; a missing entry gives an empty array.
        /// </summary>
        private string[] GetExtraInfoList(ColumnInfo info, string key) {
            string[] values = new string[0];
            if (SalesforceStatementProcessor.GetExtraInfoOrOther(info, key) != null) {
                values = StringUtil.dK(SalesforceStatementProcessor.GetExtraInfoOrOther(info, key), false);
            }
            string[] result = values;
            return result;
        }
        /// <summary>
        /// Walks a table's join chain looking for the given alias, ignoring case. Nested join
        /// tables are always descended. With a null or empty alias, plain join chains are not
        /// followed, so the result is the first table that is not a nested join. When no table
        /// matches, the last table reached is returned rather than null.
        /// </summary>
        public static SqlTable FindTableByAlias(SqlTable table, string alias)
        {
            SqlTable result;
            if (StringUtil.IsNullOrEmpty(alias) || !StringUtil.EqualsIgnoreCase(table.GetAlias(), alias))
            {
                if (table.IsNestedJoinTable())
                {
                    result = FindTableByAlias(table.GetNestedJoin(), alias);
                }
                else if (table.GetJoin() != null && !StringUtil.IsNullOrEmpty(alias))
                {           
                    result = FindTableByAlias(table.GetJoin().GetTable(), alias);
                }
                else
                {   
                    result = table;
                }
            }
            else
            {
                result = table;
            }
            return result;
        }
        /// <summary>
        /// Mixes joins, conditions, criteria and IN-subquery parts that were not turned into SOQL;
        /// the caller reads them through GetSkippedCriteria.
        /// </summary>
        ItemList<object> skippedCriteria = new ItemList<object>();
		string selectClause = null;
        public ItemList<object> GetSkippedCriteria(){
			ItemList<object> result = skippedCriteria;
			return result;
		}
        /// <summary>
        /// Filled in join order by BuildJoins, so a later node can chain to an earlier one through
        /// Next; ResolveColumnCore searches it for every column.
        /// </summary>
        ItemList<JoinNode> joinNodes = new ItemList<JoinNode>();
        /// <summary>
        /// Builds the JoinNode for joining table to joinedTable. It works out which ON side belongs
        /// to which table, may chain the node to an earlier node when the join links two
        /// already-joined tables, and lets ResolveRelationship decide the relationship type. Joins
        /// involving nested query tables are rejected.
        /// </summary>
        private JoinNode CreateJoinNode(SqlTable table, SqlTable joinedTable, SqlCriteria condition, JoinType joinType, ItemList<JoinNode> nodes) {
            JoinNode node = new JoinNode();
            if (table.IsNestedQueryTable()) {
                throw new ConnectorException("Unsupported join to a nested query " + table.GetName() + ".");
            }
            if (joinedTable.IsNestedQueryTable()) {
                throw new ConnectorException("Unsupported join to a nested query " + joinedTable.GetName() + ".");
            }
            String baseName = table.GetName();
            String joinedName = joinedTable.GetName();
            node.isFiltered = false;
            node.JoinType = joinType;
            node.Table = table;
            node.JoinedTable = joinedTable;
            ObjectList<string> tableNames = new ObjectList<string>();
            tableNames.Add(baseName);
            tableNames.Add(joinedName);
            // Column infos for both tables are loaded together and keyed by lower-case name; each
            // later addition reloads every listed table.
            NameDictionary<string, ColumnInfo[]> columnInfos = GetColumnInfoMap((string)null, (string)null, tableNames);
            SqlColumn baseColumn = null;
            SqlColumn joinedColumn = null;
            if (condition != null) {
                SqlColumn left = (SqlColumn)condition.GetLeft();
                SqlColumn right = (SqlColumn)condition.GetRight();
                // Table names are compared with case-sensitive Equals here, so the base side is
                // recognised only when the column's table name is spelled exactly like the table.
                if (baseName.Equals(left.GetTableName())) {
                    baseColumn = left;
                    joinedColumn = right;
                } else if (baseName.Equals(right.GetTableName())) {
                    baseColumn = right;
                    joinedColumn = left;
                } else {
                    // Neither ON side is on the base table, as in A JOIN B ON ... JOIN C ON B.x =
                    // C.y. The side not on the joined table becomes the parent, and node.Table
                    // moves to it.
                    SqlTable parentTable = null;
                    if (StringUtil.EqualsIgnoreCase(joinedTable.GetName(), left.GetTableName())) {
                        parentTable = right.GetTable();
                        baseColumn = right;
                        joinedColumn = left;
                        node.Table = right.GetTable();
                    } else {
                        parentTable = left.GetTable();
                        baseColumn = left;
                        joinedColumn = right;
                        node.Table = left.GetTable();
                    }
                    ColumnInfo[] parentColumns = null;
                    if (columnInfos.ContainsKey(parentTable.GetName().ToLower())) {
                        parentColumns = columnInfos.U(parentTable.GetName().ToLower());
                    } else {
                        if (!tableNames.Contains(parentTable.GetName())) {
                            tableNames.Add(parentTable.GetName());
                            columnInfos = GetColumnInfoMap((string) null, (string) null, tableNames);
                        }
                        parentColumns = columnInfos.U(parentTable.GetName().ToLower());
                    }

                    bool matched = false;
                    // For each earlier node, matching on its base table is tried first, then on
                    // its joined table. A match needs a parent column whose relationshipName
                    // equals the joined table's name, and it links the new node through Next.
                    foreach (JoinNode existing in nodes) {
                        matched = MatchParentRelationship(parentColumns, parentTable, existing, node, joinedTable, true);
                        if (!matched) {
                            matched = MatchParentRelationship(parentColumns, parentTable, existing, node, joinedTable, false);
                        }
                        if (matched) {
                            table = node.Table;
                            joinedTable = node.JoinedTable;
                            bool reload = false;
                            if (!columnInfos.ContainsKey(node.Table.GetName().ToLower())) {
                                tableNames.Add(node.Table.GetName());
                                reload = true;
                            }
                            if (!columnInfos.ContainsKey(node.JoinedTable.GetName().ToLower())) {
                                tableNames.Add(node.JoinedTable.GetName());
                                reload = true;
                            }
                            if (reload) {
                                columnInfos = GetColumnInfoMap((string) null, (string) null, tableNames);
                            }
                            break;
                        }
                    }
                    
                    
                }
            }
            // When the joined table appears in ORDER BY or the original WHERE, ResolveRelationship
            // skips the parent-to-child readings, because those columns would then sit inside a
            // subquery.
            bool referenced = false;
            referenced = IsTableInOrderBy(node.JoinedTable.GetName());
            if (!referenced) {
                referenced = IsTableInCriteria(node.JoinedTable.GetName(), statement.GetCriteria());
            }
            if (!(condition != null && (joinedColumn == null || baseColumn == null))) {
                ResolveRelationship(node, columnInfos, baseColumn, joinedColumn, table, joinedTable, referenced, nodes);
            }
            JoinNode result = node;
            return result;
        }
        /// <summary>
        /// True when the existing node's base table (matchBase) or joined table has the parent's
        /// name and a parent column's relationshipName equals the joined table's name. On a match
        /// the node is marked filtered and chained to the existing node.
        /// </summary>
        private bool MatchParentRelationship(
            ColumnInfo[] parentColumns, SqlTable parentTable, JoinNode existing, JoinNode node,
            SqlTable joinedTable, bool matchBase)
        {
            bool matched = false;
            if (StringUtil.EqualsIgnoreCase(matchBase ? existing.Table.GetName() : existing.JoinedTable.GetName(), parentTable.GetName()))
            {
                foreach (ColumnInfo info in parentColumns)
                {
                    if (!StringUtil.IsNullOrEmpty(info.GetExtraInfo("relationshipName"))
                        && StringUtil.EqualsIgnoreCase(joinedTable.GetName(), info.GetExtraInfo("relationshipName")))
                    {
                        node.isFiltered = true;
                        node.Table = parentTable;
                        node.JoinedTable = joinedTable;
                        node.Next = existing;
                        matched = true;
                        break;
                    }
                }
            }
            bool result = matched;
            return result;
            
        }
        /// <summary>
        /// Decides how node links its two tables, using the table-level lists held in the first
        /// ColumnInfo of each table: child table names, their related fields and relationship
        /// names, read as parallel arrays. It sets Alias for child-to-parent links or JoinCondition
        /// with isOuter for parent-to-child links; isFiltered marks success.
        /// </summary>
        private void ResolveRelationship(
            JoinNode node, NameDictionary<String, ColumnInfo[]> columnInfos, SqlColumn baseColumn, SqlColumn joinedColumn,
            SqlTable table, SqlTable joinedTable, bool referenced, ItemList<JoinNode> nodes)
        {
            string baseTable =
                (baseColumn != null) ? baseColumn.GetTable().GetName().ToLower() : table.GetName().ToLower();
            string joinedTableName = (joinedColumn != null)
                            ? joinedColumn.GetTable().GetName().ToLower()
                            : joinedTable.GetName().ToLower();
            // Metadata is reloaded when any of the base, joined or node tables is missing from the
            // map, so the lookups below find all three.
            if (!(columnInfos.ContainsKey(table.GetName().ToLower())
                  && columnInfos.ContainsKey(joinedTableName) && columnInfos.ContainsKey(baseTable)))
            {
                ObjectList<string> names = new ObjectList<string>();
                names.Add(table.GetName().ToLower());
                names.Add(joinedTableName);
                if (!names.Contains(baseTable))
                {
                    names.Add(baseTable);
                }
                columnInfos = GetColumnInfoMap((String) null, (String) null, names);
            }
            ColumnInfo[] tableInfos = columnInfos.U(table.GetName().ToLower());
            ColumnInfo[] joinedInfos = columnInfos.U(joinedTableName);
            string[] tableChildTables = GetExtraInfoList(tableInfos[0], "childtables");
            string[] joinedChildTables = GetExtraInfoList(joinedInfos[0], "childtables");
            string[] tableChildFields = GetExtraInfoList(tableInfos[0], "childtableRelatedFields");
            string[] joinedChildFields = GetExtraInfoList(joinedInfos[0], "childtableRelatedFields");
            string[] tableRelationships = GetExtraInfoList(tableInfos[0], "RelationshipNames");
            string[] joinedRelationships = GetExtraInfoList(joinedInfos[0], "RelationshipNames");
            // Only the child-table and relationship-name lists are compared in length. A mismatch
            // throws when ThrowOnError is false; when it is true the node is left unresolved, so
            // ResolveJoin reports or skips it.
            if (tableChildTables.Length != tableRelationships.Length || joinedChildTables.Length != joinedRelationships.Length)
            {
                
                
                if (!ThrowOnError)
                {
                    throw new ApiException("InternalError",
                                 "Unable to get the child tables and the relationship necessary to execute a join query.");
                }
            } else {
                // A pseudo-column criterion SFRealtionshipType = 'ParentToChild' in the WHERE
                // clause makes the last step below take priority over a parent alias.
                string relationshipType = pseudoColumnValues.U("SFRealtionshipType");
                String columnName = null;
                if (baseColumn != null)
                {
                    columnName = baseColumn.GetColumnName();
                    string resolvedTable = SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, baseTable);
                    string resolvedColumn = SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, baseColumn.GetTableName(), columnName);
                    // First reading: the joined table lists the base table and column as a child,
                    // so the base column points to the joined table. The base column's
                    // relationshipName becomes the alias, for example the relationshipName stored
                    // on Contact.AccountId.
                    for (int i = 0; i < joinedChildFields.Length; i++)
                    {
                        if (StringHelper.D(resolvedColumn, joinedChildFields[i]) && StringUtil.EqualsIgnoreCase(resolvedTable, joinedChildTables[i]))
                        {
                            ColumnInfo[] baseInfos = columnInfos.U(baseTable);
                            foreach (ColumnInfo info in baseInfos)
                            {
                                if (!StringHelper.D(columnName, info.GetColumnName()))
                                {
                                    continue;
                                }
                                node.Alias = SalesforceStatementProcessor.GetExtraInfoOrOther(info, "relationshipName");
                                node.isImplicit = StringUtil.GetBoolean(SalesforceStatementProcessor.GetExtraInfoOrOther(info, "namepointing"), false);
                                // A namepointing (polymorphic) relationship sets the alias but
                                // leaves the node unfiltered, so ResolveJoin may still try the
                                // reverse order or reject it.
                                node.isFiltered = !StringUtil.IsNullOrEmpty(node.Alias) && !node.isImplicit;
                                node.isOuter = false;
                                break;
                            }
                            break;
                        }
                    }
                    // Second reading: the base table lists the joined table and column as a child
                    // with a non-empty relationship name, so the joined table becomes a child
                    // subquery reached through that relationship.
                    if (node.Alias == null && !referenced)
                    {
                        string joinedColumnName = joinedColumn.GetColumnName();
                        string resolvedJoinedTable = SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, joinedTableName);
                        string resolvedJoinedColumn = SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, joinedColumn.GetTableName(), joinedColumnName);

                        for (int i = 0; i < tableChildFields.Length; i++)
                        {
                            if (StringHelper.D(resolvedJoinedColumn, tableChildFields[i])
                                && StringUtil.EqualsIgnoreCase(resolvedJoinedTable, tableChildTables[i])
                                && !StringUtil.IsNullOrEmpty(tableRelationships[i]))
                            {
                                node.isFiltered = true;
                                node.JoinCondition = tableRelationships[i];
                                node.isOuter = true;
                                break;
                            }
                        }
                    }
                }
                // A child-to-parent node whose base table was reached through an earlier aliased
                // node is chained to it, so paths build up as Contact.Account.Owner.
                if (node.isFiltered && !node.isOuter)
                {
                    foreach (JoinNode existing in nodes)
                    {
                        if (!StringUtil.IsNullOrEmpty(existing.Alias) && StringUtil.EqualsIgnoreCase(existing.JoinedTable.GetName(), node.Table.GetName()))
                        {
                            node.Next = existing;
                            break;
                        }
                    }
                }
                // Third reading: with no relationship yet, any base column whose referenceto list
                // contains the joined table supplies the alias; the ON column must match when one
                // is known.
                if (node.Alias == null && node.JoinCondition == null)
                {
                    {
                        ColumnInfo[] baseInfos = columnInfos.U(baseTable);
                        foreach (ColumnInfo info in baseInfos)
                        {
                            string referenceTo = SalesforceStatementProcessor.GetExtraInfoOrOther(info, "referenceto");
                            ItemList<string> references = referenceTo != null
                                                 ? StringUtil.AG(StringUtil.dK(referenceTo.ToLower(), true))
                                                 : null;
                            if ((columnName != null && !StringHelper.D(columnName, info.GetColumnName())) || (references == null) || !references.Contains(joinedTableName))
                            {
                                continue;
                            }
                            node.Alias = SalesforceStatementProcessor.GetExtraInfoOrOther(info, "relationshipName");
                            node.isImplicit = StringUtil.GetBoolean(SalesforceStatementProcessor.GetExtraInfoOrOther(info, "namepointing"), false);
                            node.isFiltered = true;
                            node.isOuter = false;
                            break;
                        }
                    }
                    // Last reading, only for tables not used in ORDER BY or WHERE: a child
                    // relationship found by table name alone becomes the link. Any alias found
                    // above is cleared when SFRealtionshipType asks for ParentToChild.
                    if (!referenced && (node.Alias == null || (relationshipType != null && StringHelper.D(relationshipType, "ParentToChild"))))
                    {
                        node.Alias = null;
                        for (int i = 0; i < tableChildTables.Length; i++)
                        {
                            string childTable = tableChildTables[i].Trim();
                            if (StringHelper.D(childTable, joinedTableName) 
                                && !tableRelationships[i].Trim().Equals(""))
                            {
                                node.JoinCondition = tableRelationships[i].Trim();
                                node.isFiltered = true;
                                node.isOuter = true;
                                break;
                            }
                        }
                    }
                    
                }
                
            }
        }
        /// <summary>
        /// Maps a column to its SOQL path for the current joins. Name is the text to write, Value
        /// the table the column belongs to (empty when no join node matches) and Operator the bare
        /// report column name.
        /// </summary>
        private FilterDefinition ResolveColumn(SqlColumn column) {
            FilterDefinition result = ResolveColumnCore(column, false);
            return result;
        }
        private FilterDefinition ResolveColumnCore(SqlColumn column, bool qualified)
        {
            FilterDefinition definition = new FilterDefinition();
            definition.Expression = column.GetTableName();
            // The default alias is the main table's alias, so an unqualified column is matched
            // against the nodes as a main-table column.
            string alias = statement.GetResolvedTable(tableName) != null ? statement.GetResolvedTable(tableName).GetAlias() : "";
            if (definition.Expression == null) {
                definition.Expression = tableName;
            }
            TableMetadata metadata = null;
            if (useFullNames) {
                string columnTable = column.GetTableName();
                if (statement != null && statement.GetResolvedTable(columnTable) != null) {
                    columnTable = statement.GetResolvedTableName(columnTable);
                }
                metadata = ConnectionStringParser2.Z(connection, columnTable);
            }
            definition.Operator = SalesforceStatementProcessor.ResolveReportColumn(useFullNames, metadata, column.GetColumnName());
            definition.Value = "";
            // Without a matching node, Name stays table.column built from the column's table or
            // the main table, and Value stays empty, so table checks against Value fail.
            definition.Name = definition.Expression + "." + definition.Operator;
            if (column.GetTable() != null)
            {
                alias = column.GetTable().GetAlias();
            }
            string columnName = column.GetColumnName();
            string resolvedName = columnName;
            if (joinNodes.Ih() > 0) {
                resolvedName = SalesforceStatementProcessor.ResolveReportColumn(useFullNames, metadata, columnName);
            }
            int priority = 99;
            JoinNode parentNode = null;
            JoinNode childNode = null;
            // A node whose joined table has the column's alias (priority 0) wins over one whose
            // base table has it (priority 1). Among equal priorities the first node wins, because
            // the test is a strict less-than.
            foreach (JoinNode node in joinNodes) {
                if (StringHelper.D(alias, node.Table.GetAlias())) {
                    int nodePriority = 1;
                    if (nodePriority < priority) {
                        parentNode = node;
                        childNode = null;
                        priority = nodePriority;
                    }
                }
                if (StringHelper.D(alias, node.JoinedTable.GetAlias())) {
                    int nodePriority = 0;
                    if (nodePriority < priority) {
                        parentNode = null;
                        childNode = node;
                        priority = nodePriority;
                    }
                }
            }
            // For a column of the joined table the path walks the node chain, giving for example
            // Contact.Account.Name, and Value becomes the root table.
            if (childNode != null) {
                TextBuilder path = new TextBuilder();
                AppendRelationshipPath(childNode, columnName, definition, path);
                definition.Name = path.ToString();
            } else if (parentNode != null) {
                definition.Name = SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, GetRelationshipTableName(parentNode, tableName)) + "." + resolvedName;
                definition.Value = SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, parentNode.Table.GetName());
            }
            FilterDefinition result = definition;
            return result;
        }
        /// <summary>
        /// Writes the relationship path for node, parents first through the recursion on Next,
        /// which passes a null column so only the last node adds the column name.
        /// </summary>
        private void AppendRelationshipPath(
            JoinNode node, string columnName, FilterDefinition definition, TextBuilder path)
        {
            if (node.Next != null)
            {
                AppendRelationshipPath(node.Next, null, definition, path);
            }
            // A parent-to-child node at the root starts the path with the child table's own name,
            // because inside the subquery the child table is the FROM object.
            if (node.isOuter && node.Next == null)
            {
                if (path.x() == 0)
                {
                    definition.Value = node.JoinedTable.GetName();
                }
                path.du(SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, node.JoinedTable.GetName()))
                    .du((columnName != null) ? "." + SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, node.JoinedTable.GetName(), columnName) : "");
            } else
            {
                // Polymorphic (namepointing) relationships accept only the fields listed in
                // ValidatePolymorphicColumn.
                if (node.isImplicit && columnName != null)
                {
                    ValidatePolymorphicColumn(columnName, node.Alias, tableName);
                }
                // Only the root of a child-to-parent chain writes the base table name and sets
                // Value; each node then adds its alias, and the last adds the column.
                if (node.Next == null)
                {
                    path.du(SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, GetRelationshipTableName(node, node.Table.GetName())));
                    definition.Value = node.Table.GetName();
                }
                path.du((node.Alias != null) ? "." + node.Alias : "")
                    .du((columnName != null) ? "." + SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, node.JoinedTable.GetName(), columnName) : "");
            }
        }
        /// <summary>
        /// Accepts only the listed field names, compared in lower case, and throws
        /// ConnectorException with the lower-cased name for any other field.
        /// </summary>
        private void ValidatePolymorphicColumn(String column, String relationship, String table) {
            column = column.ToLower();
            if (!column.Equals("alias") && !column.Equals("email") && !column.Equals("firstname") 
                && !column.Equals("isactive") && !column.Equals("lastname") && !column.Equals("lastreferencedate") 
                && !column.Equals("lastvieweddate") && !column.Equals("name") && !column.Equals("nameoralias") 
                && !column.Equals("phone") && !column.Equals("profileid") && !column.Equals("recordtypeid") 
                && !column.Equals("title") && !column.Equals("type") && !column.Equals("userroleid") 
                && !column.Equals("username") && !column.Equals("id")) {
                throw new ConnectorException("The column " + column + " is not available for the relationship " + relationship + " on table " + table + ".");
            }
        }
        /// <summary>
        /// When the node's base table is not the main table, the alias of an earlier node that
        /// joined that table is used instead of the table name, so a second-hop column is addressed
        /// through its relationship.
        /// </summary>
        private string GetRelationshipTableName(
            JoinNode node, string mainTable)
        {
            string name = node.Table.GetName();
            if (!StringHelper.D(mainTable, name))
            {
                foreach (JoinNode other in joinNodes)
                {
                    if (other.JoinedTable.GetName().ToLower().Equals(name.ToLower()) && other.Alias != null)
                    {
                        name = other.Alias;
                        break;
                    }
                }
            }
            string result = name;
            return result;
        }
        /// <summary>
        /// Turns each join into a JoinNode in order. A join ResolveJoin cannot resolve is added to
        /// skippedCriteria. Parent-to-child nodes bump childJoinCount and register their
        /// relationship under the lower-cased resolved child table name.
        /// </summary>
        private void BuildJoins(SqlSelectStatement select) {
            // With a null alias this is the first table that is not a nested join, used as the
            // parent side of every join.
            SqlTable mainTable = FindTableByAlias(select.GetTable(), null);
            SqlCollection<SqlJoin> joins = select.GetJoins();
            for (int i = 0; i < joins.Size(); i++) {
                JoinType joinType = joins.Get(i).GetJoinType();
                JoinNode node = ResolveJoin(mainTable, joins.Get(i), joinNodes, joins.Size(), joins.Get(i).GetCondition());
                if (node == null) {
                    skippedCriteria.Add(joins.Get(i));
                } else {
                    if (node.isOuter) {
                        if (joinType == JoinType.INNER) {
                            hasInnerJoin = true;
                        }
                        if (joinType == JoinType.LEFT) {
                            hasLeftJoin = true;
                        }
                        childJoinCount++;
                        childRelationships.Nv(SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, node.JoinedTable.GetName()).ToLower(), node.JoinCondition);
                    } else {
                        if (joinType == JoinType.INNER) {
                            hasRequiredJoin = true;
                        }
                    }
                    joinNodes.Add(node);
                }
            }
        }
        /// <summary>
        /// Resolves one join against the main table. It reduces a compound ON condition to one
        /// usable criterion, picks the target table from the ON aliases and builds the node,
        /// swapping the tables once for a single INNER join if needed. Returns null when the join
        /// is skipped.
        /// </summary>
        private JoinNode ResolveJoin(SqlTable mainTable, SqlJoin join, 
                       ItemList<JoinNode> nodes, int joinCount, SqlExpression condition) {
            JoinType joinType = join.GetJoinType();
            SqlCriteria joinCriteria = null;
            if (condition != null) {
                if (condition is SqlCriteria) {
                    joinCriteria = (SqlCriteria)condition;
                } else {
                    // A compound ON condition throws when ThrowOnError is false. When it is true,
                    // only AND is reduced: the left half is tried first, and whichever half is not
                    // used goes to skippedCriteria.
                    if (!ThrowOnError) {
                        throw new ApiException("InvalidJoin",
                                     "Only one criteria may be specified for a join condition.");
                    }
                    if (condition is SqlCondition && ((SqlCondition)condition).GetLogicOp() == SqlLogicalOperator.And)
                    {
                        JoinNode leftNode =
                            ResolveJoin(mainTable, join, nodes, joinCount, ((SqlCondition)condition).GetLeft());
                        if (leftNode != null) {
                            if (!skippedCriteria.Contains(((SqlCondition)condition).GetRight())) {
                                skippedCriteria.Add(((SqlCondition)condition).GetRight());
                            }
                            return leftNode;
                        }
                        if (!skippedCriteria.Contains(((SqlCondition)condition).GetLeft())) {
                            skippedCriteria.Add(((SqlCondition)condition).GetLeft());
                        }
                        return ResolveJoin(mainTable, join, nodes, joinCount, ((SqlCondition)condition).GetRight());
                    }
                    skippedCriteria.Add(condition);
                    return null;
                }
            }
            SqlTable targetTable = null;
            String targetAlias = null;
            if (joinCriteria == null) {
                targetTable = FindTableByAlias(join.GetTable(), null);
            } else {
                String rightAlias = null;
                String leftAlias = null;
                // ON conditions comparing something other than two columns are skipped without an
                // error.
                if (!(joinCriteria.GetLeft() is SqlColumn && joinCriteria.GetRight() is SqlColumn)) {
                    return null;
                }
                SqlColumn left = (SqlColumn)joinCriteria.GetLeft();
                SqlColumn right = (SqlColumn)joinCriteria.GetRight();
                // A side gets an alias only when it is not on the main table; when both sides are
                // on the main table, the right side's alias is used.
                if (!StringUtil.EqualsIgnoreCase(right.GetTableName(), mainTable.GetName())) {
                    rightAlias = right.GetTable().GetAlias();
                }
                if (!StringUtil.EqualsIgnoreCase(left.GetTableName(), mainTable.GetName())) {
                    leftAlias = left.GetTable().GetAlias();
                }
                if (rightAlias == null && leftAlias == null){
                    rightAlias = right.GetTable().GetAlias();
                }
                // When both sides name other tables, the target is the side not yet joined from
                // the main table according to existing nodes, defaulting to the right side.
                if (!StringUtil.IsNullOrEmpty(rightAlias) && !StringUtil.IsNullOrEmpty(leftAlias)) {
                    foreach (JoinNode node in joinNodes) {
                        if (node.JoinedTable.GetAlias().Equals(leftAlias) && node.Table.GetAlias().Equals(mainTable.GetAlias())){
                            targetAlias = rightAlias;
                            break;
                        }
                        if (node.JoinedTable.GetAlias().Equals(rightAlias) && node.Table.GetAlias().Equals(mainTable.GetAlias())){
                            targetAlias = leftAlias;
                            break;
                        }
                        
                    }
                    if (targetAlias == null) {
                        targetAlias = rightAlias;
                    }
                }else if (!StringUtil.IsNullOrEmpty(rightAlias)) {
                    targetAlias = rightAlias;
                } else {
                    targetAlias = leftAlias;
                }
                targetTable = FindTableByAlias(mainTable, targetAlias);
            }
            // FULL joins are rejected or skipped before any metadata lookup.
            if (joinType == JoinType.FULL) {
                if (!ThrowOnError) {
                    throw new ApiException("InvalidJoin",
                                 "Salesforce does not support FULL joins. There is no valid relationship from table " +
                                 mainTable.GetName() + " to " + targetTable.GetName() +
                                 " for the join condition specified in the query.");
                }
                return null;
            }
            if (targetTable == null) {
                if (!ThrowOnError) {
                    throw new ApiException("InvalidJoin", "Attempted to join to table " + FindTableByAlias(join.GetTable(), null) +
                                 " with ON condition referencing a table not recognized at this point [" + targetAlias +
                                 "].");
                }
                return null;
            }
            JoinNode result = CreateJoinNode(mainTable, targetTable, joinCriteria, joinType, nodes);
            // A single INNER join with no relationship from main to target is retried in the
            // reverse direction; success sets joinReversed, so ResolveTableName uses the new base
            // table.
            if (!result.isFiltered) {
                if (joinCount == 1 && joinType == JoinType.INNER) {
                    result = CreateJoinNode(targetTable, mainTable, joinCriteria, joinType,
                             nodes);
                }
                if (!result.isFiltered) {
                    if (!ThrowOnError) {
                        throw new ApiException("InvalidJoin",
                                     "Salesforce allows you to join based on a relationship between tables. There is no valid relationship from table " +
                                     mainTable.GetName() + " to " + targetTable.GetName() +
                                     " for the join condition specified in the query.");
                    }
                    return null;
                }
                joinReversed = true;
            }
            return result;
        }
        /// <summary>
        /// Prepares a SELECT once, guarded by initialized: it extracts pseudo-column criteria,
        /// collects tables, strips join criteria and builds join nodes, in that order. For
        /// GETDELETED statements it only reloads tableName and criteria on every call.
        /// </summary>
        private void Initialize() {
            if (statement is SqlSelectStatement) {
                if (!initialized) {
                    SqlSelectStatement select = (SqlSelectStatement) statement;
                    criteria = ExtractPseudoColumnCriteria(select.GetCriteria());
                    tableName = statement.GetTableName();
                    isJoinQuery = false;
                    // tables must be filled before RemoveJoinCriteria, which hands it to
                    // IsJoinCriteria.
                    tables = this.GetStatementTables(statement);
                    if (select.GetJoins() != null && select.GetJoins().Size() > 0) {
                        isJoinQuery = true;
                        SqlConditionNode condition = select.GetCriteria();
                        // For join queries criteria is recomputed from the statement's own WHERE
                        // tree, so it is RemoveJoinCriteria's result that the clause builders use.
                        criteria = RemoveJoinCriteria(condition, select.GetJoins());
                        // BuildJoins runs after isJoinQuery is set, because IsTableInOrderBy
                        // inside CreateJoinNode returns false otherwise.
                        BuildJoins((SqlSelectStatement) statement);
                    }
                    if (select != null) {
                        if (select.GetGroupBy() != null && select.GetGroupBy().Size() > 0) {
                            hasGroupBy = true;
                        }
                    }
                    initialized = true;
                }
            } else if (statement is SqlGetDeletedStatement) {
                tableName = statement.GetTableName();
                criteria = statement.GetCriteria();
            }
        }
       
        private SqlCollection<SqlTable> GetStatementTables(SqlStatement query) {
            SqlCollection<SqlTable> result = new SqlCollection<SqlTable>();
            if (query.GetTable() != null) {
                result.Add(FindTableByAlias(query.GetTable(), null));
            }
            if (query is SqlSelectStatement) {
                SqlCollection<SqlJoin> joins = ((SqlSelectStatement)query).GetJoins();
                foreach (SqlJoin join in joins) {
                    SqlTable table = FindTableByAlias(join.GetTable(), null);
                    if (table != null) {
                        result.Add(table);
                    }
                }
            }
            SqlCollection<SqlTable> statementTables = result;
            return statementTables;
        }
         /// <summary>
         /// For join queries, true when any ORDER BY column, or a column inside an ORDER BY
         /// function at any depth, is on the named table, ignoring case.
         /// </summary>
         private bool IsTableInOrderBy(String table) {
            bool found = false;
            if (statement != null && isJoinQuery) {
                SqlSelectStatement select = (SqlSelectStatement)statement;
                if (select.GetOrderBy() != null) {
                    SqlCollection<SqlOrderSpec> orderBy = select.GetOrderBy();
                    foreach (SqlOrderSpec spec in orderBy) {
                        SqlColumn column = (SqlColumn)spec.GetExpr();
                        if (column is SqlFormulaColumn) {
                            found = FormulaReferencesTable((SqlFormulaColumn)column, table);
                        } else if (column is SqlGeneralColumn) {
                            found = StringUtil.EqualsIgnoreCase(column.GetTableName(), table);
                        }
                        if (found) {
                            break;
                        }
                    }
                }
            }
            bool result = found;
            return result;
        }
        /// <summary>
        /// Set by Initialize to the statement's main table; empty until then.
        /// </summary>
        String tableName = "";
        /// <summary>
        /// Writes the ORDER BY text for columns resolving to table; for every spec with HasNulls,
        /// NULLS FIRST or NULLS LAST follows the AppendOrderSpec call.
        /// </summary>
        private string BuildOrderByClause(string table)
        {
            TextBuilder builder = new TextBuilder();
            if (statement != null) {
                SqlSelectStatement select = (SqlSelectStatement) statement;
                if (select.GetOrderBy() != null) {
                    SqlCollection<SqlOrderSpec> orderBy = select.GetOrderBy();
                    foreach (SqlOrderSpec spec in orderBy) {
                        SqlColumn column = (SqlColumn) spec.GetExpr();
                        AppendOrderSpec(spec, builder, table);
                        if (spec.HasNulls()) {
                            builder.du(" NULLS " + (spec.IsNullsFirst() ? "FIRST" : "LAST"));
                        }
                    }
                }
            }
            string result = builder.ToString();
            return result;
        }
        /// <summary>
        /// Writes one ORDER BY item. Formulas are written through AppendFormula with DESC only when
        /// descending. Columns are filtered by sortability, by the table they resolve to in join
        /// queries and by compound-field rules, then written with explicit ASC or DESC.
        /// </summary>
        public void AppendOrderSpec(SqlOrderSpec spec, TextBuilder builder, string table)
        {
            SqlColumn column = (SqlColumn)spec.GetExpr();
            if (column is SqlFormulaColumn) {
                TextBuilder formula = new TextBuilder();
                AppendFormula(formula, (SqlFormulaColumn)column);
                if (builder.x() > 0) {
                    builder.du(",");
                }
                builder.du(formula.ToString());
                if (spec.GetOrder() == SortOrder.Desc) {
                    builder.du(" DESC");
                }
            } else {
                string columnName = column.GetColumnName();
                // A column that objectDescribe marks sortable "false" is skipped without error; a
                // missing entry counts as sortable. objectDescribe is set only by
                // SetObjectDescribe or BuildPolymorphicRelations.
                if (objectDescribe != null && !StringUtil.GetBoolean(objectDescribe.rd(columnName, "sortable"), true)) {
                    return;
                }
                // In join queries a column is kept only when ResolveColumn says it belongs to the
                // given table, so parent columns stay in the main ORDER BY and child columns move
                // to their subquery.
                if (isJoinQuery) {
                    FilterDefinition definition = this.ResolveColumn(column);
                    if (definition.Value.ToLower().Equals(table.ToLower())) {
                        columnName = definition.Name;
                    } else {
                        columnName = "";
                    }
                }
                    
                if (!columnName.Equals("")) {
                    // restrictCompoundFields is set by SetAllowAnyOrder. An address compound field
                    // throws when ThrowOnError is false and is dropped otherwise.
                    if (restrictCompoundFields && objectDescribe != null) {
                        ColumnInfo[] infos = objectDescribe.g();
                        foreach (ColumnInfo info in infos) {
                            if (StringUtil.EqualsIgnoreCase(info.GetColumnName(), columnName)) {
                                string compoundType = SalesforceStatementProcessor.GetCompoundFieldType(info);
                                if ("address".Equals(compoundType)) {
                                    if (!ThrowOnError)
                                    {
                                        throw new ApiException("500", "Field '{0}' can not be ordered in a query call.", columnName);
                                    }
                                    return;
                                }
                                break;
                            
                            }
                        }
                    }
                    
                    
                    
                    if (builder.x() > 0) {
                        builder.du(", ");
                    }
                    builder.du(SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, table, columnName));
                    builder.du(" " + (spec.GetOrder() == SortOrder.Asc ? "ASC":"DESC"));
                }
                
            }
        }
        /// <summary>
        /// Writes one GROUP BY item. A column is checked against objectDescribe for groupability
        /// and against aggregates in the select list; a function is accepted only if it is a
        /// calendar function. Items are separated by ", ".
        /// </summary>
        public void AppendGroupByColumn(TextBuilder builder, SqlExpression expression, IFunctionResolver resolver)
        {
            if (expression is SqlGeneralColumn) {
                SqlGeneralColumn column = (SqlGeneralColumn)expression;
                string columnName = column.GetColumnName();
                if (objectDescribe != null) {
                    ColumnInfo[] infos = objectDescribe.g();
                    foreach (ColumnInfo info in infos) {
                        if (StringUtil.EqualsIgnoreCase(info.GetColumnName(), columnName)) {
                            string compoundType = SalesforceStatementProcessor.GetCompoundFieldType(info);
                            // A column with isgroupable "false", or an address or location
                            // compound field, throws when ThrowOnError is false and is dropped
                            // otherwise.
                            if ("false".Equals(info.GetExtraInfo("isgroupable")) || "address".Equals(compoundType)
                                || "location".Equals(compoundType)) {
                                if (!ThrowOnError)
                                {
                                    throw new ApiException("500", "Field '{0}' can not be grouped in a query call.", columnName);
                                }
                                return;
                                
                            }
                            break;
                        }
                    }
                }
                // Grouping a column that a server-side aggregate in the select list also takes as
                // its first parameter is reported, for example GROUP BY Amount with SUM(Amount).
                foreach(SqlColumn selected in statement.GetColumns()){
                    if (selected is SqlFormulaColumn) {
                        if (resolver != null) {
                            SqlCollection<SqlExpression> parameters =
                                ((SqlFormulaColumn)selected).GetParameters();
                            string fullName = ((SqlGeneralColumn)expression).GetFullName();
                            IFunction function;
                            // A select function the resolver cannot resolve is logged and ignored
                            // for this check.
                            try {
                                function = resolver.ResolveFunction((SqlFormulaColumn)selected);
                            }catch (Exception ex) {
                                if (logger != null) {
                                    logger.LogException(3, "300", ex);
                                }
                                continue;
                            }

                            if (function.IsServerSideFunction() && function.IsAggregateFunction() && parameters.Size() > 0 &&
                                (parameters.Get(0) is SqlGeneralColumn)
                                && StringUtil.EqualsIgnoreCase(fullName, ((SqlGeneralColumn)parameters.Get(0)).GetFullName()))
                            {
                                ReportUnsupported(selected, "300",
                                    StringUtil.dH("Grouped field '{0}' should not be aggregated.",
                                           fullName));
                                return;
                            }
                        }
                    }
                }
                if (isJoinQuery) {
                    columnName = this.ResolveColumn(column).Name;
                } else {
                    columnName = column.GetColumnName();
                }
                builder.du((builder.x() == 0 ? "" : ", ")).du(SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, tableName, columnName));
            } else if (expression is SqlFormulaColumn) {
                bool isDateFunction = false;
                // The upper-cased full name is compared with Equals against CalendarFunctionNames.
                // Any other function throws when ThrowOnError is false and is dropped otherwise.
                string functionName = ((SqlFormulaColumn)expression).GetFullName().ToUpper();
                for (int i = 0; i < ProviderConfiguration.CalendarFunctionNames.Length; i++) {
                    if (ProviderConfiguration.CalendarFunctionNames[i].Equals(functionName)) {
                        isDateFunction = true;
                        break;
                    }
                }
                if (!isDateFunction && !ThrowOnError) {
                        throw ErrorFactory2.L("500",
                                    "Only date aggregate functions are allowed as grouping expressions.", new object[0]);
                }
                if (isDateFunction) {
                    TextBuilder formula = new TextBuilder();
                    AppendFormula(formula, (SqlFormulaColumn)expression);
                    builder.du((builder.x() == 0 ? "" : ", ")).du(formula.ToString());
                }
            }
        }
        bool initialized = false;
        private string endDate = null;

        /// <summary>
        /// Writes one aggregate select item such as SUM(Amount) followed by the alias from
        /// ConnectionStringParser2.L. COUNT forms are rewritten first, and the formula's parameter
        /// list is changed in place, unless keepParameters is set.
        /// </summary>
        public void AppendAggregateFormula(SqlStatement query, SqlFormulaColumn formula, TextBuilder builder, bool keepParameters) {
            if (builder.x() > 0) {
                builder.du(",");
            }
            string columnFunction = formula.GetColumnName();
            if (StringUtil.EqualsIgnoreCase(columnFunction, "COUNT")) {
                // Whether COUNT may take Id depends on the aggregatable extra info of the main
                // table's Id column. When it is false, COUNT() is written without an alias and the
                // method returns.
                bool aggregatable =
                    StringUtil.GetBoolean(ConnectionStringParser2.Z(connection, query.GetTableName()).W("Id").GetExtraInfo("aggregatable"), false);
                if (formula.GetParameters().Size() == 0) {
                    if (!keepParameters)
                    {
                        if (aggregatable)
                        {
                            formula.GetParameters().Add(new SqlGeneralColumn(query.GetTable(), "Id"));
                        } else {
                            builder.du("COUNT()");
                            return;
                        }
                    }
                } else if (formula.GetParameters().Size() == 1) {
                    SqlExpression parameter = formula.GetParameters().Get(0);
                    if (parameter is SqlValueExpression) {
                        // A value parameter with data type 11 is replaced by a wildcard whether or
                        // not keepParameters is set.
                        if (((SqlValueExpression)parameter).GetParameterDataType() == 11) {
                            formula.GetParameters().Clear();
                            formula.GetParameters().Add(new SqlWildcardColumn());
                        }
                    }
                    if (parameter is SqlWildcardColumn || parameter is SqlValueExpression) {
                        if (!keepParameters)
                        {
                            if (aggregatable)
                            {
                                formula.GetParameters().Clear();
                                formula.GetParameters().Add(new SqlGeneralColumn(query.GetTable(), "Id"));
                            } else {
                                builder.du("COUNT()");
                                return;
                            }
                        }
                    } else if (parameter is SqlFormulaColumn) {
                        SqlFormulaColumn distinct = (SqlFormulaColumn)parameter;
                        // COUNT(DISTINCT x) becomes COUNT_DISTINCT(x), or COUNT_DISTINCT(Id) when
                        // DISTINCT has no argument; any other function inside COUNT throws
                        // ApiException.
                        if ("DISTINCT".Equals(distinct.GetColumnName().ToUpper())) {
                            if (!keepParameters)
                            {
                                columnFunction = "COUNT_DISTINCT";
                                formula.GetParameters().Clear();
                                if (distinct.GetParameters().Size() > 0) {
                                    SqlExpression distinctParameter = distinct.GetParameters().Get(0);
                                    formula.GetParameters().Add(distinctParameter);
                                } else {
                                    formula.GetParameters().Add(new SqlGeneralColumn(query.GetTable(), "Id"));
                                }
                            }
                        } else {
                            throw new ApiException("Distinct",
                                         distinct.GetColumnName() + " cannot be used with COUNT, only DISTINCT is allowed.");
                        }
                    }
                }
            }
            bool first = true;
            SqlCollection<SqlExpression> parameters = formula.GetParameters();
            TableMetadata metadata = null;
            if (useFullNames) {
                metadata = ConnectionStringParser2.Z(connection, tableName);
            }
            foreach (SqlExpression expression in parameters)
            {
                // Parameters must be columns, or the DISTINCT form inside COUNT; anything else
                // throws ConnectorException.
                if (!(expression is SqlColumn || (formula.GetColumnName().ToUpper().Equals("COUNT") &&
                      (expression is SqlFormulaColumn) &&
                      ((SqlFormulaColumn)expression).GetColumnName().ToUpper().Equals("DISTINCT"))))
                {
                    throw new ConnectorException(
                        "Only column names may be specified as inputs for server side formulas.");
                }
                SqlColumn column = (SqlColumn)expression;
                if ((expression is SqlFormulaColumn) && ((SqlFormulaColumn)expression).GetColumnName().ToUpper().Equals("DISTINCT")
                    && !(columnFunction.ToUpper().Equals("COUNT") || columnFunction.ToUpper().Equals("COUNT_DISTINCT")))
                {
                    throw new ApiException("Distinct", columnFunction + " cannot be used with DISTINCT.");
                }
                // A nested function parameter is written by a recursive call, which adds its own
                // separator and alias inside the parentheses written here.
                if (column is SqlFormulaColumn)
                {
                    builder.du(column.GetColumnName() + "(");
                    AppendAggregateFormula(query, (SqlFormulaColumn)column, builder, keepParameters);
                    builder.du(")");
                }
                else
                {
                    String columnName = column.GetColumnName();
                    if (isJoinQuery)
                    {
                        FilterDefinition definition =
                            this.ResolveColumn(column);
                        // In parent-to-child queries every aggregate over a column throws, since
                        // all columns go through this branch when isJoinQuery is set.
                        if (childJoinCount > 0)
                        {
                            throw new ConnectorException("Aggregations on the Child table in Parent to Child queries are not supported by Salesforce.");
                        }
                        columnName = definition.Name;
                    }
                    if (!first)
                    {
                        builder.du(",");
                    }
                    else
                    {
                        // MINDATE is written as MIN; the function name goes out only before the
                        // first column, and later columns are separated by commas.
                        if (StringHelper.D(columnFunction, "MINDATE"))
                        {
                            builder.du("MIN(");
                        }
                        else
                        {
                            builder.du(columnFunction + "(");
                        }
                        first = false;
                    }
                    builder.du(SalesforceStatementProcessor.ResolveReportColumn(useFullNames, metadata, columnName));
                }
            }
            builder.du(") ");
            builder.du(ConnectionStringParser2.L(formula));
        }
        
		/// <summary>
		/// True when any leaf of the condition tree, under AND or OR, has a column or function
		/// argument on the named table on either side. Other node kinds give false.
		/// </summary>
		private bool IsTableInCriteria(String table, SqlExpression expression) {
            bool found = false;
            if (expression is SqlCondition) {
                found = IsTableInCriteria(table, ((SqlCondition)expression).GetLeft());
                if (!found) {
                    found = IsTableInCriteria(table, ((SqlCondition)expression).GetRight());
                }
            } else if (expression is SqlCriteria) {
                SqlCriteria condition = (SqlCriteria)expression;
                if (condition.GetLeft() is SqlFormulaColumn) {
                    found = FormulaReferencesTable((SqlFormulaColumn)condition.GetLeft(), table);
                } else if (condition.GetLeft() is SqlGeneralColumn) {
                    found = StringUtil.EqualsIgnoreCase(table, ((SqlGeneralColumn)condition.GetLeft()).GetTableName());
                }
                if (!found) {
                    if (condition.GetRight() is SqlFormulaColumn) {
                        found = FormulaReferencesTable((SqlFormulaColumn)condition.GetRight(), table);
                    } else if (condition.GetRight() is SqlGeneralColumn) {
                        found = StringUtil.EqualsIgnoreCase(table, ((SqlGeneralColumn)condition.GetRight()).GetTableName());
                    }
                }
            }
            bool result = found;
            return result;
		}
        /// <summary>
        /// Extracts the part of a condition tree that belongs to one table, or null. Under AND the
        /// matching sides are kept and combined. Under OR both sides must belong or neither,
        /// otherwise ApiException. For example, a.Name = 'X' AND c.LastName = 'Y' gives only
        /// c.LastName = 'Y' for Contact.
        /// </summary>
        private ConditionEntry ExtractTableCriteria(String table, SqlExpression expression) {
            ConditionEntry entry;
            if (expression == null) {
                return null;
            } else {
                entry = new ConditionEntry();
                // Every entry built here carries the requested table in Text, which the AND branch
                // checks on each side.
                entry.Text = table;
                if (expression is SqlCondition) {
                    SqlCondition condition = (SqlCondition)expression;
                    ConditionEntry left = this.ExtractTableCriteria(table, condition.GetLeft());
                    ConditionEntry right = this.ExtractTableCriteria(table, condition.GetRight());
                    if (condition.GetLogicOp() == SqlLogicalOperator.And) {
                        if (!(left != null && left.Text.Equals(table))) {
                            if (right != null && right.Text.Equals(table)) {
                                entry = right;
                            } else {
                                entry = null;
                            }
                        } else if (!(right != null && right.Text.Equals(table))) {
                            entry = left;
                        } else {
                            entry.Condition = new SqlCondition(left.Condition, SqlLogicalOperator.And, right.Condition);
                        }
                    } else if (condition.GetLogicOp() == SqlLogicalOperator.Or) {
                        if (left == null && right == null) {
                            entry = null;
                        } else if (!(left != null && right != null)) {
                            throw new ApiException("InvalidJoinCriteria",
                                "You cannot use the OR operator between conditions of two different tables.");
                        } else {
                            entry.Condition = new SqlCondition(left.Condition, SqlLogicalOperator.Or, right.Condition);
                        }
                    }
                } else {
                    SqlCriteria criteriaNode = (SqlCriteria)expression;
                    // A leaf belongs to the table when IsCriteriaForTable says its column, or a
                    // column inside its function, resolves to that table.
                    if (IsCriteriaForTable(table, criteriaNode)) {
                        entry.Condition = criteriaNode;
                    } else {
                        entry = null;
                    }
                }
                ConditionEntry result = entry;
                return result;
            }
        }
        /// <summary>
        /// Removes join equalities from the AND parts of a WHERE tree: a side that becomes null
        /// drops out and its sibling takes the AND's place. OR groups and NOT nodes are kept whole.
        /// For example, c.AccountId = a.Id AND c.LastName = 'Y' becomes c.LastName = 'Y'.
        /// </summary>
        private SqlConditionNode RemoveJoinCriteria(SqlExpression expression, SqlCollection<SqlJoin> joins) {
            SqlConditionNode result;
            if (expression == null) {
                result = null;
            }else if (expression is SqlCondition) {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLogicOp() == SqlLogicalOperator.And) {
                    SqlConditionNode left = RemoveJoinCriteria(condition.GetLeft(), joins);
                    SqlConditionNode right = RemoveJoinCriteria(condition.GetRight(), joins);
                    if (left == null) {
                        result = right;
                    }else if (right == null) {
                        result = left;
                    }else {
                        result = new SqlCondition(left, SqlLogicalOperator.And, right);
                    } 
                }else {
                    result = (SqlConditionNode)expression;
                }
            }else if (expression is SqlConditionNot) {
                result = (SqlConditionNode)expression;
            }else {
                SqlCriteria criteriaNode = (SqlCriteria)expression;
                if (IsJoinCriteria(criteriaNode, tables, joins)) {
                    result = null;
                } else {
                    result = criteriaNode;
                }
            }
            return result;
        }
        /// <summary>
        /// The WHERE tree used by the clause builders, set by Initialize.
        /// </summary>
        SqlConditionNode criteria = null;
        /// <summary>
        /// Removes from the AND parts of the tree every criterion whose left column is a pseudo
        /// column, storing its right value in pseudoColumnValues. OR and NOT nodes are kept whole,
        /// and a leaf that is not column-op-value fails with ConnectorException.
        /// </summary>
        private SqlConditionNode ExtractPseudoColumnCriteria(SqlExpression expression)
        {
            SqlConditionNode result;
            if (expression == null)
            {
                result = null;
            } else if (expression is SqlCondition) {
                SqlCondition condition = (SqlCondition)expression;
                if (condition.GetLogicOp() == SqlLogicalOperator.And) {
                    SqlConditionNode left = ExtractPseudoColumnCriteria(condition.GetLeft());
                    SqlConditionNode right = ExtractPseudoColumnCriteria(condition.GetRight());
                    if (left == null) {
                        result = right;
                    } else if (right == null) {
                        result = left;
                    } else {
                        result = new SqlCondition(left, SqlLogicalOperator.And, right);
                    }
                } else {
                    result = (SqlConditionNode) expression;
                }
            } else if (expression is SqlConditionNot) {
                result = (SqlConditionNode)expression;
            }else {
                try
                {
                    SqlCriteria criteriaNode = (SqlCriteria)expression;
                    SqlColumn column = (SqlColumn)criteriaNode.GetLeft();
                    string columnName = column.GetColumnName();
                    string value = criteriaNode.GetRight().Evaluate().GetValueAsString(null);
                    if (pseudoColumns.ContainsKey(columnName.ToLower())) {
                        pseudoColumnValues.Nv(columnName, value);
                        result = null;
                    }else {
                        result = criteriaNode;
                    }
                }catch (Exception ex) {
                    throw new ConnectorException(ExceptionMessages.j(ex));
                }
            }
            SqlConditionNode node = result;
            return node;
        }
        /// <summary>
        /// Decides whether a leaf criterion belongs to the table by the Value of ResolveColumn. For
        /// a function on the left, any column parameter on the table counts; a function
        /// AppendFormula writes nothing for is reported as unsupported and gives false.
        /// </summary>
        private bool IsCriteriaForTable(
            string table, SqlCriteria condition)
        {
            bool matches = false;
            if ((condition.GetLeft() is SqlGeneralColumn))
            {
                SqlGeneralColumn column = (SqlGeneralColumn) condition.GetLeft();
                FilterDefinition definition = this.ResolveColumn(column);
                if (StringUtil.EqualsIgnoreCase(definition.Value, table))
                {
                    matches = true;
                }
            } else if ((condition.GetLeft() is SqlFormulaColumn)) {
                TextBuilder builder = new TextBuilder();
                SqlFormulaColumn formula = (SqlFormulaColumn)condition.GetLeft();
                AppendFormula(builder, formula);
                if (builder.x() == 0) {
                    ReportUnsupported(condition, "Evaluation", "The specified criteria cannot be supported by SOQL.");
                    bool unsupported = matches;
                    return unsupported;
                } else {
                    SqlCollection<SqlExpression> parameters = formula.GetParameters();
                    foreach (SqlExpression parameter in parameters) {
                        if (parameter is SqlGeneralColumn) {
                            FilterDefinition definition = this.ResolveColumn((SqlGeneralColumn)parameter);
                            if (StringUtil.EqualsIgnoreCase(definition.Value, table)) {
                                matches = true;
                            }
                        }
                    }
                }
            }
            bool result = matches;
            return result;
        }
        /// <summary>
        /// True for a column = column equality, where the right side is not a parameter, between
        /// two tables with column metadata, when either table's name equals a join's table name
        /// with case-sensitive Equals. Joins against nested query tables throw, and every exception
        /// is rethrown as ConnectorException.
        /// </summary>
        private bool IsJoinCriteria(SqlCriteria condition, SqlCollection<SqlTable> statementTables,
                        SqlCollection<SqlJoin> joins) {
            bool isJoin = false;
            ComparisonType comparison = condition.GetOperator();
            if (comparison == ComparisonType.EQUAL) {
                SqlExpression left = condition.GetLeft();
                SqlExpression right = condition.GetRight();
                if (left is SqlGeneralColumn && right is SqlGeneralColumn) {
                    {
                        if (!condition.IsRightParameter()) {
                            try {
                                ColumnInfo[] leftInfos = null;
                                ColumnInfo[] rightInfos = null;
                                SqlTable leftTable = ((SqlGeneralColumn)left).GetTable();
                                SqlTable rightTable = ((SqlGeneralColumn)right).GetTable();
                                string leftColumn = ((SqlGeneralColumn)left).GetColumnName();
                                string rightColumn = ((SqlGeneralColumn)right).GetColumnName();
                                {
                                    if (leftTable != null) {
                                        if (leftTable.IsNestedQueryTable()) {
                                            throw new ConnectorException("Unsupported join to a nested query " +
                                                                   leftTable.GetName() + ".");
                                        }
                                    }
                                }
                                {
                                    if (rightTable != null) {
                                        if (rightTable.IsNestedQueryTable()) {
                                            throw new ConnectorException("Unsupported join to a nested query " +
                                                                   rightTable.GetName() + ".");
                                        }
                                    }
                                }
                                if (leftTable != null) {
                                    leftInfos = GetColumnInfos((string) null, (string) null, leftTable.GetName());
                                }
                                if (rightTable != null) {
                                    rightInfos = GetColumnInfos((string) null, (string) null, rightTable.GetName());
                                }
                                if (leftInfos != null && rightInfos != null) {
                                    SqlCollectionEnum<SqlJoin> enumerator = joins.GetEnumerator();
                                    try {
                                        while (enumerator.MoveNext()) {
                                            SqlJoin join = enumerator.Current;
                                            if (leftTable.GetName().Equals(join.GetTableName())
                                                || rightTable.GetName().Equals(join.GetTableName())) {
                                                isJoin = true;
                                            }
                                        }
                                    } finally {
                                        if (enumerator != null) {
                                            enumerator.Dispose();
                                        }
                                    }
                                }
                            }catch (Exception ex) {
                                throw new ConnectorException(ExceptionMessages.j(ex));
                            }
                        }
                    }
                }
            }
            bool result = isJoin;
            return result;
        }
        private void AppendCondition(SqlConditionNode node, TextBuilder builder, SqlSelectStatement select, bool negate) {
            AppendCondition(node, builder, select, negate, false);
        }
        /// <summary>
        /// Writes a condition tree recursively. AND and OR groups are parenthesised, NOT flips
        /// negate for its subtree, and leaves go to AppendCriteria, or to AppendHavingCriteria for
        /// HAVING.
        /// </summary>
        private void AppendCondition(SqlConditionNode node, TextBuilder builder, SqlSelectStatement select, bool negate, bool having) {
            if (node == null) {
                return;
            }
            if (node is SqlCondition) {
                SqlCondition condition = (SqlCondition)node;
                TextBuilder combined = new TextBuilder();
                TextBuilder leftBuilder = new TextBuilder();
                TextBuilder rightBuilder = new TextBuilder();
                // A negated WHERE group negates each side and turns AND into OR and OR into AND.
                AppendCondition((SqlConditionNode)condition.GetLeft(), leftBuilder, select, negate, having);
                AppendCondition((SqlConditionNode)condition.GetRight(), rightBuilder, select, negate, having);
                // The operator flips only when negating outside HAVING. For NOT (A OR B), Or with
                // negate gives isOr false, so the group is written as NOT A AND NOT B.
                bool isOr = (condition.GetLogicOp() == SqlLogicalOperator.Or) != (negate && !having);
                string logicOp = "";
                if (!isOr) {
                    logicOp = "AND";
                } else {
                    // Once a criterion was skipped as unfilterable, every OR group is dropped with
                    // nothing written. Keeping the other half of an OR would match fewer rows than
                    // the OR.
                    if (hasUnfilterableColumn) {
                        return;
                    }
                    logicOp = "OR";
                    if (viewMode) {
                        ReportUnsupported(condition, "300", "Only AND logic operator is supported in views");
                        return;
                    }
                }
                // When one side wrote nothing, no operator is used and the other side stands alone
                // in parentheses.
                logicOp = leftBuilder.x() == 0 || rightBuilder.x() == 0 ? "" : " " + logicOp + " ";
                if (!(leftBuilder.x() == 0 && rightBuilder.x() == 0)) {
                    combined.du("(").du(leftBuilder).du(logicOp).du(rightBuilder).du(")");
                }
                // An OR with a missing side is not written, for the same reason as the
                // unfilterable case above.
                if (!(isOr && StringUtil.IsNullOrEmpty(logicOp))) {
                    builder.du(combined);
                }
            } else if (node is SqlConditionNot) {
                AppendCondition((SqlConditionNode)((SqlConditionNot)node).GetCondition(), builder, select, !negate, having);
            } else {
                SqlCriteria criteriaNode = (SqlCriteria)node;
                // A criterion comparing against the fixed literal in IsEmptyIdCriteria is recorded
                // in skippedCriteria and writes nothing.
                if (IsEmptyIdCriteria(criteriaNode)) {
                    skippedCriteria.Add(criteriaNode);
                } else {
                    if (node is SqlConditionInSelect) {
                        SqlConditionInSelect inSelect = (SqlConditionInSelect)node;
                        // For IN (SELECT ...) on a plain table, the subquery part is recorded in
                        // skippedCriteria once for each right column whose int_dstype is not
                        // tns:ID, and once if the left column's is not. AppendCriteria still runs
                        // afterwards.
                        if (inSelect.GetRightQuery().GetTable().GetQuery() == null) {
                            TableMetadata rightMetadata = ConnectionStringParser2.Z(connection, inSelect.GetRightQuery().GetTable().GetName());
                            SqlCollection<SqlColumn> rightColumns = inSelect.GetRightQuery().GetColumns();
                            foreach (SqlColumn rightColumn in rightColumns) {
                                if (!StringUtil.EqualsIgnoreCase(rightMetadata.rd(rightColumn.GetColumnName(), "int_dstype"), "tns:ID")) {
                                    skippedCriteria.Add(inSelect.GetRight());
                                }
                            }
                            string leftColumn = ((SqlGeneralColumn)inSelect.GetLeft()).GetColumnName();
                            TableMetadata leftMetadata = ConnectionStringParser2.Z(connection, tableName);
                            if (!StringUtil.EqualsIgnoreCase(leftMetadata.rd(leftColumn, "int_dstype"), "tns:ID")) {
                                skippedCriteria.Add(inSelect.GetRight());
                            }
                        }
                    }
                    if (!having) {
                        this.AppendCriteria(criteriaNode, builder, negate);
                    } else {
                        AppendHavingCriteria(criteriaNode, builder);
                    }
                }
            }
        }
        /// <summary>
        /// Writes one HAVING criterion as function(column) op value, for example COUNT(Id) &gt; 5.
        /// Only aggregate functions with exactly one column parameter are accepted; in join queries
        /// the column becomes its relationship path. The negate flag is not used here.
        /// </summary>
        private void AppendHavingCriteria(SqlCriteria condition, TextBuilder builder) {
            SqlExpression left = condition.GetLeft();
            if (left is SqlFormulaColumn) {
                string functionName = ((SqlFormulaColumn)left).GetColumnName();
                builder.du(functionName);
                builder.du("(");
                string argument = "";
                if (((SqlFormulaColumn)left).GetParameters().Size() == 1) {
                    SqlExpression parameter = ((SqlFormulaColumn)left).GetParameters().Get(0);
                    if (parameter is SqlWildcardColumn || parameter is SqlValueExpression) {
                        ReportUnsupported(condition, "sql:having", "The HAVING clause cannot aggregate functions with values/wildcards.");
                        return;
                    }
                    if (!(parameter is SqlGeneralColumn)) {
                        ReportUnsupported(condition, "sql:having", "The aggregate function  in the HAVING clause must take a column as the parameter.");
                        return;
                    }
                    SqlColumn column = (SqlColumn)((SqlFormulaColumn)left).GetParameters().Get(0);
                    argument = SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, column.GetTableName(), column.GetColumnName());
                    if (isJoinQuery) {
                        FilterDefinition definition = this.ResolveColumn(column);
                        argument = definition.Name;
                    }
                } else {
                    ReportUnsupported(condition, "sql:having", "The HAVING clause can only have aggregate funtions with one parameter in criteria.");
                    return;
                }
                builder.du(argument);
                builder.du(")");
            } else {
                ReportUnsupported(condition, "sql:having", "The HAVING clause can only have aggregate functions in the criteria.");
                return;
            }
            string op = condition.GetOperatorAsString();
            // IS and IS NOT are written as = null and != null, SOQL's form for null tests.
            if (op.Equals("IS")) {
                builder.du(" = null ");
            } else if (op.Equals("IS NOT")) {
                builder.du(" != null ");
            } else {
                builder.du(" ");
                builder.du(condition.GetOperatorAsString());
                builder.du(" ");
                try {
                    // The value is formatted with the connection's parser settings; an evaluation
                    // failure is reported as unsupported.
                    builder.du(condition.GetRight().Evaluate().GetValueAsString("", ((IAuditContext)connection).KK().j()));
                } catch (Exception ex) {
                    ReportUnsupported(condition, "sql:having", ExceptionMessages.j(ex));
                }
            }
        }
        /// <summary>
        /// True when a column parameter of the function, at any depth, is on the named table,
        /// ignoring case; the search stops at the first hit.
        /// </summary>
        private bool FormulaReferencesTable(SqlFormulaColumn formula, string table) {
            bool found = false;
            foreach (SqlExpression parameter in formula.GetParameters()) {
                if (parameter is SqlFormulaColumn) {
                    found = FormulaReferencesTable((SqlFormulaColumn)parameter, table);
                } else if (parameter is SqlGeneralColumn) {
                    found = StringUtil.EqualsIgnoreCase(table, ((SqlGeneralColumn)parameter).GetTable().GetName());
                }
                if (found) {
                    break;
                }
            }
            bool result = found;
            return result;
        }
        /// <summary>
        /// Writes name(arg, ...) for functions in ServerSideFunctionNames, compared without case.
        /// An unsupported name throws when ThrowOnError is false; when it is true builder.f(0) is
        /// called instead.
        /// </summary>
        private void AppendFormula(TextBuilder builder, SqlFormulaColumn formula) {
            string name = formula.GetColumnName();
            bool supported = false;
            string[] functionNames = ProviderConfiguration.ServerSideFunctionNames;
            for (int i = 0; i < functionNames.Length; i++) {
                if (StringUtil.EqualsIgnoreCase(name, functionNames[i])) {
                    supported = true;
                    break;
                }
            }
            if (!supported && ThrowOnError) {
                builder.f(0);
            } else {
                if (!supported) {
                    throw ErrorFactory2.L("500", "Unsupported function (" + formula.GetColumnName() + ").", new object[0]);
                }
                builder.du(name + "(");
                for (int i = 0; i < formula.GetParameters().Size(); i++) {
                    if (i > 0) {
                        builder.du(", ");
                    }
                    this.AppendFormulaParameter(formula.GetParameters().Get(i), builder);
                }
                builder.du(")");
            }
        }
        /// <summary>
        /// Writes one function argument: a nested function, a column name (its relationship path in
        /// join queries) or a literal value. Other expression kinds write nothing.
        /// </summary>
        private void AppendFormulaParameter(SqlExpression parameter, TextBuilder builder) {
            if (parameter is SqlFormulaColumn) {
                AppendFormula(builder, (SqlFormulaColumn)parameter);
                if (builder.x() == 0 && !ThrowOnError) {
                    throw ErrorFactory2.L("500", "Unsupported function (" + ((SqlFormulaColumn)parameter).GetColumnName() + ").", new object[0]);
                }
            } else if (parameter is SqlGeneralColumn) {
                string name = ((SqlGeneralColumn)parameter).GetColumnName();
                if (isJoinQuery) {
                    FilterDefinition definition = this.ResolveColumn((SqlColumn)parameter);
                    name = definition.Name;
                }
                builder.du(name);
            } else if (parameter is SqlValueExpression) {
                builder.du(((SqlValueExpression)parameter).GetParameterValueAsString());
            }
        }
        /// <summary>
        /// Writes one WHERE leaf as (column op value). It checks filterability and SOQL limits,
        /// maps negation onto NOT, NOT IN and null tests, formats the value from the column's
        /// int_dstype, renders subqueries and IN lists, and maps multipicklist comparisons to
        /// includes or excludes.
        /// </summary>
        private void AppendCriteria(SqlCriteria condition, TextBuilder builder, bool negate) {
            if (condition == null) {
                return;
            }
            string columnName = condition.GetResolvedLeftName();
            FilterDefinition definition = null;
            TableMetadata metadata = null;
            bool isFormula = false;
            bool supported = true;
            string formulaName = null;
            ColumnInfo columnInfo = null;
            SqlExpression left = condition.GetLeft();
            // A function on the left is allowed only if it is a server-side function; its text
            // becomes the column part and the value is formatted as a number, except for tolabel.
            if (left is SqlFormulaColumn) {
                TextBuilder formula = new TextBuilder();
                AppendFormula(formula, (SqlFormulaColumn)left);
                if (IsAggregateFunction((SqlFormulaColumn)left)) {
                    formulaName = ((SqlFormulaColumn)left).GetColumnName();
                    columnName = formula.ToString();
                    isFormula = true;
                } else {
                    supported = false;
                }
            } else if (isJoinQuery) {
                definition = this.ResolveColumn((SqlColumn)condition.GetLeft());
                string definitionTable = definition.Expression;
                columnName = definition.Name;
                metadata = ConnectionStringParser2.Z(connection, definitionTable);
            } else {
                columnName = condition.GetResolvedLeftName();
                try {
                    metadata = ConnectionStringParser2.Z(connection, tableName);
                    ColumnInfo info = ConnectionStringParser2.wS(columnName, metadata);
                    // A column must be filterable or a pseudo column. On PickListValues and
                    // JobRecordResultsV2 only = is allowed, and with restrictCompoundFields
                    // compound fields are refused.
                    bool filterable = StringUtil.GetBoolean(info.GetExtraInfo("filterable"), false);
                    if (!filterable) {
                        filterable = StringUtil.GetBoolean(info.GetExtraInfo("IsPseudoColumn"), false);
                    }
                    if (filterable && (StringUtil.EqualsIgnoreCase(tableName, "PickListValues") || StringUtil.EqualsIgnoreCase(tableName, "JobRecordResultsV2"))) {
                        filterable = condition.GetOperator() == ComparisonType.EQUAL;
                    }
                    if (filterable && restrictCompoundFields) {
                        filterable = StringUtil.IsNullOrEmpty(SalesforceStatementProcessor.GetCompoundFieldType(info));
                    }
                    // The column is refused only when the found info really has this column name.
                    // It then throws, or when ThrowOnError is true it is recorded and
                    // hasUnfilterableColumn is set, which makes later OR groups drop out.
                    if (StringUtil.EqualsIgnoreCase(info.GetColumnName(), columnName) && !filterable) {
                        if (!ThrowOnError) {
                            throw new ConnectorException("Column is not filterable.");
                        }
                        skippedCriteria.Add(condition);
                        hasUnfilterableColumn = true;
                        return;
                    }
                } catch (ApiException) {
                }
            }
            string op = condition.GetOperatorAsString();
            // Description columns cannot be filtered; such criteria become unsupported and are
            // reported at the end.
            if (StringHelper.D(columnName, "description") || (definition != null && definition.Operator.ToLower().Equals("description"))) {
                supported = false;
            } else if (op.Equals("LIKE")) {
                string pattern = ((SqlValueExpression)condition.GetRight()).GetParameterValueAsString();
                // Character ranges in LIKE patterns are not supported. For example, 'A[1-5]%' or
                // 'x[a-c]' match this pattern (case is ignored), as do LIKE filters on id and on
                // reference-type columns.
                string rangePattern = "^.*\\[(\\d+-\\d+|[A-Z]-[A-Z])].*$";
                Regex rangeRegex = new Regex(rangePattern, RegexOptions.IgnoreCase);
                bool hasRange = rangeRegex.IsMatch(pattern);
                if (StringHelper.D(columnName, "id") || hasRange) {
                    supported = false;
                } else if (metadata != null) {
                    ColumnInfo info = metadata.Q(columnName, (string)null);
                    if (info != null) {
                        supported = !"reference".Equals(info.GetExtraInfo("sf_type"));
                    }
                }
            }
            // viewMode, set by SetViewMode, accepts only TableName = value; anything else is
            // reported and writes nothing.
            if (viewMode) {
                if (op.Equals("=")) {
                    if (!StringUtil.EqualsIgnoreCase(columnName, "TableName")) {
                        ReportUnsupported(condition, "300", "You can only filter with TableName.");
                        return;
                    }
                } else {
                    ReportUnsupported(condition, "300", "Only '=' is supported for this view.");
                    return;
                }
            }
            if (!supported) {
                // An unsupported criterion is written into a fresh builder, so none of its text
                // reaches the caller's builder.
                builder = new TextBuilder();
            }
            // FilterScope = value is captured into filterScope when metadata.W(columnName,
            // columnName) returns -1, and writes nothing.
            if (op.Equals("=") && StringUtil.EqualsIgnoreCase(columnName, "FilterScope") && metadata != null && metadata.W(columnName, columnName) == -1) {
                if (condition.GetRight() is SqlValueExpression) {
                    filterScope = ((SqlValueExpression)condition.GetRight()).GetParameterValueAsString();
                }
            } else {
                if (supported) {
                    builder.du("(");
                    // Negation of LIKE, NOT IN and the comparison operators is written as a
                    // leading NOT, so a negated Name = 'x' gives (NOT Name = 'x').
                    if ((op.Equals("LIKE") || op.Equals("NOT IN") || IsComparisonOperator(op)) && negate) {
                        builder.du("NOT ");
                    }
                    // A negated IN becomes NOT IN; the NOT prefix above is not used for it.
                    if ((op.Equals("IN") && negate) || op.Equals("NOT IN")) {
                        op = "NOT IN";
                    }
                    builder.du(SalesforceStatementProcessor.ResolveColumnName(useFullNames, connection, tableName, columnName));
                    // IS and IS NOT are written as = null and != null, swapped when negated.
                    if (op.Equals("IS")) {
                        if (!negate) {
                            builder.du(" = null ");
                        } else {
                            builder.du(" != null ");
                        }
                    } else if (op.Equals("IS NOT")) {
                        if (negate) {
                            builder.du(" = null ");
                        } else {
                            builder.du(" != null ");
                        }
                    } else {
                        string valueType = isFormula && !StringUtil.EqualsIgnoreCase(formulaName, "tolabel") ? "number" : "string";
                        bool isSubQuery = false;
                        bool isList = false;
                        string value = null;
                        // Comparing two columns is reported; when ThrowOnError is true the
                        // criterion is still written after the report.
                        if (IsComparisonOperator(op) && condition.GetLeft() is SqlGeneralColumn && condition.GetRight() is SqlGeneralColumn) {
                            ReportUnsupported(condition, "300", "Filtering using operators `=, !=, <, >, <=, >=, <>` does not work when both operands are columns.");
                        }
                        if (!isFormula) {
                            string lookupName = columnName;
                            if (definition != null) {
                                lookupName = definition.Operator;
                            }
                            // The column's int_dstype, lower-cased, decides how the value is
                            // formatted; without metadata the value is treated as a string.
                            if (metadata != null) {
                                ColumnInfo info = metadata.Q(lookupName, (string)null);
                                if (info != null && info.GetColumnName() != null) {
                                    string dataType = SalesforceStatementProcessor.GetExtraInfoOrOther(info, "int_dstype");
                                    if (dataType != null) {
                                        valueType = dataType.ToLower();
                                    }
                                    columnInfo = info;
                                }
                            }
                            valueType = valueType.ToLower();
                            try {
                                SqlExpression right = condition.GetRight();
                                // A subquery becomes (SELECT ... FROM ... WHERE ...) built by a
                                // second SoqlBuilder that shares only the full-names setting.
                                // Subqueries on the statement's own table are reported, and op is
                                // forced to IN or NOT IN.
                                if (right is SqlSubQueryExpression) {
                                    SqlQueryStatement query = ((SqlSubQueryExpression)right).GetQuery();
                                    if (query is SqlSelectStatement) {
                                        if (query.GetTableName().ToLower().Equals(statement.GetTableName().ToLower())) {
                                            ReportUnsupported(right, "300", "Sub-queries are on the same object are not supported by Salesforce.");
                                            return;
                                        }
                                        SoqlBuilder subBuilder = new SoqlBuilder(connection, (SqlSelectStatement)query);
                                        subBuilder.SetFullNames(useFullNames);
                                        string subWhere = subBuilder.BuildWhereClause();
                                        value = "(SELECT " + subBuilder.BuildSelectClause() + " FROM " + SalesforceStatementProcessor.ResolveTableName(useFullNames, connection, query.GetTableName());
                                        if (subWhere != null && !subWhere.Equals("")) {
                                            value = value + " WHERE " + subWhere;
                                        }
                                        value += ")";
                                        op = op.Equals("NOT IN") ? "NOT IN" : "IN";
                                        valueType = "string";
                                        isSubQuery = true;
                                    }
                                }
                                if (value == null) {
                                    // The date test must come before the time test, because a type
                                    // ending in datetime also ends in time.
                                    if (valueType.EndsWith("datetime") || valueType.EndsWith("date")) {
                                        value = condition.GetRight().Evaluate().GetDateTimeValueAsString("", false).Trim();
                                    } else if (valueType.EndsWith("time")) {
                                        value = DateValue.j(condition.GetRight().Evaluate().GetValueAsString(""), false, true).ae("");
                                    } else {
                                        ParserSettings settings = ((IAuditContext)connection).KK();
                                        value = condition.GetRight().Evaluate().GetValueAsString("", settings.j()).Trim();
                                        // Double values are reformatted through the parser
                                        // settings. For a custom field, whose internal name ends
                                        // in __c, a whole number such as 5 gets ".0" and becomes
                                        // 5.0.
                                        if (valueType.EndsWith("double")) {
                                            double number = (double)settings.p(value, 8, -1);
                                            value = StringUtil.dp(number);
                                            if (columnInfo != null && StringUtil.Coalesce(SalesforceStatementProcessor.GetExtraInfoOrOther(columnInfo, "internal"), "").EndsWith("__c") && !value.Contains(".")) {
                                                value += ".0";
                                            }
                                        }
                                    }
                                }
                            } catch (Exception ex) {
                                throw new ApiException("", ExceptionMessages.j(ex));
                            }
                            // IN lists that are not dates become (v1,v2,...), with NUMBER values
                            // bare and others quoted.
                            if ((StringHelper.D(op, "IN") || StringHelper.D(op, "NOT IN")) && !isSubQuery) {
                                isList = true;
                                // For date or datetime columns the list is expanded into col = d1
                                // OR col = d2, or col != d1 AND col != d2 for NOT IN, with no list
                                // parentheses.
                                bool isDate = valueType.EndsWith("datetime") || valueType.EndsWith("date");
                                bool exclude = StringHelper.D(op, "NOT IN");
                                TextBuilder listBuilder = new TextBuilder();
                                TextBuilder items = new TextBuilder();
                                if (!isDate) {
                                    listBuilder.du("(");
                                }
                                try {
                                    if (condition.GetRight() is SqlExpressionList) {
                                        SqlExpressionList list = (SqlExpressionList)condition.GetRight();
                                        foreach (SqlExpression item in list.GetExprList()) {
                                            string itemValue = ((SqlValueExpression)item).Evaluate().GetValueAsString("");
                                            if (isDate) {
                                                AppendDateCondition(items, valueType, itemValue, exclude, columnName);
                                            } else {
                                                if (items.x() > 0) {
                                                    items.du(",");
                                                }
                                                if (SqlValueType.NUMBER == ((SqlValueExpression)item).Evaluate().GetValueType()) {
                                                    items.du(itemValue);
                                                } else {
                                                    items.du(QuoteValue(itemValue, condition.GetOperator()));
                                                }
                                            }
                                        }
                                        listBuilder.du(items.ToString());
                                    } else {
                                        if (condition.GetRight() is SqlGeneralColumn) {
                                            // A column on the right of IN is refused.
                                            throw new ConnectorException("The right criteria is a general column which does not supported in this version.");
                                        }
                                        string itemValue = ((SqlValueExpression)condition.GetRight()).Evaluate().GetValueAsString("");
                                        if (isDate) {
                                            AppendDateCondition(items, valueType, itemValue, exclude, columnName);
                                            listBuilder.du(items);
                                        } else {
                                            if (SqlValueType.NUMBER == ((SqlValueExpression)condition.GetRight()).Evaluate().GetValueType()) {
                                                listBuilder.du(itemValue);
                                            } else {
                                                listBuilder.du(QuoteValue(itemValue, condition.GetOperator()));
                                            }
                                        }
                                    }
                                    if (!isDate) {
                                        listBuilder.du(")");
                                    }
                                    value = listBuilder.ToString();
                                } catch (Exception ex) {
                                    throw new ApiException("", ExceptionMessages.j(ex));
                                }
                            }
                        } else {
                            try {
                                value = condition.GetRight().Evaluate().GetValueAsString("", ((IAuditContext)connection).KK().j()).Trim();
                            } catch (Exception ex) {
                                throw new ApiException("", ExceptionMessages.j(ex));
                            }
                        }
                        // On multipicklist columns, IN and = become includes, while NOT IN and !=
                        // become excludes.
                        if ((op.Equals("IN") || op.Equals("NOT IN") || op.Equals("=") || op.Equals("!=")) && columnInfo != null) {
                            string sfType = columnInfo.GetExtraInfo("sf_type");
                            if (!StringUtil.IsNullOrEmpty(sfType) && sfType.Equals("multipicklist")) {
                                op = op.Equals("IN") || op.Equals("=") ? "includes" : "excludes";
                            }
                        }
                        builder.du(" ").du(op).du(" ");
                        if (valueType.EndsWith("string") || valueType.EndsWith("id")) {
                            // Single string and id values are quoted through QuoteValue, and an
                            // empty value becomes ''. Lists and subqueries are already in final
                            // form.
                            if (!isList && !isSubQuery) {
                                if (StringUtil.IsNullOrEmpty(value)) {
                                    value = "''";
                                } else {
                                    value = QuoteValue(value, condition.GetOperator());
                                }
                            }
                            string originalOp = condition.GetOperatorAsString();
                            // An includes or excludes that came from = or != needs the value in
                            // parentheses, for example includes ('a').
                            if ((op.Equals("includes") || op.Equals("excludes")) && (originalOp.Equals("=") || originalOp.Equals("!="))) {
                                value = "(" + value + ")";
                            }
                            builder.du(value);
                        } else if (valueType.EndsWith("datetime") || valueType.EndsWith("date")) {
                            if (isList) {
                                builder.c(builder.k("(") + 1, builder.x(), "");
                            } else {
                                // A single date value is reformatted, yyyy-MM-dd for date columns
                                // and the default form for datetime; a parse failure keeps the
                                // original text.
                                string formatted = "";
                                try {
                                    DateValue date = DateValue.j(value, false, true);
                                    if (valueType.EndsWith("datetime")) {
                                        formatted = date.ae("");
                                    } else if (valueType.EndsWith("date")) {
                                        formatted = date.ae("yyyy-MM-dd");
                                    }
                                } catch (Exception) {
                                }
                                if (!formatted.Equals("")) {
                                    value = formatted;
                                }
                            }
                            builder.du(value);
                        } else if (valueType.EndsWith("boolean")) {
                            if (isList) {
                                throw new ApiException("SFSQL", "The IN and NOT IN operators are supported with only string and number columns.");
                            }
                            // Boolean values are written as true or false, with anything
                            // unparsable becoming false; IN lists are refused.
                            builder.du(StringUtil.GetBoolean(value, false) ? "true" : "false");
                        } else if (valueType.EndsWith("int") && !isList && !decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _)) {
                            builder.du(QuoteValue(value, condition.GetOperator()));
                        } else {
                            builder.du(value);
                        }
                    }
                    builder.du(")");
                }
                // Unsupported criteria are reported only here, after the checks above.
                if (!supported) {
                    ReportUnsupported(condition, "Evaluation", "The specified criteria cannot be supported by SOQL.");
                }
            }
        }
        private static bool IsComparisonOperator(string op) {
            bool result = op.Equals("=") || op.Equals("!=") || op.Equals("<>") || op.Equals("<") || op.Equals("<=") || op.Equals(">") || op.Equals(">=");
            return result;
        }
        /// <summary>
        /// Central switch for ThrowOnError: false throws ApiException with the given code, true
        /// records the item in skippedCriteria.
        /// </summary>
        private void ReportUnsupported(object item, string code, string message) {
            if (!ThrowOnError) {
                throw new ApiException(code, message);
            }
            skippedCriteria.Add(item);
        }
        /// <summary>
        /// True when ConnectionStringParser2.X accepts the criterion and one of its values equals
        /// the fixed literal below. The entries of values.Nr() are checked, or values.mz() when
        /// that list has no entries.
        /// </summary>
        private bool IsEmptyIdCriteria(SqlCriteria condition) {
            ColumnNameHolder values = new ColumnNameHolder();
            if (ConnectionStringParser2.X(condition, new ColumnNameHolder(), values, objectDescribe, condition.GetOperator(), "other:internalname")) {
                if (values.Nr() != null && values.Nr().Ih() > 0) {
                    foreach (string value in values.Nr()) {
                        if ("000000000000000AAA".Equals(value)) {
                            return true;
                        }
                    }
                } else if ("000000000000000AAA".Equals(values.mz())) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when the function's name is in ServerSideFunctionNames, compared without case.
        /// </summary>
        public bool IsAggregateFunction(SqlFormulaColumn formula) {
            bool found = false;
            string[] functionNames = ProviderConfiguration.ServerSideFunctionNames;
            for (int i = 0; i < functionNames.Length; i++) {
                if (StringUtil.EqualsIgnoreCase(functionNames[i], formula.GetColumnName())) {
                    found = true;
                    break;
                }
            }
            bool result = found;
            return result;
        }
        /// <summary>
        /// Adds one date from an IN or NOT IN list as col = value joined by OR, or col != value
        /// joined by AND when excluding. Only ApiException from parsing is caught, and empty values
        /// are skipped.
        /// </summary>
        private void AppendDateCondition(TextBuilder builder, string valueType, string value, bool exclude, string columnName) {
            string formatted = "";
            try {
                DateValue date = DateValue.j(value, false, true);
                if (valueType.EndsWith("datetime")) {
                    formatted = date.ae("");
                } else if (valueType.EndsWith("date")) {
                    formatted = date.ae("yyyy-MM-dd");
                }
            } catch (ApiException) {
            }
            if (!formatted.Equals("")) {
                value = formatted;
            }
            if (!StringUtil.IsNullOrEmpty(value)) {
                if (builder.x() > 0) {
                    builder.du(exclude ? " AND " : " OR ");
                }
                builder.du(columnName).du(exclude ? " != " : " = ").du(value);
            }
        }
        /// <summary>
        /// Reads the GETDELETED date range from an AND-only tree of &lt;, &lt;=, &gt; or &gt;=
        /// criteria on date columns. Any OR, any other operator, or any non-date column throws
        /// InvalidGetDeletedQuery.
        /// </summary>
        private void ParseDateRange(SqlConditionNode node, string[] dateColumns) {
            if (node == null) {
                return;
            } else if (node is SqlCondition) {
                SqlCondition condition = (SqlCondition)node;
                ParseDateRange((SqlConditionNode)condition.GetLeft(), dateColumns);
                switch(condition.GetLogicOp()) {
                    case SqlLogicalOperator.And:
                        break;
                    case SqlLogicalOperator.Or:
                        throw new ApiException("InvalidGetDeletedQuery",
                            "The GetDeleted query should be of the form: GETDELETED FROM TABLE WHERE [last updated column name] > DateTime AND [last updated column name] < DateTime;");
                        
                }
                    
                ParseDateRange((SqlConditionNode)condition.GetRight(), dateColumns);
            } else {
                SqlCriteria criteriaNode = (SqlCriteria)node;
                string columnName = criteriaNode.GetResolvedLeftName();
                string op = criteriaNode.GetOperatorAsString();
                bool isDateColumn = false;
                if (dateColumns != null) {
                    for (int i = 0; i < dateColumns.Length; i++) {
                        if (StringUtil.EqualsIgnoreCase(columnName, dateColumns[i])) {
                            isDateColumn = true;
                            break;
                        }
                    }
                }

                if (isDateColumn && (op.Equals("<") || op.Equals(">") || op.Equals("<=") || op.Equals(">="))) {
                    string value = null;
                    string formatted = "";
                    try {
                        value = criteriaNode.GetRight().Evaluate().GetValueAsString(null);
                    }catch (Exception ex) {
                        throw new ApiException("", ExceptionMessages.j(ex));
                    }
                    try{
                        DateValue date = DateValue.j(value, false, true);
                        formatted = date.ae("");
                    }catch (Exception) {
                    }
                    // < and <= set endDate and > and >= set startDate; a later criterion of the
                    // same direction overwrites an earlier one, and an unparsable date leaves an
                    // empty string.
                    if (op.Equals("<") || op.Equals("<=")) {
                        endDate = formatted;
                    }
                    if (op.Equals(">") || op.Equals(">=")) {
                        startDate = formatted;
                    }
                } else {
                    throw new ApiException("InvalidGetDeletedQuery",
                        "The GetDeleted query should be of the form: GETDELETED FROM TABLE WHERE [last updated column name] > DateTime AND [last updated column name] < DateTime;");
                    
                }
            }
        }
        private IDataConnection connection = null;
        private SqlStatement statement = null;
        private SqlSelectStatement selectStatement = null;
		/// <summary>
		/// Set by SetToolingApi; when true, currency columns are wrapped in convertCurrency(...) in
		/// the select list.
		/// </summary>
		bool convertCurrency = false;
		bool viewMode = false;
		/// <summary>
		/// Set by SetAllowAnyOrder; when true, compound fields are refused in ORDER BY and WHERE.
		/// </summary>
		bool restrictCompoundFields = false;
		private TableMetadata objectDescribe = null;
        public void SetObjectDescribe(TableMetadata metadata) {
			objectDescribe = metadata;
		}
        public void SetToolingApi(bool enabled) {
			convertCurrency = enabled;
		}
        public void SetViewMode(bool enabled) {
            viewMode = enabled;
        }
        /// <summary>
        /// Maps each parent-to-child child table, by lower-case resolved name, to the relationship
        /// name used in FROM Parent.Relationship subqueries.
        /// </summary>
        private NameDictionary<string, string> childRelationships = new NameDictionary<string, string>();
        
        private bool deferredMode = false;
        /// <summary>
        /// Turning the mode on creates a new deferredIndexes list; turning it off keeps the old
        /// list. It must be called before BuildSelectClause, whose result is cached.
        /// </summary>
        public void SetDeferredMode(bool enabled) {
			deferredMode = enabled;
			if (enabled) {
				deferredIndexes = new ItemList<int>();
			}

		}
		public bool IsDeferredMode(){
			bool result = deferredMode;
			return result;
		}
		public ItemList<Int32> GetDeferredIndexes(){
			ItemList<Int32> result = deferredIndexes;
			return result;
		}
		/// <summary>
		/// Returns the lower-cased text before the first dot, for example contact from
		/// Contact.LastName; a name with no dot, or one starting with a dot, is returned whole.
		/// </summary>
		private string GetRelationshipPrefix(string name){
			int length = name.IndexOf(".") > 0 ? name.IndexOf(".") : name.Length;
			string lowerName = name.ToLower();
			string result = StringHelper.S(lowerName, 0, length);
			return result;
		}
		/// <summary>
		/// Keeps names up to 25 characters and uses GroupField plus the index for longer ones,
		/// which callers detect to advance the index.
		/// </summary>
		private string GetGroupFieldAlias(string name, int index){
			string result;
			if ((name.Length <= 25)) {
				result = name;
			}else {
				result = "GroupField" + index;
			}
			return result;
		}
		/// <summary>
		/// Fetches the column infos of a single table through GetColumnInfoMap and looks them up by
		/// lower-case name.
		/// </summary>
		private ColumnInfo[] GetColumnInfos(string catalog,string schema,string table){
			ObjectList<string> tableNames = new ObjectList<string>();
			tableNames.Add(table);
			NameDictionary<string, ColumnInfo[]> columnInfos = GetColumnInfoMap(catalog, schema, tableNames);
			ColumnInfo[] result = columnInfos.U(table.ToLower());
			return result;
		}
		/// <summary>
		/// Loads column infos for every non-empty table name into a map keyed by lower-case name.
		/// Each call rebuilds the whole map, and any failure is rethrown as ApiException.
		/// </summary>
		private NameDictionary<string,ColumnInfo[]> GetColumnInfoMap(string catalog,string schema,ObjectList<string> tableNames){
			NameDictionary<string, ColumnInfo[]> map;
			try{
				map = new NameDictionary<string, ColumnInfo[]>();
				IEnumerator enumerator = tableNames.GetEnumerator();
				try{
					while (enumerator.MoveNext()){
						string table = (string) enumerator.Current;
						if (table != null && table.Length > 0){
							ColumnInfo[] infos = ConnectionStringParser2.M(connection, catalog, schema, table);
							map.Nv(table.ToLower(), infos);
						}
					}
				}finally{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null){
						disposable.Dispose();
					}
				}
			}catch (Exception ex){
				throw new ApiException("", ExceptionMessages.j(ex));
			}
			NameDictionary<string, ColumnInfo[]> result = map;
			return result;
		}
		/// <summary>
		/// Wraps a value in single quotes, escaping each quote with a backslash, and each backslash
		/// too except for LIKE, where pattern escapes pass through. For example O'Brien gives
		/// 'O\'Brien'.
		/// </summary>
		private string QuoteValue(string value, ComparisonType comparison){
			TextBuilder builder = new TextBuilder("'");
			for (int i = 0; i < value.Length; i++){
				char c = value[i];
				// && binds tighter than ||, so quotes are always escaped and backslashes only
				// outside LIKE.
				if (c == '\\' && comparison != ComparisonType.LIKE || c == '\''){
					builder.du('\\');
				}
				builder.du((char) c);
			}
			builder.du("'");
			string result = builder.ToString();
			return result;
		}
		public SqlStatement GetStatement(){
			SqlStatement result = statement;
			return result;
		}
        public SqlCollection<SqlTable> GetTables(){
			SqlCollection<SqlTable> result = tables;
			return result;
		}
		public void SetRawNames(bool enabled){
			useRawNames = enabled;
		}
		/// <summary>
		/// Read during Initialize and the Build methods, so it must be set before the first of them
		/// runs; a subquery builder gets the same value.
		/// </summary>
		public void SetFullNames(bool enabled){
			useFullNames = enabled;
		}
		public void SetTableNameOverride(string name){
			tableNameOverride = name;
		}
		public void SetAllowAnyOrder(bool enabled){
			restrictCompoundFields = enabled;
		}
		public void SetLogger(EvdeFen.Sql.ILogger value){
			logger = value;
		}
		/// <summary>
		/// Returns the FilterScope value captured while the WHERE clause was built; it is null if
		/// none was given or BuildWhereClause has not run.
		/// </summary>
		public string GetTableNameFilter() {
            string result = filterScope;
			return result;
		}

    }
}
