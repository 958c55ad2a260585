/*
 * Adapts a generic SQL sync layer to Oracle through the CData Oracle OCI provider. Connect caps
 * identifier length, and that limit is then applied to every table name in merges, index handling
 * and temp tables. MergeRows builds an Oracle MERGE from a staging table into a target. It marks
 * the target's indexes unusable before the merge and rebuilds them afterwards; DisableIndexes and
 * RebuildIndexes share the indexSettings list for this. For change data capture, OnTableCleared
 * probes the database for LogMiner or Flashback support, and GetDialect then builds the matching
 * reader once. Select statements get limit and offset paging through a ROWNUM wrapper.
 */
using EvdeFen.Sql;
using System;
using System.Data;
namespace DevOpsConnector {
	/// <summary>
	/// Oracle-specific provider. Holds per-connection state that lives across merge calls: captured
	/// index records and the names of temp tables it created.
	/// </summary>
	internal class OracleTableProvider : SyncDialectBase {
		/// <summary>
		/// Upper bound for table and identifier names, set in Connect and passed to every
		/// truncation call below.
		/// </summary>
		private int maxTableNameLength;
		/// <summary>
		/// Change-capture reader built lazily by GetDialect and reused for the lifetime of this
		/// provider.
		/// </summary>
		private Dialect2 cdcSource;
		/// <summary>
		/// One record per index or constraint seen by DisableIndexes: table name, index name and
		/// constraint type. RebuildIndexes later reads the records back.
		/// </summary>
		private ValueList<ConnectionSettings> indexSettings = new ValueList<ConnectionSettings>();
		/// <summary>
		/// Names recorded by CreateTempTable. It stays null until the first temp table is made, so
		/// readers must check for null first.
		/// </summary>
		private ItemList<string> tempTableNames = null;
		/// <summary>
		/// Picks which change-capture reader GetDialect builds. It starts true and is only changed
		/// by OnTableCleared.
		/// </summary>
		private bool useLogMiner = true;
		public OracleTableProvider(EvdeFen.Sql.IDataConnection connection) : base(connection) {
		}
		public override void Connect() {
			base.Connect();
			logLevel = RealDbDataAccess.CreateCapabilityFlag;
			maxTableNameLength = StringUtil.P(this.GetConnectionProperty("tablenamemaxsize"), 30);
			// Clamps the configured size so it never exceeds 30. For example, 128 becomes 30 and
			// -1 becomes 30, while 20 is kept as is.
			if (maxTableNameLength > 30 || maxTableNameLength == -1) {
				maxTableNameLength = 30;
			}
		}
		/// <summary>
		/// Logs the request at info level, then reads the column metadata through
		/// ReadCDataColumnInfos.
		/// </summary>
		public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			this.k();
			string message = StringUtil.GI("Invoking getColumns({0}, {1}, {2})", new string[] { catalog, schema, table });
			this.LogMessage(message, RealDbDataAccess.InfoLogLevel);
			return ReadCDataColumnInfos(catalog, schema, table);
		}
		/// <summary>
		/// Ignores its arguments and always loads the fixed provider name that IsOracleProvider
		/// also recognises.
		/// </summary>
		protected internal override DriverLoader CreateQueryProcessor(string catalog, string schema, CacheDictionary<string, string> properties) {
			return DriverLoader.X("System.Data.CData.OracleOci");
		}
		/// <summary>
		/// Builds the rewriter that ResolveStatementText applies before rendering, passing it the
		/// name length limit from Connect.
		/// </summary>
		protected internal override MetadataOptions CreateQueryModifier() {
			return new InstrRewriteVisitor(this, maxTableNameLength, false, true);
		}
		/// <summary>
		/// Entries are added in this order, and several share the native NUMBER type under
		/// different generic names. UUID values are stored as VARCHAR2 with size 36. Only the
		/// VARCHAR2 entry names a size parameter.
		/// </summary>
		protected internal override ChangeList CreateTypeMappings() {
			ChangeList mappings = new ChangeList();
			mappings.Add(CreateTypeMap("VARCHAR2", 16, 4000, "VARCHAR2({0})", "length", "VARCHAR", false, true));
			mappings.Add(CreateTypeMap("CLOB", 16, int.MaxValue, "CLOB", null, "VARCHAR", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 3, 38, "NUMBER", null, "BIT", true, true));
			mappings.Add(CreateTypeMap("BLOB", 1, int.MaxValue, "BLOB", null, "BINARY", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 12, 38, "NUMBER", null, "BIGINT", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 11, 38, "NUMBER", null, "INTEGER", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 10, 38, "NUMBER", null, "SMALLINT", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 15, 38, "NUMBER", null, "FLOAT", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 8, 38, "NUMBER", null, "DOUBLE", true, true));
			mappings.Add(CreateTypeMap("NUMBER", 7, 38, "NUMBER", null, "DECIMAL", true, true));
			mappings.Add(CreateTypeMap("DATE", 5, 7, "DATE", null, "DATE", true, true));
			mappings.Add(CreateTypeMap("TIMESTAMP", 17, 11, "TIMESTAMP", null, "TIME", true, true));
			mappings.Add(CreateTypeMap("TIMESTAMP", 6, 11, "TIMESTAMP", null, "TIMESTAMP", true, true));
			mappings.Add(CreateTypeMap("VARCHAR2(36)", 9, 36, "VARCHAR2({0})", null, "UUID", false, false));
			return mappings;
		}
		/// <summary>
		/// Copies the positional arguments into the map's fields in the same order they are given,
		/// and sets the two remaining fields to null.
		/// </summary>
		private static ColumnTypeMap CreateTypeMap(string typeName, int typeCode, int maxSize, string createFormat, string sizeParameter, string genericName, bool firstFlag, bool secondFlag) {
			ColumnTypeMap map = new ColumnTypeMap();
			map.H = typeName;
			map.U = typeCode;
			map.i = maxSize;
			map.N = createFormat;
			map.e = sizeParameter;
			map.g = genericName;
			map.j = firstFlag;
			map.Q = secondFlag;
			map.D = null;
			map.p = null;
			return map;
		}
		/// <summary>
		/// Works on the object returned by options.R(), not on the caller's options. When both
		/// checks pass, it clears the bit with value 32 (-33 has every bit set except 32) and logs
		/// a warning that column type changes are disabled. The base class then receives the
		/// adjusted options.
		/// </summary>
		public override MergeResult ReadColumnDefinitions(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable table, MergeOptions options) {
			MergeOptions effectiveOptions = options.R();
			if (effectiveOptions.d(1) && effectiveOptions.n(32)) {
				effectiveOptions.x &= -33;
				this.WriteLog(RealDbDataAccess.WarningLogLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
			}
			return base.ReadColumnDefinitions(resultSet, table, effectiveOptions);
		}
		public override void MergeRows(EvdeFen.Sql.SqlTable source, EvdeFen.Sql.SqlTable target, MergeOptions options) {
			// Refuses to merge on server versions that IsServerVersionSupported rejects.
			if (!IsServerVersionSupported()) {
				throw new UnsupportedOperationError(ExceptionFactory.S("The merge operation is not supported in {0} data base.", new object[] { GetProviderName() }));
			}
			EvdeFen.Sql.ColumnInfo[] columns = GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName());
			ItemList<string> columnNames = new ItemList<string>();
			ItemList<int> keyIndexList = new ItemList<int>();
			// Collects every target column name in order and records the positions of the key
			// columns. For example, with columns ID, NAME and AGE where only ID is a key,
			// keyIndexes becomes [0].
			for (int index = 0; index < columns.Length; index++) {
				EvdeFen.Sql.ColumnInfo column = columns[index];
				columnNames.Add(column.GetColumnName());
				if (SqlTableOperations.IsKeyColumn(column, options)) {
					keyIndexList.Add(index);
				}
			}
			int[] keyIndexes = new int[keyIndexList.GetCount()];
			for (int index = 0; index < keyIndexes.Length; index++) {
				keyIndexes[index] = keyIndexList.ItemAt(index);
			}
			// Both names go through the same truncation as DisableIndexes and CreateTempTable, so
			// all of them address the same physical tables.
			string targetName = BuildTableName(RealDbDataAccess.TruncateTableName(target, maxTableNameLength));
			string sourceName = BuildTableName(RealDbDataAccess.TruncateTableName(source, maxTableNameLength));
			string mergeSql = BuildMergeSql(targetName, sourceName, columnNames, keyIndexes);
			// Indexes are disabled before the merge and rebuilt in the finally block, so they are
			// restored even when the MERGE throws.
			DisableIndexes(target);
			try {
				RunStatement(mergeSql);
			} finally {
				RebuildIndexes(target);
			}
			// Only sources that CreateTempTable produced are truncated. A truncation failure is
			// logged and not rethrown, because the merge has already succeeded.
			if (tempTableNames != null && tempTableNames.Contains(source.GetName())) {
				try {
					RunStatement("TRUNCATE TABLE " + sourceName);
				} catch (Exception ex) {
					this.LogFormatted(RealDbDataAccess.ErrorLogLevel, "Truncating table is failed, ERROR: {0}", new string[] { StringUtil.LD(ex) });
				}
			}
		}
		/// <summary>
		/// Walks the records from last to first. For each record of this table, type "P" re-enables
		/// the primary key constraint and any other type rebuilds the index, making it usable
		/// again. One exception ends the whole loop and is only logged.
		/// </summary>
		public override void RebuildIndexes(EvdeFen.Sql.SqlTable table) {
			EvdeFen.Sql.SqlTable shortTable = RealDbDataAccess.TruncateTableName(table, maxTableNameLength);
			try {
				for (int index = this.indexSettings.h() - 1; index >= 0; index--) {
					ConnectionSettings setting = this.indexSettings.q(index);
					// Records of other tables stay in the list for their own rebuild call.
					if (StringUtil.yr(setting.FirstText, shortTable.GetName())) {
						if (StringUtil.yr("P", setting.ThirdText)) {
							this.LogFormatted(RealDbDataAccess.InfoLogLevel, "Enable the '{0}' primary key. ", new string[] { setting.SecondText });
							RunStatement("ALTER TABLE " + BuildTableName(shortTable) + " ENABLE CONSTRAINT " + setting.SecondText);
						} else {
							this.LogFormatted(RealDbDataAccess.InfoLogLevel, "Enable the '{0}' index.", new string[] { setting.SecondText });
							RunStatement("ALTER INDEX " + setting.SecondText + " REBUILD");
						}
						this.indexSettings.u(index);
					}
				}
			} catch (Exception ex) {
				this.LogFormatted(RealDbDataAccess.ErrorLogLevel, "Invoking postWrite is failed, ERROR: {0}", new string[] { StringUtil.LD(ex) });
			}
		}
		/// <summary>
		/// Reads the table's indexes and their constraint types from the Oracle dictionary, stores
		/// them in indexSettings, and then disables each one. Failures are logged rather than
		/// thrown, so the write can still go ahead.
		/// </summary>
		public override void DisableIndexes(EvdeFen.Sql.SqlTable table) {
			EvdeFen.Sql.SqlTable shortTable = RealDbDataAccess.TruncateTableName(table, maxTableNameLength);
			SqlTextBuilder query = new SqlTextBuilder();
			// Owner and table name filters are built from the truncated table. Their values are
			// escaped because they sit inside single-quoted SQL literals.
			if (!StringUtil.QL(shortTable.GetSchema())) {
				query.Uj(" i.TABLE_OWNER='").Uj(EscapeLiteral(shortTable.GetSchema())).Uj("'");
			}
			if (!StringUtil.QL(shortTable.GetName())) {
				if (query.L() > 0) {
					query.Uj(" AND ");
				}
				query.Uj(" i.TABLE_NAME='").Uj(EscapeLiteral(shortTable.GetName())).Uj("'");
			}
			// The LEFT JOIN keeps indexes that have no constraint; those rows come back with an
			// empty constraint type and are treated as plain indexes.
			query.KB(0, "SELECT i.INDEX_NAME, c.CONSTRAINT_TYPE FROM ALL_INDEXES i LEFT JOIN USER_CONSTRAINTS c ON i.INDEX_NAME=c.CONSTRAINT_NAME AND i.TABLE_OWNER=c.OWNER WHERE ");
			ResultReader reader = null;
			try {
				try {
					reader = RunSimpleQuery(query.ToString(), new EvdeFen.Sql.QueryParameterCollection());
					while (reader.q()) {
						ConnectionSettings setting = new ConnectionSettings();
						setting.FirstText = shortTable.GetName();
						setting.SecondText = reader.R("INDEX_NAME", "");
						setting.ThirdText = reader.R("CONSTRAINT_TYPE", "");
						this.indexSettings.Add(setting);
					}
				} finally {
					if (reader != null) {
						reader.n();
					}
				}
				// Iterates over every stored record for this table, including any left over from
				// an earlier call that was not yet rebuilt.
				for (int index = 0; index < this.indexSettings.h(); index++) {
					ConnectionSettings setting = this.indexSettings.q(index);
					if (StringUtil.yr(setting.FirstText, shortTable.GetName())) {
						// Type "P" is Oracle's primary key constraint type. It is disabled through
						// ALTER TABLE, while other indexes are marked UNUSABLE.
						if (StringUtil.yr("P", setting.ThirdText)) {
							this.LogFormatted(RealDbDataAccess.InfoLogLevel, "Disable the '{0}' primary key. ", new string[] { setting.SecondText });
							RunStatement("ALTER TABLE " + BuildTableName(shortTable) + " DISABLE CONSTRAINT " + setting.SecondText);
						} else {
							this.LogFormatted(RealDbDataAccess.InfoLogLevel, "Disable the '{0}' index.", new string[] { setting.SecondText });
							RunStatement("ALTER INDEX " + setting.SecondText + " UNUSABLE");
						}
					}
				}
			} catch (Exception ex) {
				this.LogFormatted(RealDbDataAccess.ErrorLogLevel, "Invoking preWrite is failed. ERROR: {0}", new string[] { StringUtil.LD(ex) });
			}
		}
		/// <summary>
		/// The source and temp names both go through the same identifier step and truncation, and
		/// are upper-cased when rebuildOptions says identifiers are stored that way. The schema is
		/// not truncated. The new table has no catalog.
		/// </summary>
		public override EvdeFen.Sql.SqlTable CreateTempTable(EvdeFen.Sql.SqlTable source, EvdeFen.Sql.SqlTable temp, bool dropExisting, MergeOptions options) {
			string sourceName = IdentifierHelper.I(source.GetName(), rebuildOptions);
			sourceName = RealDbDataAccess.TruncateIdentifier(sourceName, maxTableNameLength);
			sourceName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.TB(sourceName) : sourceName;
			string schema = IdentifierHelper.I(source.GetSchema(), rebuildOptions);
			schema = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.TB(schema) : schema;
			string tempName = IdentifierHelper.I(temp.GetName(), rebuildOptions);
			tempName = RealDbDataAccess.TruncateIdentifier(tempName, maxTableNameLength);
			tempName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.TB(tempName) : tempName;
			EvdeFen.Sql.SqlTable tempTable = new EvdeFen.Sql.SqlTable((string)null, schema, tempName, tempName);
			if (dropExisting) {
				DropTableIfExists(tempTable);
			}
			try {
				// Columns are read using the truncated source name. An empty result aborts the
				// call, because a table cannot be created without columns.
				EvdeFen.Sql.ColumnInfo[] columns = GetColumns(source.GetCatalog(), source.GetSchema(), sourceName);
				if (columns == null || columns.Length < 1) {
					throw new Exception("Lack of the column information.");
				}
				SqlTableOperations.CreateBackupTable(this, tempTable, columns, "GLOBAL TEMPORARY", "PRESERVE", options);
			} catch (Exception ex) {
				// Any failure, including the missing-column case, is rethrown as a provider error
				// that names the full temp table name.
				throw ExceptionFactory.Vi(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", new object[] { tempTable.GetFullName(), StringUtil.LD(ex) });
			}
			if (tempTableNames == null) {
				tempTableNames = new ItemList<string>();
			}
			// Recording the name lets MergeRows empty this table after merging from it.
			tempTableNames.Add(tempTable.GetName());
			return tempTable;
		}
		/// <summary>
		/// Parses the statement, applies the InstrRewriteVisitor rewrite, and renders the result
		/// with an Oracle dialect that uses this provider's rebuild options, adding paging where
		/// needed.
		/// </summary>
		public override string ResolveStatementText(EvdeFen.Sql.SqlStatement statement) {
			EvdeFen.Sql.SqlParser parser = new EvdeFen.Sql.SqlParser(statement);
			MetadataOptions modifier = CreateQueryModifier();
			if (modifier != null) {
				modifier.Modify(parser);
			}
			EvdeFen.Sql.OracleDialect oracleDialect = new EvdeFen.Sql.OracleDialect();
			oracleDialect.SetRebuildOptions(rebuildOptions);
			return BuildPagedQuery(parser, rebuildOptions, oracleDialect);
		}
		/// <summary>
		/// The reader type is fixed on the first call. After that, changes to useLogMiner made by
		/// OnTableCleared no longer take effect, so OnTableCleared must run first.
		/// </summary>
		public override Dialect2 GetDialect() {
			if (cdcSource == null) {
				if (useLogMiner) {
					cdcSource = new OracleCdcReader(this);
				} else {
					cdcSource = new FlashbackQueryHandler(this);
				}
			}
			return cdcSource;
		}
		/// <summary>
		/// LogMiner is checked first and Flashback second. If neither is available, change data
		/// capture cannot run and the call throws.
		/// </summary>
		public override void OnTableCleared(EvdeFen.Sql.SqlTable table) {
			if (IsLogMinerEnabled(table)) {
				useLogMiner = true;
			} else if (IsFlashbackEnabled(table.GetName())) {
				useLogMiner = false;
			} else {
				throw new DataAccessException("Replicate", "Please enable the Oracle Logminor or Oracle Flashback When ReplicationType is set to ChangeDataCapture");
			}
		}
		/// <summary>
		/// Keeps the order in which GetPrimaryKeys returns the keys.
		/// </summary>
		internal override ItemList<string> GetPrimaryKeyColumnNames(string catalog, string schema, string table) {
			ItemList<string> columnNames = new ItemList<string>();
			foreach (EvdeFen.Sql.PrimaryKeyInfo key in GetPrimaryKeys(catalog, schema, table)) {
				columnNames.Add(key.GetColumnName());
			}
			return columnNames;
		}
		private void DropTableIfExists(EvdeFen.Sql.SqlTable table) {
			// The PL/SQL block deletes the rows and then drops the table. It ignores Oracle error
			// -942 (table or view does not exist) and re-raises any other error, so a missing
			// table is not treated as a failure.
			string script = "BEGIN\n  EXECUTE IMMEDIATE 'DELETE FROM {0}';  EXECUTE IMMEDIATE 'DROP TABLE {0}';\n  EXCEPTION\n  WHEN OTHERS THEN\n  IF SQLCODE != -942 THEN\n    RAISE;\n  END IF;\nEND;";
			// Quotes are doubled because the table name is embedded inside the EXECUTE IMMEDIATE
			// string literals.
			script = StringUtil.GI(script, new string[] { EscapeLiteral(BuildTableName(table)) });
			EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(script, (EvdeFen.Sql.SqlStatement)null, EvdeFen.Sql.StatementType.UNKNOWN), 1);
			this.ExecuteNonQueryStatement(query, new EvdeFen.Sql.QueryParameterCollection(), 0);
		}
		/// <summary>
		/// Runs raw SQL as a statement of unknown type with no parameters.
		/// </summary>
		private void RunStatement(string sql) {
			this.ExecuteNonQueryStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, (EvdeFen.Sql.SqlStatement)null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
		}
		/// <summary>
		/// Doubles single quotes for use inside a SQL literal; for example A'B becomes A''B. A null
		/// input returns null.
		/// </summary>
		private static string EscapeLiteral(string value) {
			return value == null ? null : value.Replace("'", "''");
		}
		/// <summary>
		/// For example, limit 10 with offset 20 gives "ROW_NUMBER" &gt; 20 and "ROW_NUMBER" &lt;=
		/// 30. Offset alone gives &gt; 20, limit alone gives &lt;= 10, and when neither is positive
		/// the statement is returned unwrapped. ROWNUM is assigned in the inner query so the outer
		/// query can filter on it with &gt;.
		/// </summary>
		private string BuildPagedQuery(EvdeFen.Sql.SqlParser parser, EvdeFen.Sql.RebuildOptions options, EvdeFen.Sql.Dialect sqlDialect) {
			EvdeFen.Sql.SqlQueryStatement select = parser.GetSelect();
			EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder(sqlDialect);
			builder.SetBuildOptions(options);
			if (select != null) {
				string pageTemplate = "SELECT * FROM ( SELECT \"SQL\".*, ROWNUM \"ROW_NUMBER\" FROM ({0}) \"SQL\" ) WHERE \"ROW_NUMBER\" {1}";
				string range = null;
				if (select.GetLimit() > 0 && select.GetOffset() > 0) {
					range = "> " + select.GetOffset() + " and \"ROW_NUMBER\" <= " + (select.GetLimit() + select.GetOffset());
				} else if (select.GetOffset() > 0) {
					range = "> " + select.GetOffset();
				} else if (select.GetLimit() > 0) {
					range = "<= " + select.GetLimit();
				}
				if (range != null) {
					return StringUtil.GI(pageTemplate, new string[] { builder.Build(parser.GetStatement()), range });
				}
			}
			// Statements that are not selects, and selects without paging, are rendered as they
			// are.
			return builder.Build(parser.GetStatement());
		}
		/// <summary>
		/// Key columns join source B to target A in the ON clause. The other columns go into UPDATE
		/// SET, and every column goes into INSERT. For ID (key), NAME and AGE this gives ON
		/// (A.ID=B.ID), UPDATE SET A.NAME=B.NAME,A.AGE=B.AGE, and INSERT (ID,NAME,AGE) VALUES
		/// (B.ID,B.NAME,B.AGE), with each name in its QuoteIdentifier form.
		/// </summary>
		private string BuildMergeSql(string targetName, string sourceName, ItemList<string> columnNames, int[] keyIndexes) {
			SqlTextBuilder onClause = new SqlTextBuilder();
			SqlTextBuilder updateSet = new SqlTextBuilder();
			SqlTextBuilder insertColumns = new SqlTextBuilder();
			SqlTextBuilder insertValues = new SqlTextBuilder();
			for (int index = 0; index < columnNames.GetCount(); index++) {
				string column = QuoteIdentifier(columnNames.ItemAt(index));
				if (insertColumns.L() > 0) {
					insertColumns.Uj(",");
				}
				insertColumns.Uj(column);
				bool isKey = false;
				for (int keyIndex = 0; keyIndex < keyIndexes.Length; keyIndex++) {
					if (keyIndexes[keyIndex] == index) {
						isKey = true;
						if (onClause.L() > 0) {
							onClause.Uj(" AND ");
						}
						onClause.Uj("A.").Uj(column).Uj("=B.").Uj(column);
						break;
					}
				}
				if (!isKey) {
					if (updateSet.L() > 0) {
						updateSet.Uj(",");
					}
					updateSet.Uj("A.").Uj(column).Uj("=B.").Uj(column);
				}
				if (insertValues.L() > 0) {
					insertValues.Uj(",");
				}
				insertValues.Uj("B.").Uj(column);
			}
			return "MERGE /*+ APPEND */ INTO " + targetName
				+ " A USING " + sourceName
				+ " B ON (" + onClause.ToString() + ")"
				+ (updateSet.L() > 0 ? " WHEN MATCHED THEN UPDATE SET " + updateSet.ToString() : "")
				+ " WHEN NOT MATCHED THEN INSERT (" + insertColumns.ToString()
				+ ") VALUES (" + insertValues.ToString() + ")";
		}
		/// <summary>
		/// LogMiner counts as usable only when the database's first row shows ARCHIVELOG mode with
		/// minimal supplemental logging set to YES, and the table's first log group row shows ALL
		/// COLUMN LOGGING.
		/// </summary>
		private bool IsLogMinerEnabled(EvdeFen.Sql.SqlTable table) {
			EvdeFen.Sql.IDataStatement statement = null;
			EvdeFen.Sql.IResultSet results = null;
			try {
				bool archiveLogging = false;
				statement = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse("SELECT LOG_MODE, SUPPLEMENTAL_LOG_DATA_MIN FROM V$DATABASE"), 1));
				results = ExecuteQuery(statement, null, 0);
				if (results.Next() && StringUtil.yr((string)results.GetValue(0, 16), "ARCHIVELOG") && StringUtil.yr((string)results.GetValue(1, 16), "YES")) {
					archiveLogging = true;
				}
				if (archiveLogging) {
					// Closes the first query before the second one opens. The variables are set to
					// null so the finally block does not close these objects a second time.
					CloseQuietly(results, statement);
					results = null;
					statement = null;
					EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
					parameters.Add(new EvdeFen.Sql.QueryParameter("@1", (object)table.GetSchema()));
					parameters.Add(new EvdeFen.Sql.QueryParameter("@2", (object)table.GetName()));
					statement = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse("SELECT LOG_GROUP_TYPE FROM DBA_LOG_GROUPS WHERE OWNER = ? AND TABLE_NAME = ?"), 1));
					results = ExecuteQuery(statement, parameters, 0);
					if (results.Next() && StringUtil.yr((string)results.GetValue(0, 16), "ALL COLUMN LOGGING")) {
						return true;
					}
				}
			} catch (Exception ex) {
				// Any error during the check is wrapped and rethrown, unlike the Flashback check,
				// which only logs its errors.
				throw new DataAccessException("[Oracle CDC]", "Failed to check the database log mode", ex);
			} finally {
				CloseQuietly(results, statement);
			}
			return false;
		}
		/// <summary>
		/// Queries DBA_FLASHBACK_ARCHIVE_TABLES for the table with STATUS ENABLED, using bound
		/// parameters. If no row comes back or the query fails, archivedTable keeps its initial
		/// value for the final check.
		/// </summary>
		private bool IsFlashbackEnabled(string tableName) {
			EvdeFen.Sql.IResultSet results = null;
			EvdeFen.Sql.IDataStatement statement = null;
			string archivedTable = "";
			try {
				EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
				parameters.Add(new EvdeFen.Sql.QueryParameter("@p1", 16, (object)tableName));
				parameters.Add(new EvdeFen.Sql.QueryParameter("@p2", 16, (object)"ENABLED"));
				EvdeFen.Sql.SqlCriteria nameCriteria = new EvdeFen.Sql.SqlCriteria((EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlGeneralColumn("TABLE_NAME"), EvdeFen.Sql.ComparisonType.EQUAL, (EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlValueExpression("@p1"));
				EvdeFen.Sql.SqlCriteria statusCriteria = new EvdeFen.Sql.SqlCriteria((EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlGeneralColumn("STATUS"), EvdeFen.Sql.ComparisonType.EQUAL, (EvdeFen.Sql.SqlExpression)new EvdeFen.Sql.SqlValueExpression("@p2"));
				EvdeFen.Sql.SqlCondition condition = new EvdeFen.Sql.SqlCondition(nameCriteria, EvdeFen.Sql.SqlLogicalOperator.And, statusCriteria);
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
				columns.Add(new EvdeFen.Sql.SqlGeneralColumn("TABLE_NAME", "TABLE_NAME", (EvdeFen.Sql.SqlExpression)null));
				EvdeFen.Sql.SqlSelectStatement select = new EvdeFen.Sql.SqlSelectStatement((EvdeFen.Sql.Dialect)null);
				select.SetTable(new EvdeFen.Sql.SqlTable("", "", "DBA_FLASHBACK_ARCHIVE_TABLES"));
				select.SetColumns(columns);
				select.AddCondition(condition);
				EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
				builder.SetStatement(select);
				statement = CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(builder.Build()), 1));
				results = ExecuteQuery(statement, parameters, 0);
				if (results.Next()) {
					archivedTable = (string)results.GetValue(0, 16);
				}
			} catch (Exception ex) {
				// Errors are logged at level 2 and swallowed, so OnTableCleared moves on to its
				// final exception.
				this.LogMessage(StringUtil.LD(ex), 2);
			} finally {
				CloseQuietly(results, statement);
			}
			return StringUtil.yr(archivedTable, tableName);
		}
		/// <summary>
		/// Closes the result set before the statement and swallows failures from either. This way a
		/// close error can neither hide the original exception nor stop the statement from being
		/// closed.
		/// </summary>
		private static void CloseQuietly(EvdeFen.Sql.IResultSet results, EvdeFen.Sql.IDataStatement statement) {
			if (results != null) {
				try {
					results.Close();
				} catch (Exception) {
				}
			}
			if (statement != null) {
				try {
					statement.Close();
				} catch (Exception) {
				}
			}
		}
		/// <summary>
		/// Names rejected by StringUtil.QL return false without the second check.
		/// </summary>
		public static bool IsOracleProvider(string providerName) {
			return !StringUtil.QL(providerName) && StringUtil.yF(providerName, "System.Data.CData.OracleOci");
		}
	}
}
