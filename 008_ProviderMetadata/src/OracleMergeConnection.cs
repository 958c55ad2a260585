/*
 * Adapts a generic SQL connection to an Oracle-style target: it caps table-name length after
 * connecting, supplies a fixed type map, rewrites paging with rownum, and builds temp tables and
 * MERGE statements. MergeTables ties the pieces together. It reads the target's columns and keys,
 * disables that table's indexes and primary key, and runs one MERGE from the source table. It then
 * restores the indexes in a finally block and truncates the source if CreateTempTableFrom created
 * it on this connection. The disabledIndexes and tempTableNames lists are the state shared between
 * those calls, and maxTableNameLength only holds its clamped value once Connect has run.
 */
using System;
using EvdeFen.Sql;
using System.Data;

namespace ProviderMetadata {
    internal class OracleMergeConnection : SqlConnectionBase {
        /// <summary>
        /// Upper bound for generated table names. Connect sets it, and it is passed to every
        /// TruncateTable and TruncateName call and to the query modifier.
        /// </summary>
        private int maxTableNameLength;
        /// <summary>
        /// Created lazily by GetTransactionHandler and reused on later calls.
        /// </summary>
        private TransactionHandler transactionHandler;
        /// <summary>
        /// Indexes and constraints that DisableIndexes turned off and RestoreIndexes has not yet
        /// re-enabled. Entries are matched by the truncated table name, so several tables can be
        /// tracked at once.
        /// </summary>
        private CachedList<KeyConstraintInfo> disabledIndexes;
        /// <summary>
        /// Names of temp tables built by CreateTempTableFrom. It stays null until the first one is
        /// made, and MergeTables truncates a merge source whose name appears here.
        /// </summary>
        private ExpressionList<string> tempTableNames;

        public OracleMergeConnection(IDataConnection connection) :
            base(connection) {

            disabledIndexes = new CachedList<KeyConstraintInfo>();
            tempTableNames = null;
        }

        public override void Connect() {
            base.Connect();
            connectionId = RealDbDataAccess.MetadataCapability;
            // Reads the limit from the connection property, with 30 as the fallback argument.
            // Anything above 30, or exactly -1, is clamped to 30: a property of 64 gives 30, while
            // 20 is kept as 20.
            maxTableNameLength = StringUtil.ToInt(base.GetConnectionProperty("tablenamemaxsize"), 30);
            if (maxTableNameLength > 30 || -1 == maxTableNameLength) {
                maxTableNameLength = 30;
            }
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string tableName) {

            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", catalog, schema, tableName), RealDbDataAccess.InfoLevel);

            // Column lookup is left entirely to the inherited GetCDataColumnInfos; this override
            // adds only the connected check and the log line.
            ColumnInfo[] columns = this.GetCDataColumnInfos(catalog, schema, tableName);
            return columns;
        }

        /// <summary>
        /// All three arguments are ignored, and every call returns the same provider name that
        /// IsOracleProvider tests for.
        /// </summary>
        protected internal override ProviderTypeInfo CreateDialect(string name, string version, ConnectionProperties<string, string> properties) {
            ProviderTypeInfo providerInfo = ProviderTypeInfo.Create("System.Data.CData.OracleOci");
            return providerInfo;
        }

        protected internal override QueryModifier CreateQueryModifier() {
            // A new modifier is made per call and captures maxTableNameLength at that moment, so a
            // call before Connect sees the int field's default of 0.
            DialectQueryModifier modifier = new DialectQueryModifier(this, maxTableNameLength, false, true);
            return modifier;
        }

