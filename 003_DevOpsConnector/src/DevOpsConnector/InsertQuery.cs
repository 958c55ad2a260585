/*
 * Executes an SQL INSERT by picking one of four strategies, coded as the integer InsertMode.
 * PrepareForExecution sets the mode from the InsertOptimizationBehavior option or from
 * DetermineInsertMode, and CreateResultSet then dispatches on it. Mode 0 runs the statement once.
 * Mode 1 stages the rows in the query cache and runs INSERT ... SELECT from a temp table. Mode 3
 * queues one parameterized statement per row in a batch manager, and any other mode runs one
 * parameterized statement per row. When UpdateLastResultInfo is set, the standard path's error
 * handler, WrapResultSet and ExecuteAndCount share the LastResultInfoTable to record or sum
 * per-row outcomes.
 */
using System;
using System.IO;

using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class InsertQuery : StatementBase {
		/// <summary>
		/// Read by CreateResultSet: 0 runs the statement once, 1 runs the bulk path, 3 runs the
		/// batch manager, and any other value, including 2 set for MULTIPLE, runs one statement per
		/// row.
		/// </summary>
		protected internal int InsertMode = 0;  // insert behavior
		/// <summary>
		/// Filled on the first GetColumnMetadata call from cacheTable's catalog, schema and name,
		/// and reused by every later call without another lookup.
		/// </summary>
		protected internal ColumnInfo[] TargetColumns = null;  // target columns
		/// <summary>
		/// Set in ResolveCacheTable when the optimization list holds PreBuildBatchParameters,
		/// compared without case; ExecuteWithBatchManager then clears each row's parameters after
		/// queuing them.
		/// </summary>
		protected internal bool PreBuildParameters = false;  // is prebuild batch parameter set
		/// <summary>
		/// Zero means not computed yet; GetBatchSize fills it in on first use.
		/// </summary>
		protected internal int BatchSize = 0;  // max batch size of prepared statement
		/// <summary>
		/// When true, a failed metadata lookup falls back to column types inferred from the
		/// statement by BuildColumnsFromValues.
		/// </summary>
		protected internal bool InsertWithoutCreateTable = false;  // allow insert without create table

		public InsertQuery() {
			InsertMode = 0;
		}

		public override void ResolveCacheTable() {
			base.ResolveCacheTable();

			this.InsertWithoutCreateTable = requestContext.GetBoolOption(DbOptions.SupportInsertWithoutCreateTable, false);
			string[] optimizations = requestContext.GetStringArrayOptionOrDefault(DbOptions.OptimizationEtc, null);
			if (StringUtil.ContainsIgnoreCase(optimizations, "PreBuildBatchParameters")) {
				this.PreBuildParameters = true;
			}
		}

		public override void Close() {
			// ExecuteStandard's finally also drops this table, so the existence check keeps a
			// second drop from running on a table that is already gone.
			if (this.HasSelectSource() && this.useNormalization) {
				DataSource dataSource = requestContext.GetQueryCache();
				SqlTable selectTable = this.GetSelectTable();
				if (selectTable != null && dataSource.TableExists(selectTable)) {
					dataSource.DropTable(selectTable);
				}
			}
			base.Close();
		}

		protected internal override IResultSet CreateResultSet() {
			if (InsertMode == 0) {
				return this.ExecuteStandard();
			}
			else if (InsertMode == 1) {
				return this.ExecuteBulkInsert();
			}
			else if (InsertMode == 3) {
				return this.ExecuteWithBatchManager();
			}
			else {
				// Mode 2 and any value not handled above land here.
				return this.ExecuteMultipleInserts();
			}
		}

		protected internal IResultSet ExecuteStandard() {
			IDataAccess dataAccess = this.GetDataAccess();

			IResultSet result;
			try {
				// A statement prepared by an earlier run is reused with the current parameters
				// instead of being rebuilt.
				if (statement != null && preparedResult != null) {
					result = dataAccess.ExecuteQuery(statement, this.parameters, this.executionMode);
				}
				else {
					cacheTable = this.GetResolvedTable();

					SQLQuery query = new SQLQuery(parser, this.resultType, null, this.GetOriginalSql());
					statement = this.CreateStatement2(dataAccess, query);

					result = dataAccess.ExecuteQuery(statement, this.parameters, this.executionMode);
				}
			}
			catch (Exception ex) {
				// On failure, one failed row is recorded in the result-info table before the
				// rethrow, but not for INSERT ... SELECT. The five values added first fill the
				// Success, SqlState, Message, Stacktrace and AffectedRows columns.
				if (requestContext.GetBoolConnectionProperty("UpdateLastResultInfo", false) && !this.HasSelectSource()) {
					DataSource dataSource = requestContext.GetQueryCache();
					ClearBatchResults();

					int columnCount = dataSource.GetColumns().GetCount();
					ChangeList values = new ChangeList();
					values.Add("false");  // Success
					values.Add(null);  // SqlState
					values.Add(StringUtil.GetExceptionMessage(ex));  // Message
					values.Add(null);  // Stacktrace
					values.Add("0");  // AffectedRows
					// Pads the remaining columns with null so the row matches the column count;
					// with 8 columns, indexes 5, 6 and 7 get null.
					for  (int column = 5;  column < columnCount;  column++) {  // Nth Column
						values.Add(null);
					}
					dataSource.AppendValues(DataSource.LastResultInfoTable, values);
				}
				throw;
			}
			finally {
				// Runs whether execution succeeded or threw, so the temp select table is dropped
				// in both cases.
				if (useNormalization && this.HasSelectSource()) {
					DataSource cache = requestContext.GetQueryCache();
					SqlTable selectTable = GetSelectTable();
					if (selectTable != null && cache.TableExists(selectTable)) {
						cache.DropTable(selectTable);
					}
				}
			}

			try {
				this.InvalidateTableCache();
				return result;
			}
			catch (Exception ex) {
				// The result is closed before the rethrow so it is not left open when the caller
				// never receives it; errors from Close are ignored so they cannot hide the
				// original exception.
				if (result != null) {
					try {
						result.Close();
					}
					catch (Exception) {}
				}
				throw;
			}
		}

		protected internal override void BeginStatistics() {
			// For INSERT ... SELECT, the result-info table is reset before statistics begin.
			if (this.HasSelectSource()) {
				ClearBatchResults();
			}
			base.BeginStatistics();
		}

		protected internal override void PrepareForExecution() {
		    // In passthrough mode all rewriting, validation and mode selection is skipped, so
		    // InsertMode keeps its value from the constructor.
		    if (!requestContext.IsQueryPassthroughEnabled()) {
					this.PrepareBindings();

				// A rewrite can replace the parser, so the target table is resolved again from it.
				if (this.ApplyRewrites()) {
					cacheTable = this.GetResolvedTable();
				}
				if (this.enableParameterBinding) {
					this.ValidateNotView();
				}
				if (requestContext.GetBoolOption(DbOptions.ValidateInsertColumns, false)) {
					InsertQuery.ValidateReadOnlyColumns(parser.GetInsert(), this.GetColumnMetadata(GetMetadata()));
				}

				// INSERT ... SELECT keeps its current mode; only VALUES inserts choose a path. A
				// behavior string that matches none of the four names leaves InsertMode unchanged.
				if (!this.HasSelectSource()) {
					if (!StringUtil.IsNullOrEmpty(requestContext.GetStringOption(DbOptions.InsertOptimizationBehavior))) {
						string behavior = requestContext.GetStringOption(DbOptions.InsertOptimizationBehavior);
						if (StringUtil.EqualsIgnoreCase(behavior, "NONE")) {
							InsertMode = 0;
						}
						else if (StringUtil.EqualsIgnoreCase(behavior, "BULK")) {
							InsertMode = 1;
						}
						else if (StringUtil.EqualsIgnoreCase(behavior, "MULTIPLE")) {
							InsertMode = 2;
						}
						else if (StringUtil.EqualsIgnoreCase(behavior, "BATCH_MANAGER")) {
							InsertMode = 3;
						}
					}
					else {
						InsertMode = this.DetermineInsertMode(GetMetadata(), parser.GetStatement());
					}
				}
			}
		}

		protected internal override void InitializeParameters() {
			base.InitializeParameters();

			// A read-only data source rejects this statement unless passthrough is on.
			if (requestContext.GetBoolConnectionProperty("readonly", false)  &&  !requestContext.IsQueryPassthroughEnabled()) {
				throw MessageFormatter.CreateException("ExecuteException", "The read-only data source supports only SELECT queries.");
			}

			if (isTracking  &&  !requestContext.HasCapability(ProviderFeature.Insert)  &&  parser.GetInsert() != null) {
				throw MessageFormatter.CreateException("InsertStatement", "The provider does not allow the \"{0}\" operation.", "INSERT");
			}

			if (!requestContext.IsQueryPassthroughEnabled()) {
				// INSERT ... SELECT is accepted only when IsBulkMode is true.
				if (this.HasSelectSource() && !this.IsBulkMode()) {
					throw MessageFormatter.CreateException("", MessageFormatter.Format("Batch operations are not supported."));
				}
			}
		}

		protected internal override IResultSet WrapResultSet(IResultSet result) {
			result = base.WrapResultSet(result);

			IMetadataProvider schemaCache = requestContext.GetSchemaCache();
			schemaCache.CacheResult(cacheTable, parser, result);
			// Writes one success row per cached result row. AffectedRows repeats the same total
			// from the schema cache on every row, and columns from index 5 on are copied from the
			// row by column name.
			if (requestContext.GetBoolConnectionProperty("UpdateLastResultInfo", false) && !this.HasSelectSource()) {
				this.ClearBatchResults();
				DataSource dataSource = requestContext.GetQueryCache();
				ItemList<DataRow2> rows = schemaCache.GetResultRows();
				for (int rowIndex = 0;  rowIndex < rows.GetCount();  rowIndex++) {
					DataRow2 row = rows.ItemAt(rowIndex);
					ChangeList values = new ChangeList();
					values.Add("true");  // Success
					values.Add(null);  // SqlState
					values.Add(null);  // Message
					values.Add(null);  // Stacktrace
					values.Add("" + schemaCache.GetRowsAffected());  // AffectedRows

					ItemList<ColumnInfo> columns = dataSource.GetColumns();
					for  (int column = 5;  column < columns.GetCount();  column++) {
						values.Add(row.GetValue(columns.ItemAt(column).GetColumnName()));
					}
					dataSource.AppendValues(DataSource.LastResultInfoTable, values);
				}
			}

			// The provider result is closed even if reading the count fails, and it is replaced by
			// a fresh result that carries only the affected-row count.
			int rowsAffected;
			try {
				rowsAffected = result.GetRowsAffected();
			}
			finally {
				result.Close();
			}

			return new ResultSetBuilder(requestContext, null).SetRowsAffected(rowsAffected).Build();
		}

		public override bool ApplyRewrites() {
			if (!requestContext.IsQueryPassthroughEnabled()) {
					BitColumnNormalizer normalizer = new BitColumnNormalizer(requestContext);
				// The normalizer gets the target column metadata only when AllowNormalizeBitAsBool
				// is set; ReplaceParser runs only if Modify reports a change.
				if (requestContext.GetBoolConnectionProperty("AllowNormalizeBitAsBool", false)) {
					normalizer.SetColumns(this.GetColumnMetadata(GetMetadata()));
				}
				if (normalizer.Modify(parser)) {
					ReplaceParser(parser);
				}
			}

			return base.ApplyRewrites();
		}

		protected internal virtual bool HasSelectSource() {
			return parser != null && parser.GetInsert() != null && parser.GetInsert().GetSelect() != null;
		}

		protected internal virtual SqlTable GetSelectTable() {
			SqlTable table;
			if (parser != null && parser.GetInsert() != null && parser.GetInsert().GetSelect() != null) {
				SqlQueryStatement select = parser.GetInsert().GetSelect();
				table = select.GetTable();
			}
			else {
				table = null;

			}
			return table;
		}

		protected internal virtual bool IsBulkMode() {
			// True when BatchOperationMode is General, or when the provider's bulk operations for
			// this statement include BULK_INSERT.
			return StringUtil.EqualsIgnoreCase("General", requestContext.GetStringOption(DbOptions.BatchOperationMode)) || StringUtil.ContainsIgnoreCase(requestContext.GetBulkOperations(parser.GetStatement()), "BULK_INSERT");
		}

		protected internal virtual string BuildInsertFromTemp(SqlCollection<SqlColumn> columns, ColumnInfo[] columnInfos) {
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			string columnList = builder.BuildColumns(columns);

			SqlTextBuilder sql = new SqlTextBuilder();
			// For columns a, b on table T this builds INSERT INTO T (a, b) SELECT a, b FROM the
			// temp table name derived from T.
			sql.Append("INSERT INTO ").Append(builder.BuildTable(this.cacheTable)).Append(" (").Append(columnList).Append(") ").Append("SELECT ").Append("" + columnList).Append(" FROM " + builder.BuildTable(EvdeFen.Sql.SqlUtilities.BuildTempTable(this.cacheTable)));
			return sql.ToString();
		}

		protected internal virtual int DetermineInsertMode(IDataMetadata metadata, SqlStatement sqlStatement) {
			if (sqlStatement is SqlInsertStatement) {
				SqlInsertStatement insert = (SqlInsertStatement) sqlStatement;
				SqlCollection<SqlExpression[]> rows = insert.GetValues();
				int mode;
				// For example, one row gives 0. Three rows give 3 under General, 1 when only
				// BULK_INSERT is listed, and 2 otherwise. General is checked first because it also
				// makes IsBulkMode true.
				if (rows.Size() <= 1) {
					mode = 0;
				}
				else if (StringUtil.EqualsIgnoreCase("General", requestContext.GetStringOption(DbOptions.BatchOperationMode))) {
					mode = 3;
				}
				else if (this.IsBulkMode()) {
					mode = 1;
				}
				else {
					mode = 2;
				}
				return mode;
			}
			else {
				return 0;
			}
		}

		protected internal void ValidateNotView() {
			TableInfo[] views;
			// Insert is allowed when AllowUpdateView is enabled, when no table is resolved, or
			// when the lookup finds no view for the table.
			if (requestContext.IsOptionEnabled(EvdeFen.Sql.DbOptions.AllowUpdateView)) {
				return;
			}

			if (cacheTable == null || (views = this.GetViewMetadata(this.GetMetadata())) == null || views.Length <= 0) {
				return;
			}

			throw MessageFormatter.CreateException("Statement", "Views cannot be inserted, updated or deleted.");
		}

		protected internal virtual int GetBatchSize() {
			if (BatchSize == 0) {
				// The result is stored for reuse, but a computed value of 0 is looked up again on
				// each call.
				BatchSize = BatchHelper.GetMaxBatchSize(requestContext, 1);
			}

			return BatchSize;
		}

		protected internal ColumnInfo[] GetColumnMetadata(IDataMetadata metadata) {
			if (this.TargetColumns == null) {
				// cacheTable must be resolved before the first call, because its parts form the
				// lookup key.
				this.TargetColumns = metadata.GetColumnMetadata(this.cacheTable.GetCatalog(), this.cacheTable.GetSchema(), this.cacheTable.GetName());
			}

			return this.TargetColumns;
		}

		protected internal IResultSet ExecuteStatement(SqlParser sqlParser, QueryParameterCollection queryParameters) {
			SqlStatement sqlStatement = sqlParser.GetStatement();
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			// The SQL text is rebuilt from the statement and parsed again, so normalization and
			// binding act on a new parser rather than the caller's. This also overwrites the
			// statement field.
			sqlParser = SqlParser.Parse(builder.Build(sqlStatement));

			this.NormalizeQuery(sqlParser);

			if (queryParameters != null && queryParameters.Size() > 0) {
				this.BindParameters(sqlParser, queryParameters, this.provider.GetSourceTimeFormats());
			}

			IDataAccess dataAccess = this.GetDataAccess();

			SQLQuery query = new SQLQuery(sqlParser, this.GetResultType(), null, null);
			this.statement = this.CreateStatement2(dataAccess, query);

			return dataAccess.ExecuteQuery(this.statement, queryParameters, this.GetExecutionMode());
		}

		protected internal void ClearBatchResults() {
			DataSource dataSource = this.requestContext.GetQueryCache();
			if (dataSource.TableExists(DataSource.LastResultInfoTable)) {
				dataSource.ClearTable(DataSource.LastResultInfoTable);
			}
			else {
				dataSource.CreateResultInfoTable();
			}
		}

		protected internal IResultSet ExecuteAndCount(SqlParser sqlParser, QueryParameterCollection queryParameters) {
			// The result-info table is cleared first so the count covers only this execution. The
			// result returned by ExecuteStatement is not used.
			this.ClearBatchResults();

			this.ExecuteStatement(sqlParser, queryParameters);

			DataSource dataSource = requestContext.GetQueryCache();
			RecordReader reader = dataSource.OpenReader(DataSource.LastResultInfoTable);

			int affected = 0;
			int successIndex = reader.GetColumnIndex("Success");
			int rowsIndex = reader.GetColumnIndex("AffectedRows");
			while (reader.Next()) {
				// AffectedRows that cannot be parsed defaults to 1, and successful rows reporting
				// 0 or less still count as 1. For example, (true,"3"), (true,"0") and (false,"5")
				// give 4.
				int rows = StringUtil.ParseInt(reader.GetString(rowsIndex), 1);
				bool success = StringUtil.ParseBool(reader.GetString(successIndex), false);

				if (success) {
						affected += rows > 0 ? rows : 1;
				}
			}

			return new ResultSetBuilder(this.requestContext, null).SetRowsAffected(affected).Build();
		}

		protected internal TableInfo[] GetViewMetadata(IDataMetadata metadata) {
			if (cacheTable == null) {
				return null;
			}

			string catalog;
			// When the table has no catalog or schema, the provider's value is used, and an empty
			// provider value becomes null.
			if (!StringUtil.IsNullOrEmpty(this.cacheTable.GetCatalog())) {
				catalog = this.cacheTable.GetCatalog();
			}
			else {
				catalog = this.provider.GetCatalogName();
				if (catalog != null &&  catalog.Length == 0) {
					catalog = null;
				}
			}

			string schema;
			if (!StringUtil.IsNullOrEmpty(cacheTable.GetSchema())) {
				schema = cacheTable.GetSchema();
			}
			else {
				schema = provider.GetSchemaName();
				if (schema != null &&  schema.Length == 0) {
					schema = null;
				}
			}

			return metadata.GetViewMetadata(catalog, schema, cacheTable.GetName());
		}

		private IResultSet ExecuteWithBatchManager() {
			IBatchOperationMgr batchManager = requestContext.CreateBatchOperationManager(parser.GetStatement());
			SqlInsertStatement insert = parser.GetInsert();
			SqlCollection<SqlColumn> columns = insert.GetColumns();

			ColumnInfo[] tableColumns = null;
			try {
				tableColumns = this.GetColumnMetadata(GetMetadata());
			}
			catch (Exception metadataError) {
				// Falls back to inferred types; if inference also fails, the original metadata
				// error is rethrown instead of the fallback's error.
				if (this.InsertWithoutCreateTable) {
					try {
						tableColumns = this.BuildColumnsFromValues(insert.GetColumns());
					}
					catch (Exception) {
						throw metadataError;
					}
				}
				else {
					throw metadataError;
				}
			}

			// The returned table columns follow the statement's column order, and matched[v] is
			// read by value position below, so each statement column has to match exactly one
			// table column.
			ColumnInfo[] matched = this.MatchColumns(columns, tableColumns);

			SqlCollection<SqlExpression[]> rows = insert.GetValues();
			SqlTextBuilder sql = new SqlTextBuilder();
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			sql.Append("INSERT INTO ").Append(this.cacheTable.GetFullName()).Append(" (").Append(builder.BuildColumns(columns)).Append(") VALUES (");

			for (int i = 0;  i < columns.Size();  i++) {
				if (i != 0) {
					sql.Append(", ");
				}
				// Each parameter is named after its column with an @ prefix; columns a and b give
				// VALUES (@a, @b).
				sql.Append("@" + columns.Get(i).GetColumnName());
			}
			sql.Append(")");

		    SqlParser insertParser = SqlParser.Parse(sql.ToString());

			int affected = 0;
		    int rowCount = rows.Size();

			for (int i = 0;  i < rowCount;  i++) {
				QueryParameterCollection rowParameters = new QueryParameterCollection();
				SqlExpression[] values = rows.Get(i);
				for (int v = 0;  v < values.Length;  v++) {
					object value = values[v].Evaluate().GetOriginalValue();
					rowParameters.Add(new QueryParameter(columns.Get(v).GetColumnName(), matched[v].GetDataType(), value));
				}

				batchManager.AddBatch(insertParser, rowParameters);
				// Each row's expressions are released from the parsed statement once queued, and
				// the whole collection is cleared after the loop, so the statement's values cannot
				// be read again.
				rows.Set(i, null);

				if (this.PreBuildParameters) {
					rowParameters.Clear();
				}
			}
			rows.Clear();

			try {
				// Per-row counts are summed, and the first row with an error throws it and
				// discards the sum. ClearBatch runs on both paths.
				int[] results = batchManager.ExecuteBatch();
				if (results != null) {
					for (int i = 0;  i < results.Length;  i++) {
						Exception batchError = batchManager.GetBatchError(i);
						if (batchError == null) {
							affected += results[i];
						}
						else {
							throw batchError;
						}
					}
				}
			}
			finally {
				batchManager.ClearBatch();
			}

			return new ResultSetBuilder(this.requestContext, null).SetRowsAffected(affected).Build();
		}

		private IResultSet ExecuteBulkInsert() {
			SqlInsertStatement insert = parser.GetInsert();
			SqlTable table = this.cacheTable;
			SqlCollection<SqlColumn> columns = insert.GetColumns();

			DataSource dataSource = this.requestContext.GetQueryCache();
			ConnectionSettings3 formatter = this.requestContext.GetNumericFormatter();

			ColumnInfo[] tableColumns = null;
			try {
				tableColumns = this.GetColumnMetadata(GetMetadata());
			}
			catch (Exception metadataError) {
				if (this.InsertWithoutCreateTable) {
					try {
						tableColumns = this.BuildColumnsFromValues(insert.GetColumns());
					}
					catch (Exception) {
						throw metadataError;
					}
				}
				else {
					throw metadataError;
				}
			}

			try {
				// The staged table is created under the target table's name, with column types
				// matched from the statement's columns.
				dataSource.CreateTable(table, this.MatchColumns(insert.GetColumns(), tableColumns));

				ObjectDictionary columnIndexes = new ObjectDictionary();
				int position = 0;
				using (SqlCollectionEnum<SqlColumn> columnEnum = columns.GetEnumerator()) {
					while (columnEnum.MoveNext()) {
						SqlColumn column = columnEnum.Current;
						// Maps each lower-cased column name to its position in the statement's
						// column list.
						columnIndexes.Put(column.GetColumnName().ToLower(), position++);
					}
				}

				SqlCollection<SqlExpression[]> rows = insert.GetValues();
				int rowCount = rows.Size();
				for (int r = 0;  r < rowCount;  r++) {
					SqlExpression[] expressions = rows.Get(r);

					ChangeList values = new ChangeList();
					for (int v = 0;  v < expressions.Length;  v++) {
						// Only literal value expressions are added, so a row with other
						// expressions gets fewer values than columns. NULL goes through
						// ToBatchValue with the batch size, and other values through the numeric
						// formatter.
						if (expressions[v] is SqlValueExpression) {
							SqlValue value = expressions[v].Evaluate();
							if (SqlValueType.NULL == value.GetValueType()) {
								values.Add(BatchHelper.ToBatchValue(null, this.GetBatchSize()));
							}
							else {
								values.Add(formatter.FormatValue(value.GetOriginalValue()));
							}
						}
					}

					DataRow2 row = BatchRowFactory.Create();
					row.SetInsert(true);
					row.SetColumnIndexes(columnIndexes);
					row.SetValues(values);
					dataSource.AddRow(table, row);
				}

				// The finally block drops the staged table and releases the cache even when the
				// INSERT ... SELECT or the counting throws.
				return this.ExecuteAndCount(SqlParser.Parse(this.BuildInsertFromTemp(columns, null)), null);
			}
			finally {
				dataSource.DropTable(table);
				dataSource.Release();
			}
		}

		private IResultSet ExecuteMultipleInserts() {
			SqlInsertStatement insert = parser.GetInsert();
			SqlCollection<SqlColumn> columns = insert.GetColumns();

			ColumnInfo[] matched = null;
			try {
				matched = this.MatchColumns(columns, this.GetColumnMetadata(GetMetadata()));
			}
			catch (Exception metadataError) {
				if (this.InsertWithoutCreateTable) {
					try {
						matched = this.BuildColumnsFromValues(columns);
					}
					catch (Exception) {
						throw metadataError;
					}
				}
				else {
					throw metadataError;
				}
			}

			SqlCollection<SqlExpression[]> rows = insert.GetValues();
			SqlTextBuilder sql = new SqlTextBuilder();
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			sql.Append("INSERT INTO ").Append(this.cacheTable.GetFullName()).Append(" (").Append(builder.BuildColumns(columns)).Append(") VALUES (");
			for (int i = 0;  i < columns.Size();  i++) {
				if (i != 0) {
					sql.Append(", ");
				}

				sql.Append("@" + columns.Get(i).GetColumnName());
			}
			sql.Append(")");

			int affected = 0;
			// Each row parses the SQL text again and runs as its own statement; each result is
			// closed after its count is added.
			for (int i = 0;  i < rows.Size();  i++) {
				SqlExpression[] values = rows.Get(i);
				QueryParameterCollection rowParameters = new QueryParameterCollection();
				for (int v = 0;  v < values.Length;  v++) {
					object value = values[v].Evaluate().GetOriginalValue();
					rowParameters.Add(new QueryParameter(columns.Get(v).GetColumnName(), matched[v].GetDataType(), value));
				}

				IResultSet rowResult = null;
				try {
					rowResult = this.ExecuteStatement(SqlParser.Parse(sql.ToString()), rowParameters);
					affected += rowResult.GetRowsAffected();
				}
				finally {
					if (rowResult != null) {
						rowResult.Close();
					}
				}
			}

			return new ResultSetBuilder(this.requestContext, null).SetRowsAffected(affected).Build();
		}

		private ColumnInfo[] MatchColumns(SqlCollection<SqlColumn> columns, ColumnInfo[] tableColumns) {
			ColumnGroup matched = new ColumnGroup();
			using (SqlCollectionEnum<SqlColumn> columnEnum = columns.GetEnumerator()) {
				while (columnEnum.MoveNext()) {
					SqlColumn column = columnEnum.Current;
					foreach (ColumnInfo info in tableColumns) {
						// A statement column that matches no table column adds nothing, and a name
						// matching several table columns adds each of them.
						if (StringUtil.EqualsIgnoreCase(column.GetColumnName(), info.GetColumnName())) {
								matched.Add(info);
						}
					}
				}
			}

			return matched.ToArray();
		}

		private ColumnInfo[] BuildColumnsFromValues(SqlCollection<SqlColumn> sqlColumns) {
			ColumnGroup columns = new ColumnGroup();
			ColumnTypeResolver resolver = this.requestContext.GetMetadataBuilder();
			for (int i = 0;  i < sqlColumns.Size();  i++) {
				SqlColumn column = sqlColumns.Get(i);

				// The type comes from evaluating the column's value expression, and the size from
				// the resolver's default for that type.
				SqlValue value = column.GetValueExpr().Evaluate();
				string tableName = column.GetTableName();
				string columnName = column.GetColumnName();
				columns.Add(new ColumnInfo(tableName, tableName, columnName, columnName, value.GetDataType(), resolver.DefaultColumnSizeFor(value.GetDataType())));
			}

			return columns.ToArray();
		}

		private void InvalidateTableCache() {
			try {
				TableCache tableCache = requestContext.GetCacheProvider().GetTableCache(false);
				if (tableCache != null) {
					// Failures here are only logged at level 4, so a cache problem does not fail
					// an insert that already succeeded.
					tableCache.Invalidate(StringUtil.NormalizeName(this.cacheTable.GetName()));
				}
			}
			catch (Exception e) {
				this.requestContext.LogMessage(MessageFormatter2.Format("Cache failed: {0}", StringUtil.GetExceptionMessage(e)), 4, "META", "Cache ");
			}
		}

		private static void ValidateReadOnlyColumns(SqlInsertStatement insert, ColumnInfo[] columns) {
			if (insert == null || columns == null) {
				return;
			}

			using (SqlCollectionEnum<SqlColumn> columnEnum = insert.GetColumns().GetEnumerator()) {
				while (columnEnum.MoveNext()) {
					SqlColumn column = columnEnum.Current;
					foreach (ColumnInfo info in columns) {
						// Throws at the first statement column whose name matches a read-only
						// table column, compared without case.
						if (StringUtil.EqualsIgnoreCase(column.GetColumnName(), info.GetColumnName())  &&  info.GetIsReadonly()) {
							throw MessageFormatter.CreateException("ReadOnlyException", "Column [{0}] could not be inserted. This column is read-only.", column.GetColumnName());
						}
					}
				}
			}
		}
	}
}
