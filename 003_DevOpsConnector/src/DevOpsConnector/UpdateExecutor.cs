/*
 * Runs an UPDATE in one of three ways. PrepareForExecution checks read-only columns and views,
 * then DetermineInsertMode sets InsertMode: 0 passes the statement to the base class unchanged, 1
 * stages rows in the query cache as a temporary table and applies them with one statement, and 2
 * issues one UPDATE per matched row with that row's key values in its WHERE clause. For modes 1
 * and 2, CreateResultSet first fetches the key values with a SELECT built from the original
 * criteria, or from a literal IN list on a single key. When SET values reference columns, those
 * values are fetched too. The hasColumnReferences flag, set during mode selection, picks the
 * lookup and executor pair, so the lookup's column order must match what the executors read by
 * position.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace DevOpsConnector {
	internal class UpdateExecutor : InsertQuery {
		/// <summary>
		/// Extra-info key read from column metadata. A true value lets a non-key column appear in
		/// the WHERE clause next to the keys and still count as a key-only update in
		/// containsOnlyKeys.
		/// </summary>
		public static string ValidInWhereKey = "IsValidInWhere";

		/// <summary>
		/// Set by DetermineInsertMode when any SET value is a column or formula. CreateResultSet
		/// reads it to choose the lookup query and executor, so mode selection must run before
		/// execution.
		/// </summary>
		private bool hasColumnReferences;

		/// <summary>
		/// Mode 0 defers to the base execution. Otherwise one lookup result set is opened and
		/// handed to a single executor, and the finally block closes it whether the executor
		/// returns or throws.
		/// </summary>
		protected internal override IResultSet CreateResultSet() {
			if (this.InsertMode == 0) {
				return base.ExecuteStandard();
			} else {
				IResultSet irs = null;
				try {
					// With column references the lookup returns the referenced values ahead of the
					// keys, and the column-value executors are used; otherwise the lookup returns
					// keys only.
					if (hasColumnReferences) {
						irs = GetSelectResultSetWithPrimaryKeys();
						if (this.InsertMode == 1) {
							return AddBatchStatementInfo2(irs);
						}
						else {
							return ExecuteWithColumnValues(irs, null);
						}
					} else {
						irs = GetResulSet();
						if (this.InsertMode == 1) {
							return AddBatchStatementInfo(irs);
						} else {
							return ExecuteWithKeyCriteria(irs, null);
						} 
					}
				} finally {
					if (irs != null) {
						irs.Close();
					}
				}
				
			}
		} // ends CreateResultSet
		
		/// <summary>
		/// Runs the base initialization, then refuses the statement when change tracking is on, the
		/// provider lacks update capability and the parsed statement is an UPDATE.
		/// </summary>
		protected internal override void InitializeParameters() {
			base.InitializeParameters();
			if (this.isTracking && ! this.requestContext.HasCapability( ProviderFeature.Update ) && parser.GetUpdate() != null) {
			    throw MessageFormatter.Create( "UpdateStatement", "The provider does not allow the \"{0}\" operation.", new object[] { "UPDATE" } );
		    }
		}
		
		/// <summary>
		/// Nothing runs in query passthrough mode. The steps go in this order: bindings, then
		/// rewrites (which may replace cacheTable with the resolved table used by every later step
		/// and executor), then the read-only column check, then the view check when parameter
		/// binding is on.
		/// </summary>
		protected internal override void PrepareForExecution() {
			if (!this.requestContext.IsQueryPassthroughEnabled()) {
				this.PrepareBindings();
				if (ApplyRewrites()) {
					this.cacheTable = GetResolvedTable();
				} // ends if
				modifyUpdateStat(this.requestContext, parser.GetUpdate(), this.columnCache);
				if (this.enableParameterBinding) {
					base.ValidateNotView();
				} // ends if
				// With AllowNonKeyColumnInWhereClause off (default on), the criteria go through
				// KeyModificationChecker and the parser may be replaced; InsertMode is not
				// recomputed on that branch. Otherwise DetermineInsertMode picks the strategy and
				// sets hasColumnReferences.
				bool bIsSetKeyAllowCriteria = requestContext.GetBoolConnectionProperty("AllowNonKeyColumnInWhereClause", true);
				if (!bIsSetKeyAllowCriteria){
					if (this.columnCache == null) {
						this.columnCache = requestContext.GetStatementViews(parser.GetStatement());
					} // ends if
					KeyModificationChecker keyFiltering = new KeyModificationChecker(this.columnCache, GetResolvedTable(), true);
					if (keyFiltering.Modify(parser)) {
						ReplaceParser(parser);
					} // ends if
				}
				else {
					this.InsertMode = DetermineInsertMode(GetMetadata(), parser.GetStatement());
				}
			} // ends if
		} // ends PrepareForExecution

		/// <summary>
		/// Fills columnCache lazily from the statement's views so later read-only and key checks
		/// have table metadata. The base result tells PrepareForExecution whether to re-resolve
		/// cacheTable.
		/// </summary>
		public override bool ApplyRewrites() {
			if (null == this.columnCache) {
				this.columnCache = this.requestContext.GetStatementViews(parser.GetStatement());
			}
			NormalizeQuery(parser);
			return base.ApplyRewrites();
		}
		
		public override void NormalizeQuery(SqlParser parser) {
			base.NormalizeQuery(parser);
		}
		
		/// <summary>
		/// True only for the UPDATE ... SELECT form; DetermineInsertMode returns 0 for such
		/// statements.
		/// </summary>
		protected internal override bool HasSelectSource() {
			return (parser != null &&
								parser.GetUpdate() != null &&
								parser.GetUpdate().GetSelect() != null);
		}
		
		/// <summary>
		/// Returns the SELECT source's table, or null when any link of parser, UPDATE or SELECT is
		/// missing.
		/// </summary>
		protected internal override SqlTable GetSelectTable() {
			if (parser==null || parser.GetUpdate()==null ||
				parser.GetUpdate().GetSelect()==null) {
				return null;
			}
			SqlQueryStatement select = parser.GetUpdate().GetSelect();
			return select.GetTable();
		}
		
		/// <summary>
		/// Bulk means the batch operation mode is General, or BULK_UPDATE is among the bulk
		/// operations listed for this statement. DetermineInsertMode handles General before calling
		/// this, so there only the token test can yield mode 1.
		/// </summary>
		protected internal override bool IsBulkMode() {
			return (StringUtil.EqualsIgnoreCase("General", this.requestContext.GetStringOption(DbOptions.BatchOperationMode)) ||
					StringUtil.ContainsToken(this.requestContext.GetBulkOperations(parser.GetStatement()), "BULK_UPDATE"));
		}
		
		/// <summary>
		/// Builds the statement that applies staged temp-table rows in mode 1. The SET column list
		/// from the builder plus each bracketed key name serves as both the target list and the
		/// SELECT list over the temp table derived from cacheTable. Example: SET columns A, C and
		/// key K on table T give roughly UPDATE T (A, C, [K]) (SELECT A, C, [K] FROM temp-of-T).
		/// The buffer is emptied and reused once the column list is captured.
		/// </summary>
		protected internal override string BuildInsertFromTemp(SqlCollection<SqlColumn> columnList, ColumnInfo[] keyColumns) {
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			string selectColumns = builder.BuildColumns(columnList);
			SqlTextBuilder sqlb = new SqlTextBuilder(selectColumns);
			foreach(ColumnInfo key in keyColumns) {
				sqlb.Append(", [").Append(key.GetColumnName()).Append("]");
			}
			selectColumns = sqlb.ToString();
			sqlb.SetLength(0);
			
			string insertTargetTable = builder.BuildTable(this.cacheTable);
			sqlb.Append("UPDATE ").Append(insertTargetTable);
			sqlb.Append(" (").Append(selectColumns).Append(") ");
			sqlb.Append("(SELECT ").Append(selectColumns).Append(" FROM ");
			sqlb.Append(builder.BuildTable(SqlUtilities.BuildTempTable(this.cacheTable)));
			sqlb.Append(")");
			return sqlb.ToString();
		}
		
		/// <summary>
		/// Returns 0 for standard execution, 1 for the temp-table batch and 2 for one UPDATE per
		/// row. A missing or unnamed cacheTable and the UPDATE ... SELECT form both give 0 before
		/// any further checks.
		/// </summary>
		protected internal override int DetermineInsertMode(IDataMetadata metadata, SqlStatement stat) {
			if (this.cacheTable == null || StringUtil.IsNullOrEmpty(this.cacheTable.GetName())) {
				return 0;
			}
			if (HasSelectSource()) {
				return 0;
			}
			// When updates without a key are allowed, the result is 0 unless subquery updates are
			// disabled and the criteria contain an IN (SELECT ...) condition. Missing criteria
			// also give 0.
			if (this.requestContext.GetBoolOption(DbOptions.AllowUpdatesWithoutKey, false)) {
				if (this.requestContext.GetBoolOption(DbOptions.AllowUpdateWithSubQuery, true)) {
					return 0;
				}
				if (parser.GetStatement() != null && parser.GetStatement().GetCriteria() != null) {
					if (isSubQuerySkipCriteria((SqlExpression)parser.GetStatement().GetCriteria()) == false) {
						return 0;
					}
				} else {
					return 0;
				}
			}
			
			/* If a query plan was generated, do not process the criteria manually.
			 */
			IQueryEvaluationResult result = this.requestContext.CreateQueryEvaluator().CanExecuteCUD( new SQLQuery( parser, this.resultType, (string)null, (string)null ));
			if (ResultInfo.Complete == result.GetResultInfo()) {
				return 0;
			}

			/* If the set list contains non-constants */
			SqlUpdateStatement update = parser.GetUpdate();
			// One SET value that is a column or formula is enough to set the flag. Such statements
			// can never take the key-only mode 0 below.
			if (update != null) {
				SqlCollection<SqlColumn> setColumns = update.GetColumns();
				if (setColumns != null) {
					for (int i = 0; i < setColumns.Size(); i++) {
						SqlColumn setCol = setColumns.Get(i);
						SqlExpression setValue = setCol.GetValueExpr();
						if (setValue is SqlGeneralColumn || setValue is SqlFormulaColumn) {
							hasColumnReferences = true;
							break;
						}
					}
				}
			}

			/* Retrieve key columns */
			SqlCollection<SqlColumn> keyColumns = new SqlCollection<SqlColumn>();
			SqlCollection<SqlColumn> nonKeyColumnsToIgnore = new SqlCollection<SqlColumn>();
			ColumnInfo[] columns = GetColumnMetadata(metadata);

			// Splits table columns into keys and non-key columns flagged valid in WHERE. Any other
			// column named in the criteria later makes containsOnlyKeys fail.
			foreach (ColumnInfo columnInfo in columns) {
				string columnName = columnInfo.GetColumnName();
				bool isValidInWhere = StringUtil.ToBoolean(columnInfo.GetExtraInfo(ValidInWhereKey), false);
				if (columnInfo.GetIsKey()) {
					keyColumns.Add(new SqlGeneralColumn(columnName, columnName));
				} else if (isValidInWhere) {
					nonKeyColumnsToIgnore.Add(new SqlGeneralColumn(columnName, columnName));
				}
			}
			SqlConditionNode criteria = stat.GetCriteria();
			// If the criteria are a pure AND of equalities covering all keys (plus any
			// valid-in-WHERE columns), the source applies the update directly. ModifyStatement
			// still throws error 405 when the table has no key or a key is missing from its
			// metadata map.
			if (!hasColumnReferences && containsOnlyKeys(criteria, keyColumns, nonKeyColumnsToIgnore)) {
				if (this.columnCache == null) {
					this.columnCache = this.requestContext.GetStatementViews(parser.GetStatement());
				}
				ModifyStatement(parser.GetUpdate(), this.columnCache);
				return 0;
			}
			// Otherwise General batch mode forces per-row updates, the BULK_UPDATE token selects
			// the temp-table batch, and anything else falls back to per-row.
			if (StringUtil.EqualsIgnoreCase("General", this.requestContext.GetStringOption(DbOptions.BatchOperationMode))) {
				return 2;
			}
			if (IsBulkMode()) {
				return 1;
			}
			return 2;
		}
		
		/// <summary>
		/// Searches the criteria tree for an IN (SELECT ...) condition. Leaf criteria match only
		/// when they are SqlConditionInSelect, condition nodes recurse into the right side and then
		/// the left, and any other expression counts as no match.
		/// </summary>
		private bool isSubQuerySkipCriteria(SqlExpression expr) {
			if (expr is SqlCriteria) {
				if (expr is SqlConditionInSelect) {
					return true;
				}
			} else if (expr is SqlCondition) {
				SqlCondition condition = (SqlCondition)expr;
				if (isSubQuerySkipCriteria(condition.GetRight())) {
					return true;
				}
				if (isSubQuerySkipCriteria(condition.GetLeft())) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Resolves the batch size lazily and stores it in BatchSize. A stored 0 means not yet
		/// resolved, so resolution repeats on each call while it keeps yielding 0.
		/// </summary>
		protected internal override int GetBatchSize() {
			if (this.BatchSize == 0) {
				this.BatchSize = BatchHelper.ResolveBatchSize(this.requestContext, 2);
			}
			return this.BatchSize;
		}
		
		/**
		 * Create UPDATE query like below, without a WHERE clause
		 * UPDATE @tableName SET @forReplace
		 */
		protected internal virtual string BuildUpdateText(SqlCollection<SqlColumn> setKColumn) {
			// Reuses the parsed UPDATE for its target and drops its criteria, because callers
			// append a WHERE clause for each row. setKColumn replaces the SET list, so callers can
			// pass a list without key columns when AllowUpdateKeys is on.
			SqlUpdateStatement update = this.GetParser().GetUpdate();
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetUpdateStatement(update);
			builder.SetUpdateColumns(setKColumn);
			builder.SetCriteria(null);
			return builder.Build();
		}
		
		/**
		 * Create SELECT query like below
		 * SELECT @setKColumn FROM @table WHERE @whereKColumn = @key
		 */
		protected internal virtual string BuildKeySelectText(SqlCollection<SqlColumn> setKColumn) {
			// An empty column list means no key could be found, and the operation is refused
			// because individual rows could not be identified.
			if (setKColumn.Size() == 0){
				throw new Exception("This update, delete or upsert operation requires a primary key.");
			}
			SqlConditionNode conNode = this.GetParser().GetStatement().GetCriteria();
			SqlSelectStatement select = new SqlSelectStatement((Dialect)null);
			select.SetColumns(setKColumn);
			SqlUpdateStatement update = parser.GetUpdate();
			// The SELECT reuses the UPDATE's criteria so it returns the rows the UPDATE targets.
			// When the UPDATE has a FROM clause, its tables and joins replace cacheTable so that
			// qualified key and value columns resolve.
			if (update != null && update.GetFromClause() != null && update.GetFromClause().Size() > 0) {
				select.SetTables(update.GetFromClause());
			} else {
				select.SetTable(this.cacheTable);
			}
			if (conNode != null) {
				select.SetCriteria(conNode);
			}
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetStatement(select);
			return builder.Build();
		}
		
		/// <summary>
		/// Supplies keys to the key-criteria executors. A literal IN list on a single key column is
		/// turned into rows without querying the source; otherwise the key SELECT runs with the
		/// statement's own parameters.
		/// </summary>
		private IResultSet GetResulSet() {
			IResultSet res = alterSelectStatement(this.parser.GetStatement());
			if (res != null) {
				return res;
			}
			return base.ExecuteStatement(GetSelectSqlStat(), base.parameters);
		}
		
		/// <summary>
		/// Builds the lookup used when SET values reference columns. It selects, in order, each
		/// column or formula used as a SET value (in SET-list order), then every key qualified by
		/// the table that owns it. Example: SET A = B, C = 5 with key K selects B, then K.
		/// ExecuteWithColumnValues and AddBatchStatementInfo2 read values by these positions.
		/// </summary>
		private IResultSet GetSelectResultSetWithPrimaryKeys() {
			SqlCollection<SqlColumn> setKColumn = new SqlCollection<SqlColumn>();
			SqlCollection<SqlColumn> setColumns = this.parser.GetStatement().GetColumns();
			for (int i = 0; i < setColumns.Size(); i ++) {
				SqlExpression valueExp = setColumns.Get(i).GetValueExpr();
				if (valueExp is SqlGeneralColumn) {
					setKColumn.Add((SqlGeneralColumn)valueExp);
				} else if (valueExp is SqlFormulaColumn) {
					setKColumn.Add((SqlFormulaColumn)valueExp);
				}
			}
			ColumnInfo[] columns = GetColumnMetadata(GetMetadata());
			foreach (ColumnInfo column in columns) {
				string columnName = column.GetColumnName();
				if (column.GetIsKey()) {
					// A key whose table is found neither in cacheTable nor in the FROM clause
					// aborts the update with an error naming that table.
					SqlTable table = GetTableFromUpdateFromClause(column);
					if (table == null) {
						throw MessageFormatter.Create("Update", "The table [{0}] does not exist.", new object[] { column.GetTableName() });
					}
					setKColumn.Add(new SqlGeneralColumn(table, 
														columnName, 
														columnName));
				}
			}
			String selectStat = BuildKeySelectText(setKColumn);
			return base.ExecuteStatement(SqlParser.Parse(selectStat), base.parameters);
		}
		
		/// <summary>
		/// Without a FROM clause, only cacheTable and its joins are searched. Otherwise each FROM
		/// entry is tried in order and the first match wins.
		/// </summary>
		private SqlTable GetTableFromUpdateFromClause(ColumnInfo column) {
			SqlCollection<SqlTable> updateFromClause = this.parser.GetUpdate().GetFromClause();
			if (updateFromClause == null || updateFromClause.Size() <= 0) {
				return GetTable(this.cacheTable, column);
			}
			for (int i = 0; i < updateFromClause.Size(); i++) {
				SqlTable result = GetTable(updateFromClause.Get(i), column);
				if (result != null) {
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search by case-insensitive table name: the table itself, then its joined
		/// table, then its nested join. Returns null when nothing matches.
		/// </summary>
		private SqlTable GetTable(SqlTable table, ColumnInfo column) {
			if (table == null) {
				return null;
			}
			if (StringUtil.EqualsIgnoreCase(table.GetName(), column.GetTableName())) {
				return table;
			}
			SqlJoin join = table.GetJoin();
			if (join != null && join.GetTable() != null) {
				SqlTable result = GetTable(join.GetTable(), column);
				if (result != null) {
					return result;
				}
			}
			if (table.GetNestedJoin()!= null) {
				SqlTable result = GetTable(table.GetNestedJoin(), column);
				if (result != null) {
					return result;
				}
			}
			return null;
		}

		// handle updates whose criteria list the key values
		private IResultSet alterSelectStatement(SqlStatement statement) {
			// Collects the key columns; the fast path below applies only when there is exactly
			// one.
			ColumnGroup bu = new ColumnGroup();
			ColumnInfo[] keys = GetColumnMetadata(GetMetadata());
			foreach (ColumnInfo key in keys) {
				if (key.GetIsKey()) {
					bu.Add(key);
				}
			}
			ConstantResultSet resultSet = null;
			ItemList<DataRow2> rows = new ItemList<DataRow2>();
			SqlConditionNode uc = statement.GetCriteria();
			if (uc != null) {
				// Only a top-level criterion of the form column IN (...) qualifies. Anything else
				// leaves rows empty, and the method returns null so that GetResulSet runs the key
				// SELECT.
				if ((uc is SqlCriteria) &&
					((((SqlCriteria)uc).GetLeft() is SqlGeneralColumn) &&
					(((SqlCriteria)uc).GetOperator() == ComparisonType.IN))) {

					// We have an in criteria and the left is legal...
					SqlCriteria c = (SqlCriteria)uc;
					SqlGeneralColumn left = (SqlGeneralColumn)c.GetLeft();
					// The left column must equal the single key's name exactly; this comparison is
					// case-sensitive.
					if (bu.Size() == 1 && left.GetColumnName().Equals(bu.GetColumn(0).GetColumnName())) {
					
						// and the single-field key is the left side, lets check the right
						SqlExpression right = c.GetRight();
						if (right is SqlExpressionList) {

							SqlExpressionList expr = (SqlExpressionList)right;
							SqlExpression[] list = expr.GetExprList();

							// right side contains a series of primary key values, so create a row for each
							foreach (SqlExpression listExpr in list) {
								// Each list entry is read as a value expression and stored as a
								// string under the key column name, one row per entry. Example:
								// WHERE Id IN (3, 8) yields two rows, Id=3 and Id=8.
								SqlValueExpression sve = (SqlValueExpression)listExpr;
								DataRow2 row = BatchRowFactory.NewRow();
								row.Put(left.GetColumnName(), sve.GetParameterValueAsString());
								rows.Add(row);
							}
						}
					}
				}
			}

			if (rows.GetCount() > 0) {
				// The placeholder name registered in tableColumns matches skipTable below, so the
				// constant result set can resolve the key column's metadata. The result has the
				// single key column, the same shape GetSelectSqlStat would return.
				CacheDictionary<string, ColumnGroup> tableColumns = new CacheDictionary<string, ColumnGroup>();
				tableColumns.Put("dummy", new ColumnGroup(keys));
				ColumnInfo keyColumn = bu.ColumnAt(0);
	  
				// Get a select statement
				SqlSelectStatement substatement = new SqlSelectStatement((Dialect)null);
				SqlTable skipTable=new SqlTable("dummy");
				substatement.SetTable(skipTable);
	  
				// Create a column
				SqlCollection<SqlColumn> sel = new SqlCollection<SqlColumn>();
				SqlGeneralColumn c = new SqlGeneralColumn(skipTable, keyColumn.GetColumnName());
				sel.Add(c);
				substatement.SetColumns(sel);

				// result set with the listed key values
				resultSet = new ConstantResultSet(this.requestContext, substatement, rows);
				resultSet.SetTableColumns(tableColumns);
			}
			return resultSet;
		}

		/// <summary>
		/// Selects every key column, unqualified, under the original criteria.
		/// ExecuteWithKeyCriteria takes WHERE column names from this result's metadata, so the
		/// order it returns is the order used.
		/// </summary>
		private SqlParser GetSelectSqlStat() {
			SqlCollection<SqlColumn> setKColumn = new SqlCollection<SqlColumn>();
			ColumnInfo[] columns = GetColumnMetadata(GetMetadata());
			foreach (ColumnInfo column in columns) {
				string columnName = column.GetColumnName();
				if (column.GetIsKey()) {
					setKColumn.Add(new SqlGeneralColumn(columnName, columnName));
				}
			}
			String selectStat = BuildKeySelectText(setKColumn);
			return SqlParser.Parse(selectStat);
		}

		/// <summary>
		/// Validates without changing the statement and returns quietly when either argument is
		/// null or the statement is an UPDATE or DELETE ... SELECT. Error 405 is thrown when there
		/// are no criteria, the table metadata has no key, or a key is not found in the metadata
		/// map; the scan stops at the first missing key.
		/// </summary>
		private static void ModifyStatement(SqlStatement parsedStatement,
											CacheDictionary<string, ColumnGroup> tableMetadataColumInfos) {
			if (parsedStatement == null || tableMetadataColumInfos == null) {
				return;
			}
			bool ifUpdateIsFromClauseUpdateStatement = (parsedStatement is SqlUpdateStatement && ((SqlUpdateStatement) parsedStatement).GetSelect()!=null);
			bool ifDeleteIsFromClauseDeleteStatement = (parsedStatement is SqlDeleteStatement && ((SqlDeleteStatement) parsedStatement).GetSelect() != null);
			if (ifUpdateIsFromClauseUpdateStatement || ifDeleteIsFromClauseDeleteStatement) {
				return;
			}
			
			if (parsedStatement is SqlUpdateStatement || parsedStatement is SqlDeleteStatement) {
				// The metadata cache is looked up with the lowercased table name.
				ColumnGroup tableMetadata = tableMetadataColumInfos.Get(parsedStatement.GetTableName().ToLower());
				if (parsedStatement.GetCriteria() != null){
					int numberOfKeyColumn = 0;
					bool allColumnsExistInMap = true;
					for (int i = 0; i < tableMetadata.Size(); i++) {
						if (tableMetadata.IsKeyAt(i)) {
							numberOfKeyColumn++;
							string columnName = tableMetadata.GetColumnName(i);
							if (!((ColumnInfoMap<ColumnInfo>)tableMetadata).ContainsKey(columnName)) {
								allColumnsExistInMap = false;
								break;
							}
						}
					}
					if (numberOfKeyColumn == 0 || (numberOfKeyColumn > 0 && allColumnsExistInMap == false)) {
						throw ErrorBuilder.Create(405);
					}
				}
				else{
					throw ErrorBuilder.Create(405);
				}
			}
		} /* end of Modify Statement */
		
		/// <summary>
		/// Checks each SET column against the table metadata through CheckReadOnlyColumn. Nothing
		/// is checked for the UPDATE ... SELECT form or when the cache has no entry for the
		/// lowercased table name.
		/// </summary>
		private static void modifyUpdateStat(DevOpsConnection configuration, SqlUpdateStatement parsedStatement, CacheDictionary<string, ColumnGroup> tableMetadataColumInfos)  {
			if (parsedStatement == null || tableMetadataColumInfos == null) {
				return;
			}
			bool ifUpdateIsFromClauseUpdateStatement = (parsedStatement.GetSelect() != null);
			if (ifUpdateIsFromClauseUpdateStatement) {
				return;
			} else {
				ColumnGroup tableMetadata = tableMetadataColumInfos.Get(parsedStatement.GetTableName().ToLower());
				if (tableMetadata != null) {
					foreach (SqlColumn columnInfo in parsedStatement.GetColumns()) {
						StatementBase.CheckReadOnlyColumn(configuration, columnInfo, tableMetadata);
					}
				} 
			}
		} /* end of modifyUpdateStat */
		
		/// <summary>
		/// True when every condition node in the tree uses targetLogicalCondition. Leaf criteria
		/// are not inspected, so a single comparison passes. Example: A = 1 AND B = 2 passes for
		/// And, while A = 1 OR B = 2 fails.
		/// </summary>
		private static bool ifTheLogicOperatorIsSameInAllColumns(SqlExpression sqlExpression, SqlLogicalOperator targetLogicalCondition) {
			if (sqlExpression is SqlCondition) {
				SqlCondition sqlCondition = (SqlCondition)sqlExpression;
				if (sqlCondition.GetLogicOp() != targetLogicalCondition) {
					return false;
				}
				if (ifTheLogicOperatorIsSameInAllColumns(sqlCondition.GetLeft(), targetLogicalCondition) == false) {
					return false;
				}
				if (ifTheLogicOperatorIsSameInAllColumns(sqlCondition.GetRight(), targetLogicalCondition) == false) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when every leaf criterion uses targetRelationalCondition; condition nodes only
		/// recurse. Example: for EQUAL, A = 1 AND B = 2 passes, while A = 1 AND B &gt; 2 fails.
		/// </summary>
		private static bool ifTheRelOperatorIsSameInAllColumns(SqlExpression sqlExpression, ComparisonType targetRelationalCondition) {
			if (sqlExpression is SqlCondition) {
				SqlCondition sqlCondition = (SqlCondition)sqlExpression;
				if (ifTheRelOperatorIsSameInAllColumns(sqlCondition.GetLeft(), targetRelationalCondition) == false) {
					return false;
				}
				if (ifTheRelOperatorIsSameInAllColumns(sqlCondition.GetRight(), targetRelationalCondition) == false) {
					return false;
				}
			} else if (sqlExpression is SqlCriteria) {
				SqlCriteria sqlCriteria = (SqlCriteria)sqlExpression;
				if (sqlCriteria.GetOperator() != targetRelationalCondition) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when the criteria pin rows by key alone: all ANDs, all equalities, every key named,
		/// and no column besides keys and valid-in-WHERE columns. With no keys, passing the
		/// operator checks is enough. Names are compared lowercased, and duplicates collapse.
		/// Example, with keys {Id} and valid-in-WHERE {Region}: Id = 1 AND Region = 'x' gives 1 + 1
		/// == 2, true; Id = 1 AND Name = 'y' gives 1 + 0 != 2, false.
		/// </summary>
		private bool containsOnlyKeys(SqlConditionNode conditions, SqlCollection<SqlColumn> metadata, SqlCollection<SqlColumn> nonKeyColumnsToIgnore) {
			if (ifTheLogicOperatorIsSameInAllColumns((SqlExpression)conditions, SqlLogicalOperator.And) == false) {
				return false;
			}

			// generalized criteria
			if (ifTheRelOperatorIsSameInAllColumns((SqlExpression)conditions, ComparisonType.EQUAL) == false) {
				return false;
			}

			if (metadata.Size() == 0) {
				return true;
			}

			// Criteria that name no column cannot identify rows by key.
			ItemList<SqlColumn> conditionColumnNames = KeyColumnFinder.CollectColumns(conditions);
			if (conditionColumnNames == null || conditionColumnNames.GetCount() == 0) {
				return false;
			}

			CacheDictionary<string, SqlColumn> columnNames = new CacheDictionary<string, SqlColumn>();
			ItemEnumerator<SqlColumn> iterator = conditionColumnNames.GetIterator();
			try {
				while (iterator.MoveNext()) {
					SqlColumn column = iterator.Current;
					string columnName = column.GetColumnName();
					columnNames.Put(columnName.ToLower(), column);
				}
			} finally {
				if (iterator != null) {
					((IDisposable)iterator).Dispose();
				}
			}

			foreach (SqlColumn data in metadata) {
				if (!columnNames.ContainsKey(data.GetColumnName().ToLower())) {
					return false;
				}
			}

			int numberOfMatchedNonKeyColumns = 0;
			foreach (SqlColumn nonKeyColumn in nonKeyColumnsToIgnore) {
				if (columnNames.ContainsKey(nonKeyColumn.GetColumnName().ToLower())) {
					numberOfMatchedNonKeyColumns ++;
				}
			}
			// Every key is already known to be present, so equality here means no other column
			// appears in the criteria.
			return (metadata.Size() + numberOfMatchedNonKeyColumns == columnNames.Size());
		}

		/// <summary>
		/// Builds the column list registered for the temp table: the table's non-key columns named
		/// in the SET list (case-insensitive), in table order, followed by all key columns. A null
		/// SET list yields the keys only.
		/// </summary>
		private ColumnInfo[] getUpdateColumnInfo(SqlCollection<SqlColumn> setColumns, ColumnInfo[] cols) {
			ItemList<ColumnInfo> nonKeys = new ItemList<ColumnInfo>();
			ItemList<ColumnInfo> keys = new ItemList<ColumnInfo>();

			foreach (ColumnInfo col in cols) {
				if (col.GetIsKey()) {
					keys.Add(col);
				} else if (setColumns != null) {
					foreach (SqlColumn setColumn in setColumns) {
						string setColumnName = setColumn.GetColumnName();
						if (StringHelper.EqualsIgnoreCase(setColumnName, col.GetColumnName())) {
							nonKeys.Add(col);
							break;
						}
					}
				}
			}

			nonKeys.AddRange(keys);
			return nonKeys.ToTypedArray(typeof(ColumnInfo));
		}

		/// <summary>
		/// Builds the row template and the column index map for the key-criteria batch. Each SET
		/// value is appended as a string: a NULL-typed value goes through FormatBatchValue, and a
		/// missing value becomes the text NULL. Lowercased SET names map to positions 0..n-1, and
		/// lookup key columns take the next positions. Example: SET A = 5, B = NULL with key K maps
		/// a=0, b=1, K=2.
		/// </summary>
		private void buildParams(SqlCollection<SqlColumn> setcols, ColumnInfo[] cols, ObjectDictionary dp, ChangeList metadata) {
			int col = 0;

			if (setcols != null) {
				ConnectionSettings3 mgr = this.requestContext.GetDateFormatter();
				foreach(SqlColumn sqlcol in setcols) {
					SqlValue sqlvalue = sqlcol.EvaluateValue();
					if (sqlvalue != null) {
						if ( SqlValueType.NULL == sqlvalue.GetValueType()) {
							metadata.Add(BatchHelper.FormatBatchValue(null, GetBatchSize()));
						} else {
							metadata.Add(mgr.ConvertToString(sqlvalue.GetOriginalValue()));
						}
					} else {
						metadata.Add("NULL");
					}
					dp.Put(sqlcol.GetColumnName().ToLower(), col++);
				} // ends foreach
			}

			if (cols != null) {
				foreach (ColumnInfo info in cols) {
					dp.Put(info.GetColumnName(), col++);
				}
			}
		} // ends buildParams
		
		/// <summary>
		/// Positional variant for the column-value batch. SET names map to positions 0..n-1 and
		/// keys follow, but only constant SET values are written, each at its own index. Slots for
		/// column or formula values stay empty so that AddBatchStatementInfo2 can fill them from
		/// the lookup row.
		/// </summary>
		private void buildPositionalParams(SqlCollection<SqlColumn> setcols, ColumnInfo[] cols, ObjectDictionary dp, ChangeList metadata) {
			int col = 0;

			if (setcols != null) {
				ConnectionSettings3 mgr = this.requestContext.GetDateFormatter();
				for (int i=0; i<setcols.Size(); i++) {
					SqlColumn sqlcol = setcols.Get(i);
					dp.Put(sqlcol.GetColumnName().ToLower(), col++);
					if ( ! ((sqlcol.GetValueExpr() is SqlGeneralColumn) || (sqlcol.GetValueExpr() is SqlFormulaColumn))) {
						SqlValue sqlvalue = sqlcol.EvaluateValue();
						if (sqlvalue != null) {
							if ( SqlValueType.NULL == sqlvalue.GetValueType()) {
								metadata.SetAt(i, BatchHelper.FormatBatchValue(null, GetBatchSize()));
							} else {
								metadata.SetAt(i, mgr.ConvertToString(sqlvalue.GetOriginalValue()));
							}
						} else {
							metadata.SetAt(i, "NULL");
						}
					}
				} // ends for
			} // ends if

			if (cols != null) {
				foreach (ColumnInfo info in cols) {
					dp.Put(info.GetColumnName(), col++);
				}
			}
		} // ends buildPositionalParams
		
		/// <summary>
		/// Drops SET columns that name a key (case-insensitive) and returns null when nothing
		/// remains. It is used when AllowUpdateKeys is on, so key columns are left out of the SET
		/// list.
		/// </summary>
		private SqlCollection<SqlColumn> ModifyUpdateColumn(SqlCollection<SqlColumn> setColumns, ColumnInfo[] cols) {
			if (setColumns == null) {
				return null;
			}
			SqlCollection<SqlColumn> result = new SqlCollection<SqlColumn>();
			foreach (SqlColumn setColumn in setColumns) {
				string setColumnName = setColumn.GetColumnName();
				bool isKeyColumn = false;
				foreach (ColumnInfo key in cols) {
					isKeyColumn = key.GetIsKey() && StringHelper.EqualsIgnoreCase(setColumnName, key.GetColumnName());
					if (isKeyColumn) {
						break;
					}
				}
				if (isKeyColumn) {
					continue;
				}
				result.Add(setColumn);
			}
			return (result.Size() == 0) ? null : result;
		}

		/// <summary>
		/// Temp-table batch for SET lists without column references. Each lookup row is staged
		/// under cacheTable as the constant template plus the row's key values. Zero rows report 0
		/// affected. One row drops the staged table and goes to ExecuteWithKeyCriteria with its
		/// already-read values. More rows run the BuildInsertFromTemp statement. The finally block
		/// removes the table and clears the whole query cache on every exit.
		/// </summary>
		private IResultSet AddBatchStatementInfo(IResultSet lrs) {
			DataSource bp = this.requestContext.GetQueryCache();
			try {
				ColumnInfo[] cols = lrs.GetMetadata();
				SqlCollection<SqlColumn> colsList = (this.requestContext.GetBoolOption(DbOptions.AllowUpdateKeys, false) == false)?
					(this.GetParser().GetStatement().GetColumns()):
					(ModifyUpdateColumn(this.GetParser().GetStatement().GetColumns(), cols));
				ColumnInfo[] colInfo = getUpdateColumnInfo(colsList, this.requestContext.GetColumns(this.cacheTable.GetCatalog(), this.cacheTable.GetSchema(), this.cacheTable.GetName()) );
				bp.AddTableColumns(this.cacheTable,colInfo);
				ConnectionSettings3 valueWriter = this.requestContext.GetDateFormatter();
				ObjectDictionary provider = new ObjectDictionary();
				ChangeList dpMetadata = new ChangeList();

				buildParams(colsList, cols, provider, dpMetadata);

				ItemList<object> entries = new ItemList<object>();
				int count = 0;
				while (lrs.Next()) {
					// Only the latest row's raw values are kept; the single-row path hands them on
					// because that row can no longer be read from the result set.
					entries.Clear();
					DataRow2 value = BatchRowFactory.NewRow();
					value.SetKeepMetadata(true);
					// Each row starts from a clone, so the appended key values never accumulate in
					// the shared template.
					ChangeList metadata = (ChangeList)dpMetadata.Clone();

					for (int i=0; i<lrs.GetColumnCount(); i++) {
						object val = lrs.GetValue(i);
						entries.Add(val);
						String strval = valueWriter.ConvertToString(val);
						metadata.Add(strval);
					}

					value.SetColumnIndexes(provider);
					value.SetValues(metadata);
					bp.AddRow(this.cacheTable, value);
					count ++;
				} // ends while
				
				if (count == 0) {
					return new ResultSetBuilder(this.requestContext, null).SetRowsAffected( 0 ).Build();
				} else if (count == 1) {
					bp.RemoveTable(this.cacheTable);
					return ExecuteWithKeyCriteria(lrs, entries);
				}
				return base.ExecuteAndCount(SqlParser.Parse(BuildInsertFromTemp(colsList, cols)), (QueryParameterCollection)null);
			} finally {
				bp.RemoveTable(this.cacheTable);
				bp.Clear();
			}
		} // ends AddBatchStatementInfo
		
		/// <summary>
		/// Same flow as AddBatchStatementInfo for SET lists that reference columns, but it uses the
		/// table's key columns and the positional template. Example: SET A = B, C = 5, D = E with
		/// key K gives the template [empty, '5', empty, empty], and a lookup row (b, e, k) becomes
		/// [b, '5', e, k]. A single row goes to ExecuteWithColumnValues.
		/// </summary>
		private IResultSet AddBatchStatementInfo2(IResultSet lrs) {
			DataSource bp = this.requestContext.GetQueryCache();
			try {
				ColumnInfo[] cols = this.requestContext.GetColumns(this.cacheTable.GetCatalog(), this.cacheTable.GetSchema(), this.cacheTable.GetName());
				ColumnInfo[] colsSubKeys = getKeys(cols);
				
				SqlCollection<SqlColumn> colsList = (requestContext.GetBoolOption(DbOptions.AllowUpdateKeys, false) == false)?
					(this.GetParser().GetStatement().GetColumns()):
					(ModifyUpdateColumn(this.GetParser().GetStatement().GetColumns(), colsSubKeys));
							
				ColumnInfo[] colInfo = getUpdateColumnInfo(colsList, cols);
				bp.AddTableColumns(this.cacheTable, colInfo);
				
				ConnectionSettings3 valueWriter = this.requestContext.GetDateFormatter();
				ObjectDictionary provider = new ObjectDictionary();
				ChangeList dpMetadata = new ChangeList();
				dpMetadata.EnsureCapacity(colsList.Size() + colsSubKeys.Length);

				buildPositionalParams(colsList, colsSubKeys, provider, dpMetadata);

				ItemList<object> entries = new ItemList<object>();
				int count = 0;
				while (lrs.Next()) {
					entries.Clear();
					DataRow2 value = BatchRowFactory.NewRow();
					value.SetKeepMetadata(true);
							
					ChangeList metadata = (ChangeList)dpMetadata.Clone();
					int col = 0;

					for (int i=0; i<lrs.GetColumnCount(); i++) {
						object val = lrs.GetValue(i);
						entries.Add(val);
						String strval = valueWriter.ConvertToString(val);

						// Skips slots that already hold a constant, so the lookup's column order
						// must match the order of the empty slots.
						while (metadata.GetAt(col) != null) {
							col++;
						}

						metadata.SetAt(col, BatchHelper.FormatBatchValue(strval, GetBatchSize()));
						col++;
					}

					value.SetColumnIndexes(provider);
					value.SetValues(metadata);
					bp.AddRow(this.cacheTable, value);
					count ++;
				} // ends while
				
				if (count == 0) {
					return new ResultSetBuilder(this.requestContext, null).SetRowsAffected( 0 ).Build();
				} else if (count == 1) {
					bp.RemoveTable(this.cacheTable);
					return ExecuteWithColumnValues(lrs, entries);
				}
				return base.ExecuteAndCount(SqlParser.Parse(BuildInsertFromTemp(colsList, colsSubKeys)), (QueryParameterCollection)null);
			} finally {
				bp.RemoveTable(this.cacheTable);
				bp.Clear();
			}
		} // ends AddBatchStatementInfo2
		
		/// <summary>
		/// Returns the key columns in metadata order.
		/// </summary>
		private ColumnInfo[] getKeys(ColumnInfo[] metadata) {
			ColumnGroup result = new ColumnGroup();
			foreach(ColumnInfo info in metadata) {
				if (info.GetIsKey()) {
					result.Add(info);
				}
			}

			return result.ToColumnArray();
		}
		
		private IResultSet ExecuteWithKeyCriteria(IResultSet lrs, ItemList<object> firstRow) {
			ColumnInfo[] metadata = lrs.GetMetadata();
			SqlCollection<SqlColumn> setColumns = (this.requestContext.GetBoolOption(DbOptions.AllowUpdateKeys, false) == false)?
				(this.parser.GetStatement().GetColumns()):
				ModifyUpdateColumn(this.GetParser().GetStatement().GetColumns(), metadata);
			String stat = BuildUpdateText(setColumns);
			int rowsAffected = 0;
			QueryParameterCollection gc = base.parameters;
			ItemList<object[]> lst = new ItemList<object[]>();
			if (firstRow != null && firstRow.GetCount() > 0) {
				lst.Add(firstRow.ToArray());
			}
			while (lrs.Next()) {
				object[] origline = new object[metadata.Length];
				for (int i=0; i<metadata.Length; i++) {
					origline[i] = lrs.GetValue(i);
				}
				lst.Add(origline);
			}
			for (int m=0; m<lst.GetCount(); m++) {
				SqlTextBuilder update = new SqlTextBuilder(stat).Append(" WHERE ");
				QueryParameterCollection props = new QueryParameterCollection();
				// Numbering restarts for every row, because each row runs as a separate statement
				// with its own parameter collection.
				int pindex = gc.Size() + 1;
				foreach (QueryParameter tempProp in gc) {
					props.Add(tempProp);
				}
				object[] values = lst.ItemAt(m);
				
				for (int i = 0 ; i < lrs.GetColumnCount() ; i++) {
					object value = values[i];
			
					if (i > 0) {
						update.Append(" AND ");
					}
					if (StringUtil.IsNullOrEmpty(metadata[i].GetTableName()) == false) {
						update.Append("[").Append(IdentifierHelper.Escape(metadata[i].GetTableName(), "[", "]")).Append("].");
					}
					update.Append("[").Append(IdentifierHelper.Escape(metadata[i].GetColumnName(), "[", "]")).Append("]");
					// A null value becomes IS NULL and consumes no parameter number, so the later
					// parameters keep consecutive indexes.
					if (value == null) {
						update.Append(" IS NULL");
					} else {
						int tmp = pindex++;
						string tempIndex = tmp.ToString();
						QueryParameter parameter = new QueryParameter(tempIndex, metadata[i].GetDataType(), value);
						props.Add(parameter);
						update.Append("=").Append("@" + tempIndex);
					}
				}
				
				string modifier = update.ToString();
				IResultSet crs = null;
				// Each per-row result set is closed even when execution throws; a thrown error
				// propagates and the remaining rows are not run. Rows-affected counts are summed
				// across rows.
				try {
					crs = base.ExecuteStatement(SqlParser.Parse(modifier), props);
					rowsAffected += crs.GetRowsAffected();
				} finally {
					if (crs != null) {
						crs.Close();
					}
				}
			} // ends for
			return new ResultSetBuilder(this.requestContext, null).SetRowsAffected( rowsAffected ).Build();
		} // ends ExecuteWithKeyCriteria
		
		/// <summary>
		/// Per-row execution for SET values that reference columns. Each such value becomes a new
		/// parameter numbered after the statement's own, and the matching table column's metadata
		/// is added to setKColumn. Constant SET values are kept as written. The keys are then
		/// appended, so setKColumn lines up position by position with the lookup row from
		/// GetSelectResultSetWithPrimaryKeys.
		/// </summary>
		private IResultSet ExecuteWithColumnValues(IResultSet lrs, ItemList<object> firstRow) {
			// Get base columns
			ColumnInfo[] cols = this.requestContext.GetColumns(this.cacheTable.GetCatalog(), this.cacheTable.GetSchema(), this.cacheTable.GetName());
			ColumnInfo[] keyCols = getKeys(cols);

			SqlCollection<SqlColumn> asOnColumns = (this.requestContext.GetBoolOption(DbOptions.AllowUpdateKeys, false) == false)?
				(this.parser.GetStatement().GetColumns()):
				ModifyUpdateColumn(this.GetParser().GetStatement().GetColumns(), keyCols);

			ColumnGroup tableColumns = new ColumnGroup(cols);
			ColumnGroup setKColumn = new ColumnGroup();
			QueryParameterCollection gc = base.parameters;
			int pindex = gc.Size() + 1;
			SqlCollection<SqlColumn> list = new SqlCollection<SqlColumn>();
			for (int i = 0; i < asOnColumns.Size(); i ++) {
				SqlColumn tempCol = asOnColumns.Get(i);
				if (tempCol.GetValueExpr() is SqlGeneralColumn || tempCol.GetValueExpr() is SqlFormulaColumn) {
					SqlValueExpression tempExp = new SqlValueExpression("@" + pindex, (SqlValue)null);
					pindex++;
					SqlColumn tempCol2 = new SqlGeneralColumn(tempCol.GetTable(), 
							tempCol.GetColumnName(), 
							tempCol.GetAlias(), 
							tempExp, 
							tempCol.HasAlias());
					list.Add(tempCol2);
					int colVal = tableColumns.IndexOf(tempCol.GetColumnName(), tempCol.GetColumnName());
					// A SET column missing from the table's column list aborts with an error
					// before anything runs.
					if (colVal == -1) {
						throw MessageFormatter.Create("The column [{0}] does not exist.", tempCol.GetColumnName(), new object[0]);
					}
					setKColumn.Add(tableColumns.GetColumn(colVal));
				}
				else {
					list.Add(tempCol);
				}
			}
			
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			SqlUpdateStatement statement = new SqlUpdateStatement((Dialect)null);
			statement.SetTable(this.cacheTable);
			statement.SetColumns(list);
			string stat = builder.Build(statement);
			// Keys go after the referenced-value columns, so index i in setKColumn matches index i
			// in each buffered row.
			for (int i = 0; i < keyCols.Length; i ++) {
				setKColumn.Add(keyCols[i]);
			}
			int rowsAffected = 0;
			ItemList<object[]> gl = new ItemList<object[]>();
			if (firstRow != null && firstRow.GetCount() > 0) {
				gl.Add(firstRow.ToArray());
			}
			while (lrs.Next()) {
				object[] origline = new object[lrs.GetMetadata().Length];
				for (int i=0; i<lrs.GetMetadata().Length; i++) {
					origline[i] = lrs.GetValue(i);
				}
				gl.Add(origline);
			}
			// This is the number of SET parameters created above. Example: with 2 existing
			// parameters, SET A = B, C = 5, D = E assigns @3 and @4, pindex ends at 5, and the
			// count is 5 - 2 - 1 = 2; a row (b, e, k) then binds @3 = b and @4 = e and adds a
			// WHERE test on K with @5.
			int valueParameterCount = pindex - gc.Size() - 1;
			for (int m=0; m<gl.GetCount(); m++) {
				SqlTextBuilder update = new SqlTextBuilder(stat).Append(" WHERE ");
				QueryParameterCollection props = new QueryParameterCollection();
				int paramIndex = gc.Size() + 1;
				foreach (QueryParameter newParam in gc) {
					props.Add(newParam);
				}
				object[] values = gl.ItemAt(m);
				
				int i = 0;
				// The leading values feed the SET parameters in order, reusing the numbers the
				// statement text was built with.
				for (; i < valueParameterCount; i++) {
					int tmp = paramIndex++;
					string tempIndex = tmp.ToString();
					props.Add(new QueryParameter(tempIndex, setKColumn.GetColumn(i).GetDataType(), values[i]));
				}
				// The remaining values are key tests; the first gets no AND because i starts at
				// valueParameterCount.
				for (; i < lrs.GetColumnCount() ; i++) {
					object value = values[i];
	
					if (i > valueParameterCount) {
						update.Append(" AND ");
					}
					
					if (StringUtil.IsNullOrEmpty(setKColumn.GetColumn(i).GetTableName()) == false) {
						update.Append("[").Append(IdentifierHelper.Escape(setKColumn.GetColumn(i).GetTableName(), "[", "]")).Append("].");
					}
					update.Append("[").Append(IdentifierHelper.Escape(setKColumn.GetColumn(i).GetColumnName(), "[", "]")).Append("]");
					
					// A null key becomes IS NULL without a parameter, as in
					// ExecuteWithKeyCriteria.
					if (value == null) {
						update.Append(" IS NULL");
					} else {
						int tmp = paramIndex++;
						string tempIndex = tmp.ToString();
						QueryParameter parameter = new QueryParameter(tempIndex, setKColumn.GetColumn(i).GetDataType(), value);
						props.Add(parameter);
						update.Append("=").Append("@" + tempIndex);
					}
				}
				
				string modifier = update.ToString();
				IResultSet crs = null;
				try {
					crs = base.ExecuteStatement(SqlParser.Parse(modifier), props);
					rowsAffected += crs.GetRowsAffected();
				} finally {
					if (crs != null) {
						crs.Close();
					}
				}
			}
			return new ResultSetBuilder(this.requestContext, null).SetRowsAffected( rowsAffected ).Build();
		}
	}
}