        /// <summary>
        /// Several entries share TypeName NUMBER with size 38 and differ only in ProviderType and
        /// GenericTypeName. VARCHAR2 and the UUID entry fill the {0} in CreateFormat with a length,
        /// and the UUID entry is the only one with IsBestMatch false.
        /// </summary>
        protected internal override ColumnItem BuildTypeInfoList() {
            ColumnItem types = new ColumnItem();

            TypeInfo varchar2Type = new TypeInfo { TypeName = "VARCHAR2", ProviderType = 16, ColumnSize = 4000, CreateFormat = "VARCHAR2({0})", CreateParameters = "length", GenericTypeName = "VARCHAR", IsFixedLength = false, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(varchar2Type);

            // 0x7FFFFFFF is int.MaxValue, used as the size for both CLOB and BLOB.
            TypeInfo clobType = new TypeInfo { TypeName = "CLOB", ProviderType = 16, ColumnSize = 0x7FFFFFFF, CreateFormat = "CLOB", CreateParameters = null, GenericTypeName = "VARCHAR", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(clobType);

            TypeInfo bitType = new TypeInfo { TypeName = "NUMBER", ProviderType = 3, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "BIT", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(bitType);

            TypeInfo blobType = new TypeInfo { TypeName = "BLOB", ProviderType = 1, ColumnSize = 0x7FFFFFFF, CreateFormat = "BLOB", CreateParameters = null, GenericTypeName = "BINARY", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(blobType);

            TypeInfo bigintType = new TypeInfo { TypeName = "NUMBER", ProviderType = 12, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "BIGINT", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(bigintType);

            TypeInfo integerType = new TypeInfo { TypeName = "NUMBER", ProviderType = 11, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "INTEGER", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(integerType);

            TypeInfo smallintType = new TypeInfo { TypeName = "NUMBER", ProviderType = 10, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "SMALLINT", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(smallintType);

            TypeInfo floatType = new TypeInfo { TypeName = "NUMBER", ProviderType = 15, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "FLOAT", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(floatType);

            TypeInfo doubleType = new TypeInfo { TypeName = "NUMBER", ProviderType = 8, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "DOUBLE", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(doubleType);

            TypeInfo decimalType = new TypeInfo { TypeName = "NUMBER", ProviderType = 7, ColumnSize = 38, CreateFormat = "NUMBER", CreateParameters = null, GenericTypeName = "DECIMAL", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(decimalType);

            TypeInfo dateType = new TypeInfo { TypeName = "DATE", ProviderType = 5, ColumnSize = 7, CreateFormat = "DATE", CreateParameters = null, GenericTypeName = "DATE", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(dateType);

            TypeInfo timeType = new TypeInfo { TypeName = "TIMESTAMP", ProviderType = 17, ColumnSize = 11, CreateFormat = "TIMESTAMP", CreateParameters = null, GenericTypeName = "TIME", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(timeType);

            TypeInfo timestampType = new TypeInfo { TypeName = "TIMESTAMP", ProviderType = 6, ColumnSize = 11, CreateFormat = "TIMESTAMP", CreateParameters = null, GenericTypeName = "TIMESTAMP", IsFixedLength = true, IsBestMatch = true, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(timestampType);

            TypeInfo uuidType = new TypeInfo { TypeName = "VARCHAR2(36)", ProviderType = 9, ColumnSize = 36, CreateFormat = "VARCHAR2({0})", CreateParameters = null, GenericTypeName = "UUID", IsFixedLength = false, IsBestMatch = false, LiteralPrefix = null, LiteralSuffix = null };
            types.Add(uuidType);

            return types;
        }

        public override CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context) {

            // The option change is applied to the object returned by Copy, and that object is what
            // the base implementation receives.
            QueryContext options = context.Copy();
            if (options.HasMode(1) && options.HasOption(32)) {
                // -33 is the bitwise complement of 32, so this clears only bit 32 and keeps every
                // other option. It runs only when mode 1 and option 32 are both set.
                options.Options &= -33;
                LogWithLogger(RealDbDataAccess.WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
            }

            return base.AdjustResultSet(resultSet, table, options);
        }

        public override void MergeTables(SqlTable source, SqlTable target) {

            if (false == this.IsServerVersionSupported()) {
                throw new UnsupportedOperationException(ErrorFormatter2.Format("The merge operation is not supported in {0} data base.", GetProviderName()));
            }
            // The target's columns drive the merge: every column is listed for insert, and those
            // flagged as key form the ON condition. Key positions are indexes into this same
            // array, which BuildMergeSql relies on.
            ColumnInfo[] columns = GetColumns(target.GetCatalog(), target.GetSchema(), target.GetName());
            ExpressionList<string> columnNames = new ExpressionList<string>();
            ExpressionList<int> keyIndexes = new ExpressionList<int>();
            int index = 0;
            int count = columns.Length;
            while (index < count) {
                ColumnInfo column = columns[index];
                columnNames.Add(column.GetColumnName());
                if (column.GetIsKey()) {
                    keyIndexes.Add(index);
                }
                ++index;
            }
            // Copies the key positions into a plain array, keeping the ascending order in which
            // they were found.
            int[] keyPositions = new int[keyIndexes.Count()];
            for (int i = 0; i < keyPositions.Length; i++) {
                keyPositions[i] = keyIndexes.Get(i);
            }

            // Both names are truncated with the same limit that CreateTempTableFrom used, so a
            // long source name resolves to the table that was actually made.
            string targetName = BuildTableName(RealDbDataAccess.TruncateTable(target, maxTableNameLength));
            string sourceName = BuildTableName(RealDbDataAccess.TruncateTable(source, maxTableNameLength));
            string mergeSql = BuildMergeSql(targetName, sourceName, columnNames, keyPositions);
            // Indexes are disabled only around the MERGE; they are restored even if the MERGE
            // throws.
            DisableIndexes(target);
            try {
                ExecuteQueryNoResult(new SQLQuery(new SqlParser(mergeSql, null, StatementType.UNKNOWN), 1), null, 0);
            } finally {
                this.RestoreIndexes(target);
            }
            // Only sources created by CreateTempTableFrom on this connection are emptied. A
            // failure here is logged and not thrown, because the merge has already run.
            if (null != tempTableNames && tempTableNames.Contains(source.GetName())) {
                try {
                    ExecuteQueryNoResult(new SQLQuery(new SqlParser("TRUNCATE TABLE " + sourceName, null, StatementType.UNKNOWN), 1), null, 0);
                } catch (Exception ex) {
                    LogError(RealDbDataAccess.ErrorLevel, "Truncating table is failed, ERROR: {0}", StringUtil.GetMessage(ex));
                }
            }
        }

        public override void RestoreIndexes(SqlTable table) {

            // The truncated name must match the TableName that DisableIndexes stored, since that
            // method also used the truncated table.
            SqlTable ag = RealDbDataAccess.TruncateTable(table, maxTableNameLength);
            try {
                // Walks backwards so RemoveAt never shifts an entry that is still to be visited,
                // and entries for other tables are left in place. If any statement throws, the
                // loop stops and the error is logged, not rethrown. The remaining entries stay in
                // the list for a later call.
                for (int position = disabledIndexes.Size() - 1; position >= 0; position--) {
                    KeyConstraintInfo lgVar = disabledIndexes.Get(position);
                    string text = lgVar.ConstraintType;
                    if (StringUtil.EqualsIgnoreCase(lgVar.TableName, ag.GetName())) {
                        // Entries with constraint type P are primary keys and are re-enabled with
                        // ALTER TABLE ... ENABLE CONSTRAINT. Every other entry, including indexes
                        // with no matching constraint, is rebuilt with ALTER INDEX ... REBUILD.
                        if (StringUtil.EqualsIgnoreCase("P", text)) {
                            LogError(RealDbDataAccess.InfoLevel, "Enable the '{0}' primary key. ", lgVar.IndexName);
                            ExecuteQueryNoResult(new SQLQuery(new SqlParser("ALTER TABLE " + BuildTableName(ag) + " ENABLE CONSTRAINT " + lgVar.IndexName, null, StatementType.UNKNOWN), 1), null, 0);
                        }
                        else {
                            LogError(RealDbDataAccess.InfoLevel, "Enable the '{0}' index.", lgVar.IndexName);
                            ExecuteQueryNoResult(new SQLQuery(new SqlParser("ALTER INDEX " + lgVar.IndexName + " REBUILD", null, StatementType.UNKNOWN), 1), null, 0);
                        }
                        disabledIndexes.RemoveAt(position);
                    }
                }
            }
            catch (Exception ex) {
                LogError(RealDbDataAccess.ErrorLevel, "Invoking postWrite is failed, ERROR: {0}", StringUtil.GetMessage(ex));
            }
        }

        public override void DisableIndexes(SqlTable table) {
            SqlTable ag = RealDbDataAccess.TruncateTable(table, maxTableNameLength);
            SqlTextBuilder sql = new SqlTextBuilder();
            // Builds the WHERE filter from schema and table name, doubling any single quote inside
            // a value so it stays a string literal. With schema S and name T the filter becomes
            // i.TABLE_OWNER='S' AND i.TABLE_NAME='T'; with only a name, it holds just the
            // TABLE_NAME test.
            if (!StringUtil.IsNullOrEmpty(ag.GetSchema())) {
                sql.Append(" i.TABLE_OWNER='").Append(ag.GetSchema().Replace("'", "''")).Append("'");
            }
            if (!StringUtil.IsNullOrEmpty(ag.GetName()) && sql.Length() > 0) {
                sql.Append(" AND ");
                sql.Append(" i.TABLE_NAME='").Append(ag.GetName().Replace("'", "''")).Append("'");
            }
            else if (!StringUtil.IsNullOrEmpty(ag.GetName()) && 0 == sql.Length()) {
                sql.Append(" i.TABLE_NAME='").Append(ag.GetName().Replace("'", "''")).Append("'");
            }
            // The query text is prepended once the filter is complete. The LEFT JOIN keeps indexes
            // that back no constraint, and these are read with an empty CONSTRAINT_TYPE.
            sql.Insert(0, "SELECT i.INDEX_NAME, c.CONSTRAINT_TYPE FROM ALL_INDEXES i LEFT JOIN USER_CONSTRAINTS c ON i.INDEX_NAME=c.CONSTRAINT_NAME AND i.TABLE_OWNER=c.OWNER WHERE ");
            ResultReader reader = null;
            try {
                reader = ExecuteReaderQuery(sql.ToString(), new QueryParameterCollection());
                while (reader.Read()) {
                    KeyConstraintInfo lgVar = new KeyConstraintInfo();
                    lgVar.TableName = ag.GetName();
                    lgVar.IndexName = reader.GetString("INDEX_NAME", "");
                    lgVar.ConstraintType = reader.GetString("CONSTRAINT_TYPE", "");
                    // Each found index is recorded before anything is disabled, so RestoreIndexes
                    // can re-enable it even if disabling stops part way.
                    disabledIndexes.Add(lgVar);
                }
            }
            finally {
                if (null != reader) {
                    reader.Close();
                }
            }
            try {
                // Disables every recorded entry for this table, including entries left over from
                // earlier calls that were not yet restored. Errors are logged, not thrown, so
                // MergeTables still goes on to run the MERGE.
                for (int position = 0; position < disabledIndexes.Size(); position++) {
                    KeyConstraintInfo lgVar2 = disabledIndexes.Get(position);
                    string text2 = lgVar2.ConstraintType;
                    if (StringUtil.EqualsIgnoreCase(lgVar2.TableName, ag.GetName())) {
                        if (StringUtil.EqualsIgnoreCase("P", text2)) {
                            LogError(RealDbDataAccess.InfoLevel, "Disable the '{0}' primary key. ", lgVar2.IndexName);
                            ExecuteQueryNoResult(new SQLQuery(new SqlParser("ALTER TABLE " + BuildTableName(ag) + " DISABLE CONSTRAINT " + lgVar2.IndexName, null, StatementType.UNKNOWN), 1), null, 0);
                        }
                        else {
                            LogError(RealDbDataAccess.InfoLevel, "Disable the '{0}' index.", lgVar2.IndexName);
                            ExecuteQueryNoResult(new SQLQuery(new SqlParser("ALTER INDEX " + lgVar2.IndexName + " UNUSABLE", null, StatementType.UNKNOWN), 1), null, 0);
                        }
                    }
                }
            }
            catch (Exception ex) {
                LogError(RealDbDataAccess.ErrorLevel, "Invoking preWrite is failed. ERROR: {0}", StringUtil.GetMessage(ex));
            }
        }

        public override SqlTable CreateTempTableFrom(SqlTable source, SqlTable temp, bool dropExisting, QueryContext context) {
            // Each name is unquoted and truncated to maxTableNameLength, then upper-cased only
            // when the rebuild options report upper-case identifier storage.
            string sourceName = RealDbDataAccess.TruncateName(NameQuoter.Unquote(source.GetName(), rebuildOptions), maxTableNameLength);
            sourceName = (rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(sourceName) : sourceName);
            string text = NameQuoter.Unquote(source.GetSchema(), rebuildOptions);
            text = (rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(text) : text);
            string tempName = RealDbDataAccess.TruncateName(NameQuoter.Unquote(temp.GetName(), rebuildOptions), maxTableNameLength);
            tempName = (rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(tempName) : tempName);
            // The temp table gets no catalog and takes its schema from the source table, not from
            // temp; only temp's name is used.
            SqlTable ft = new SqlTable(null, text, tempName, tempName);
            if (dropExisting) {
                DropTempTable(ft);
            }
            ColumnInfo[] columns;
            try {
                // Columns are read with the truncated source name but with the source's original
                // catalog and schema. An empty result, or any failure in this block, is wrapped in
                // a provider error that names the temp table.
                columns = this.GetColumns(source.GetCatalog(), source.GetSchema(), sourceName);
                if (null == columns || columns.Length < 1) {
                    throw new Exception("Lack of the column information.");
                }
                // Creates the table with GLOBAL TEMPORARY as the kind and PRESERVE passed through
                // to ColumnMatcher.
                ColumnMatcher.CreateTable(this, ft, columns, "GLOBAL TEMPORARY", "PRESERVE");
            }
            catch (Exception ex) {
                Exception el = ex;
                throw ErrorFormatter2.CreateException(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", ft == null ? "" : ft.GetFullName(), StringUtil.GetMessage(el));
            }
            if (null == tempTableNames) {
                tempTableNames = new ExpressionList<string>();
            }
            // Records the truncated, possibly upper-cased name, which MergeTables later compares
            // with the merge source's name.
            tempTableNames.Add(ft.GetName());
            return ft;
        }

        public override string BuildSqlText(SqlStatement statement) {
            SqlParser parser = new SqlParser(statement);
            QueryModifier modifier = CreateQueryModifier();
            if (modifier != null) {
                // The modifier runs before the dialect build, so its changes are already in the
                // parser that BuildPagedSql reads.
                modifier.Modify(parser);
            }
            OracleDialect dialect = new OracleDialect();
            dialect.SetRebuildOptions(rebuildOptions);
            return BuildPagedSql(parser, rebuildOptions, dialect);
        }

        public override TransactionHandler GetTransactionHandler() {
            if (null == transactionHandler) {
                transactionHandler = new DefaultTableHelper(this);
            }
            return transactionHandler;
        }

        internal override ExpressionList<string> GetColumnNames(string catalog, string schema, string table) {
            // Returns only primary-key column names, in the order GetPrimaryKeys supplies them; a
            // table without a primary key gives an empty list.
            PrimaryKeyInfo[] primaryKeys = GetPrimaryKeys(catalog, schema, table);
            ExpressionList<string> result = new ExpressionList<string>();
            PrimaryKeyInfo[] array = primaryKeys;
            for (int i = 0; i < array.Length; i++) {
                PrimaryKeyInfo primaryKey = array[i];
                result.Add(primaryKey.GetColumnName());
            }
            return result;
        }

        private void DropTempTable(SqlTable table) {

            // A PL/SQL block that deletes the rows and then drops the table; StringUtil.Format
            // fills both {0} slots with the same built name. The handler swallows only SQLCODE
            // -942, and any other error is raised again to the caller.
            string text = "BEGIN\n  EXECUTE IMMEDIATE 'DELETE FROM {0}';  EXECUTE IMMEDIATE 'DROP TABLE {0}';\n  EXCEPTION\n  WHEN OTHERS THEN\n  IF SQLCODE != -942 THEN\n    RAISE;\n  END IF;\nEND;";
            text = StringUtil.Format(text, BuildTableName(table));
            SQLQuery s = new SQLQuery(new SqlParser(text, null, StatementType.UNKNOWN), 1);
            ExecuteQueryNoResult(s, new QueryParameterCollection(), 0);
        }

        private string BuildPagedSql(SqlParser parser, RebuildOptions options, Dialect dialect) {
            SqlQueryStatement select = parser.GetSelect();
            SqlBuilder builder = SqlBuilder.CreateBuilder(dialect);
            builder.SetBuildOptions(options);
            if (select != null) {
                // Wraps the built query in a rownum subquery and filters on the alias row_number
                // in the outer query.
                string template = "SELECT * FROM ( SELECT sql.*, rownum row_number FROM ({0}) sql ) WHERE row_number {1}";
                // With limit 10 and offset 20 the filter is row_number > 20 and row_number <= 30,
                // so rows 21 to 30 are returned.
                if (select.GetLimit() > 0 && select.GetOffset() > 0) {
                    string condition = "> " + select.GetOffset() + " and row_number <= " + (select.GetLimit() + select.GetOffset());
                    template = StringUtil.Format(template, builder.Build(parser.GetStatement()), condition);
                    return template;
                }
                if (select.GetLimit() <= 0 && select.GetOffset() <= 0) {
                    return builder.Build(parser.GetStatement());
                }
                // An offset alone skips that many rows (offset 5 gives row_number > 5). A limit
                // alone keeps the first rows (limit 10 gives row_number <= 10).
                if (select.GetOffset() > 0) {
                    string offsetCondition = "> " + select.GetOffset();
                    template = StringUtil.Format(template, builder.Build(parser.GetStatement()), offsetCondition);
                    return template;
                }
                if (select.GetLimit() > 0) {
                    string limitCondition = "<= " + select.GetLimit();
                    template = StringUtil.Format(template, builder.Build(parser.GetStatement()), limitCondition);
                    return template;
                }
            }
            // Reached only when the statement has no select, since the four cases above cover
            // every limit and offset combination.
            return builder.Build(parser.GetStatement());
        }

        /// <summary>
        /// Uses alias A for the target and B for the source. Key columns go into the ON clause
        /// joined by AND, the others into the UPDATE SET list, and all of them into the INSERT. For
        /// ID (key) and NAME it gives ON (A.ID=B.ID) WHEN MATCHED THEN UPDATE SET A.NAME=B.NAME
        /// WHEN NOT MATCHED THEN INSERT (ID,NAME) VALUES (B.ID,B.NAME), with each name passed
        /// through QuoteIdentifier.
        /// </summary>
        private string BuildMergeSql(string target, string source, ExpressionList<string> columnNames, int[] keyPositions) {
            SqlTextBuilder onClause = new SqlTextBuilder();
            SqlTextBuilder updateClause = new SqlTextBuilder();
            SqlTextBuilder insertColumns = new SqlTextBuilder();
            SqlTextBuilder insertValues = new SqlTextBuilder();
            for (int index = 0; index < columnNames.Count(); index++) {
                string str = columnNames.Get(index);
                if (insertColumns.Length() > 0) {
                    insertColumns.Append(",");
                }
                insertColumns.Append(QuoteIdentifier(str));
                bool flag = false;
                for (int keyIndex = 0; keyIndex < keyPositions.Length; keyIndex++) {
                    if (keyPositions[keyIndex] == index) {
                        flag = true;
                        if (onClause.Length() > 0) {
                            onClause.Append(" AND ");
                        }
                        onClause.Append("A.").Append(QuoteIdentifier(str)).Append("=B.").Append(QuoteIdentifier(str));
                        break;
                    }
                }
                if (!flag) {
                    if (updateClause.Length() > 0) {
                        updateClause.Append(",");
                    }
                    updateClause.Append("A.").Append(QuoteIdentifier(str)).Append("=B.").Append(QuoteIdentifier(str));
                }
                if (insertValues.Length() > 0) {
                    insertValues.Append(",");
                }
                insertValues.Append("B.").Append(QuoteIdentifier(str));
            }
            // When every column is a key the update clause is empty and the WHEN MATCHED branch is
            // left out, so matched rows are not changed.
            return "MERGE /*+ APPEND */ INTO " + target + " A USING " + source + " B ON (" + onClause.ToString() + ")" + ((updateClause.Length() > 0) ? (" WHEN MATCHED THEN UPDATE SET " + updateClause.ToString()) : "") + " WHEN NOT MATCHED THEN INSERT (" + insertColumns.ToString() + ") VALUES (" + insertValues.ToString() + ")";
        }

        public static bool IsOracleProvider(string name) {
            // Case-insensitive prefix match on the name that CreateDialect returns; a null or
            // empty name gives false.
            bool isOracle = !StringUtil.IsNullOrEmpty(name) && StringUtil.StartsWithIgnoreCase(name, "System.Data.CData.OracleOci");
            return isOracle;
        }
    }
}
