/*
 * Adapts the SyncDialectBase behaviour for one database in five areas. Rename-table statements are
 * requalified before translation. Column metadata is read from sys_tablecolumns with optional
 * catalog, schema and table filters. Temp and backup tables are created for staging rows. Sync
 * changes are applied from a staging table to the target. GetColumns feeds both PrepareTempTable
 * and ApplySyncChanges, and every statement runs through ExecuteNonQueryStatement on the inherited
 * connection.
 */
using System;
using System.Management;
using EvdeFen.Sql;
namespace DevOpsConnector
{
    internal class OracleDatabaseDialect : SyncDialectBase
    {
        public OracleDatabaseDialect(IDataConnection connection) : base(connection)
        {
        }
        /// <summary>
        /// Only rename-table alters are changed here; every statement, changed or not, is then
        /// translated by the base class.
        /// </summary>
        public override string TranslateStatement(SqlStatement statement)
        {
            string renameTableSql;
            {
                if (statement is SqlAlterTableStatement)
                {
                    SqlAlterTableStatement ast = (SqlAlterTableStatement)statement;
                    if (ast.GetAlterTableAction().GetAlterOption() == SqlAlterOptions.RENAME_TABLE)
                    {
                        SqlTable toTable = ast.GetTable();
                        ReNameTableAction renameAction = (ReNameTableAction)ast.GetAlterTableAction();
                        SqlTable fromTable = renameAction.GetNameToTable();
                        // When the rename target has neither catalog nor schema, it takes the
                        // catalog and schema of the table being altered and keeps its own name.
                        // Example: renaming db.s.old to new makes the target db.s.new.
                        if (StringUtil.QL(fromTable.GetCatalog()) && StringUtil.QL(fromTable.GetSchema()))
                        {
                            ast.SetAlterTableAction(new ReNameTableAction(new SqlTable(toTable.GetCatalog(), toTable.GetSchema(), fromTable.GetName())));
                        }
                    }
                    renameTableSql = base.TranslateStatement(ast);
                }
                else
                {
                    renameTableSql = base.TranslateStatement(statement);
                }
                return renameTableSql;
            }
        }
        public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            this.k();
            // The call is logged at info level with all three arguments before the query is built.
            this.LogMessage(StringUtil.GI("Invoking getColumns({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLogLevel);
            {
                SqlTextBuilder viewTextBuilder = new SqlTextBuilder();
                QueryParameterCollection metadataParameters = new QueryParameterCollection();
                // A null argument adds no filter, but an empty string still adds a condition.
                // viewTextBuilder.L() is checked to decide whether the condition opens the WHERE
                // clause or follows AND.
                if (catalog != null)
                {
                    if (viewTextBuilder.L() == 0)
                    {
                        viewTextBuilder.Uj(" WHERE ");
                    }
                    viewTextBuilder.Uj(" CatalogName = @catalog");
                    // The parameter names match the @catalog, @schema and @table placeholders
                    // added to the text.
                    metadataParameters.Add(new QueryParameter("catalog", catalog));
                }
                if (schema != null)
                {
                    if (viewTextBuilder.L() == 0)
                    {
                        viewTextBuilder.Uj(" WHERE ");
                    }
                    else
                    {
                        viewTextBuilder.Uj(" AND ");
                    }
                    viewTextBuilder.Uj(" SchemaName = @schema");
                    metadataParameters.Add(new QueryParameter("schema", schema));
                }
                if (table != null)
                {
                    if (viewTextBuilder.L() == 0)
                    {
                        viewTextBuilder.Uj(" WHERE ");
                    }
                    else
                    {
                        viewTextBuilder.Uj(" AND ");
                    }
                    viewTextBuilder.Uj(" TableName = @table");
                    metadataParameters.Add(new QueryParameter("table", table));
                }
                // With all three arguments null, every row of sys_tablecolumns is returned.
                return QueryColumns("SELECT * FROM sys_tablecolumns" + viewTextBuilder.ToString(), metadataParameters);
            }
        }
        /// <summary>
        /// The reader is passed to rs.n in the finally block whether parsing succeeds or throws. A
        /// successful read is logged with its column count.
        /// </summary>
        private ColumnInfo[] QueryColumns(string sql, QueryParameterCollection parameters)
        {
            ResultReader rs = null;
            try
            {
                rs = RunSimpleQuery(sql, parameters);
                ColumnInfo[] columns = this.ParseColumns(rs);
                this.LogMessage("Success getColumns. columnCount:" + columns.Length, RealDbDataAccess.InfoLogLevel);
                return columns;
            }
            finally
            {
                if (rs != null)
                {
                    rs.n();
                }
            }
        }
        private ColumnInfo[] ParseColumns(ResultReader reader)
        {
            // Rows are read until reader.q() returns false, and each row yields one ColumnInfo.
            // The extra info list pairs the label SystemDataType with the row's InternalType
            // value.
            ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();
            {
                if (columns != null)
                {
                    while (reader.q())
                    {
                        string catalog = reader.R("CatalogName", "");
                        string schema = reader.R("SchemaName", "");
                        string tableName = reader.R("TableName", "");
                        string columnName = reader.R("ColumnName", "");
                        // A second argument is passed with each named read: -99 for DataType, -1
                        // for Ordinal, true for IsNullable, and false for the other flags.
                        int dataType = reader.n("DataType", -99);
                        int length = reader.n("Length", 0);
                        int numericScale = reader.n("NumericScale", 0);
                        bool nullable = reader.q("IsNullable", true);
                        string description = reader.R("Description", "");
                        int ordinal = reader.n("Ordinal", -1);
                        bool autoincrement = reader.q("IsAutoIncrement", false);
                        bool generated = reader.q("IsGeneratedColumn", false);
                        bool readonlya = reader.q("IsReadOnly", false);
                        bool pk = reader.q("IsKey", false);
                        int numericPrecision = reader.n("NumericPrecision", 0);
                        bool isHidden = reader.q("IsHidden", false);
                        string internalType = reader.R("InternalType", "");
                        ItemList<string> infos = new ItemList<string>();
                        infos.Add("SystemDataType");
                        infos.Add(internalType);
                        columns.Add(new ColumnInfo(ordinal, catalog, schema, tableName, columnName, dataType, 0, length, numericPrecision, numericScale, generated, true, isHidden, nullable, readonlya, pk, autoincrement, description, null, infos));
                    }
                }
                return columns.ToTypedArray(typeof(ColumnInfo));
            }
        }
        public override string GetTempTableKeyword(bool temporary)
        {
            // The keyword depends only on F().D reaching 21; the temporary argument is not read.
            string keyword = this.F().D >= 21 ? "LOCAL TEMP" : "TEMP";
            return keyword;
        }
        /// <summary>
        /// Runs two separate statements, each wrapped so its error message names the step that
        /// failed. If adding the key fails, the table created by the first statement is left in
        /// place.
        /// </summary>
        public override void CreateTempTable(SqlTable table, string selectSql, string primaryKeys, bool temporary)
        {
            SqlTable tempTempTable = new SqlTable(NormalizeIdentifier(table.GetCatalog()), NormalizeIdentifier(table.GetSchema()), NormalizeIdentifier(table.GetName()));
            string tempTableName = tempTempTable.GetFullName('\"');
            string tempStatement = temporary ? this.GetTempTableKeyword(true) : "";
            // Example: with temporary false, the keyword is empty and the text reads CREATE  TABLE
            // "x" AS (selectSql), with the name quoted by double quotes.
            string createTable = "CREATE " + tempStatement + " TABLE " + tempTableName + " AS (" + selectSql + ")";
            try
            {
                this.ExecuteNonQueryStatement(new SQLQuery(new SqlParser(createTable), 1), null, 0);
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[CDC Destination]", "Failed to create the temp table, table: '" + tempTableName + "', error: " + StringUtil.LD(ex), ex);
            }
            // primaryKeys is inserted verbatim as the key list, so "ID, NAME" gives ADD PRIMARY
            // KEY(ID, NAME).
            string createPK = "ALTER TABLE " + tempTableName + " ADD PRIMARY KEY(" + primaryKeys + ")";
            try
            {
                this.ExecuteNonQueryStatement(new SQLQuery(new SqlParser(createPK), 1), null, 0);
            }
            catch (Exception ex)
            {
                throw new DataAccessException("[CDC Destination]", "Failed to add primary key for the temp table, table: '" + tempTableName + "', error: " + StringUtil.LD(ex), ex);
            }
        }
        public override SqlTable PrepareTempTable(SqlTable table, SqlTable tempTable, bool dropExisting, MergeOptions tempObjInfo)
        {
            // The returned table carries the normalized names, so callers must use it rather than
            // tempTable.
            SqlTable tempSqlTable = new SqlTable(NormalizeIdentifier(tempTable.GetCatalog()), NormalizeIdentifier(tempTable.GetSchema()), NormalizeIdentifier(tempTable.GetName()));
            if (dropExisting)
            {
                string tableName = tempSqlTable.GetFullName();
                string dropSql = StringUtil.GU("DROP TABLE IF EXISTS {0}", tableName);
                SqlParser dropParser = new SqlParser(dropSql);
                try
                {
                    this.ExecuteNonQueryStatement(new SQLQuery(dropParser, 1), null, 0);
                }
                catch (Exception ex)
                {
                    // A failed drop is only logged, so creating the table below is still
                    // attempted.
                    this.LogFormatted(RealDbDataAccess.WarningLogLevel, "Unable to drop the temp table[{0}], error: {1}", tableName, StringUtil.LD(ex));
                }
            }
            try
            {
                // A missing original or temp table name is rejected before any metadata is read.
                if (table == null || StringUtil.QL(table.GetName()) || tempSqlTable == null || StringUtil.QL(tempSqlTable.GetName()))
                {
                    throw new Exception("Lack of the original table name or temp table name.");
                }
                // Columns are read from the original table, not from the temp table.
                ColumnInfo[] columns = GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                if (columns == null || columns.Length < 1)
                {
                    throw new Exception("Lack of the column information.");
                }
                // Older servers get the plain TEMP keyword, so the backup table is still a temp table.
                string temporary = this.F().D >= 21 ? "LOCAL TEMP" : "TEMP";
                SqlTableOperations.CreateBackupTable(this, tempSqlTable, columns, temporary, null, tempObjInfo);
            }
            catch (Exception ex)
            {
                // Every failure in this block, including the name and column checks, is rethrown
                // through ExceptionFactory.Vi with the provider name and the temp table's full
                // name.
                throw ExceptionFactory.Vi(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", (tempSqlTable == null ? "" : tempSqlTable.GetFullName()), StringUtil.LD(ex));
            }
            return tempSqlTable;
        }
        public override void ApplySyncChanges(SqlTable table, SqlTable tempTable, MergeOptions options)
        {
            // options.G names the key column that joins the target to the staging table.
            // insertRows is the negation of options.d(4).
            ColumnInfo[] columns = this.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
            string pkColumnName = options.G;
            string tempTableName = tempTable.GetName();
            string origTableName = table.GetName();
            string updateQuery = this.BuildSyncUpdateSql(origTableName, tempTableName, pkColumnName, !options.d(4));
            this.ExecuteNonQueryStatement(new SQLQuery(new SqlParser(updateQuery), 1), null, 0);
        }
        /// <summary>
        /// Example: target T, source S, key ID, insertRows true gives UPDATE T SET
        /// _cdatasync_active = 0, _cdatasync_end = S._cdatasync_start FROM S WHERE T.ID = S.ID AND
        /// T._cdatasync_active = 1;INSERT INTO T SELECT * FROM S.
        /// </summary>
        private string BuildSyncUpdateSql(string updateTable, string sourceTable, string keyColumn, bool insertRows)
        {
            string query = "UPDATE " + updateTable + " SET _cdatasync_active = 0, _cdatasync_end = " + sourceTable + ".";
            query += "_cdatasync_start FROM " + sourceTable + " WHERE " + updateTable + "." + keyColumn;
            query += " = " + sourceTable + "." + keyColumn + " AND " + updateTable + "._cdatasync_active = 1;";
            if (insertRows)
            {
                // The INSERT follows the UPDATE in the same string, so only rows present before
                // this call are closed off. SELECT * requires the source to have the target's
                // column order.
                query = query + "INSERT INTO " + updateTable + " SELECT * FROM " + sourceTable;
            }
            string query2 = query;
            return query2;
        }
    }
}
