/*
 * Extends the base connection with temp-table creation and with column metadata read from a
 * sys_tablecolumns view. Column lookups build a parameterized WHERE from whichever of catalog,
 * schema and table are non-null, then map each row to a ColumnInfo. Temp tables are made either
 * from a SELECT, with a primary key added afterwards, or by copying a source table's columns. In
 * both paths the table keyword depends on whether the server's major version is at least 21.
 * Rename statements are adjusted before their SQL is built, so an unqualified new name stays in
 * the old table's catalog and schema.
 */
using System;
using System.Data;
using EvdeFen.Sql;

namespace ProviderMetadata {
    internal class OracleTempTableManager : SqlConnectionBase {
        public OracleTempTableManager(IDataConnection connection) :
            base(connection) {
        }

        public override string BuildSqlText(SqlStatement statement) {
            if (statement is SqlAlterTableStatement) {
                SqlAlterTableStatement alterStatement = (SqlAlterTableStatement)statement;
                // For a rename whose new name has neither catalog nor schema, the action is
                // replaced with one that carries the old table's catalog and schema: renaming S.T
                // to U becomes a rename to S.U. The replacement is made on the statement passed
                // in.
                if (SqlAlterOptions.RENAME_TABLE == alterStatement.GetAlterTableAction().GetAlterOption()) {
                    SqlTable table = alterStatement.GetTable();
                    ReNameTableAction renameAction = (ReNameTableAction)alterStatement.GetAlterTableAction();
                    SqlTable newTable = renameAction.GetNameToTable();
                    if (StringUtil.IsNullOrEmpty(newTable.GetCatalog()) && StringUtil.IsNullOrEmpty(newTable.GetSchema())) {
                        alterStatement.SetAlterTableAction(new ReNameTableAction(new SqlTable(table.GetCatalog(), table.GetSchema(), newTable.GetName())));
                    }
                }

                string alterResult = base.BuildSqlText(alterStatement);
                return alterResult;
            }

            string result = base.BuildSqlText(statement);
            return result;
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string tableName) {

            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", catalog, schema, tableName), RealDbDataAccess.InfoLevel);

            SqlTextBuilder where = new SqlTextBuilder();
            QueryParameterCollection parameters = new QueryParameterCollection();
            // A filter is added only for a non-null argument, so an empty string still filters on
            // an empty value. With catalog null, schema S and table T the suffix is WHERE
            // SchemaName = @schema AND TableName = @table, and the values are bound as parameters.
            if (null != catalog) {
                if (where.Length() == 0) {
                    where.Append(" WHERE ");
                }
                where.Append(" CatalogName = @catalog");
                parameters.Add(new QueryParameter("catalog", catalog));
            }
            if (null != schema) {
                if (where.Length() == 0) {
                    where.Append(" WHERE ");
                }
                else {
                    where.Append(" AND ");
                }
                where.Append(" SchemaName = @schema");
                parameters.Add(new QueryParameter("schema", schema));
            }
            if (null != tableName) {
                if (where.Length() == 0) {
                    where.Append(" WHERE ");
                }
                else {
                    where.Append(" AND ");
                }
                where.Append(" TableName = @table");
                parameters.Add(new QueryParameter("table", tableName));
            }
            return this.QueryColumnInfos("SELECT * FROM sys_tablecolumns" + where.ToString(), parameters);
        }

        private ColumnInfo[] QueryColumnInfos(string sql, QueryParameterCollection parameters) {
            ResultReader reader = null;
            // The reader is closed in finally, so it is released even when reading the rows
            // throws.
            try {
                reader = ExecuteReaderQuery(sql, parameters);
                ColumnInfo[] columns = ReadColumnInfos(reader);
                LogMessage("Success getColumns. columnCount:" + columns.Length, RealDbDataAccess.InfoLevel);
                return columns;
            }
            finally {
                if (null != reader) {
                    reader.Close();
                }
            }
        }

        private ColumnInfo[] ReadColumnInfos(ResultReader reader) {
            ExpressionList<ColumnInfo> columns = new ExpressionList<ColumnInfo>();
            while (reader.Read()) {
                string catalogName = reader.GetString("CatalogName", "");
                string schemaName = reader.GetString("SchemaName", "");
                string tableName = reader.GetString("TableName", "");
                string columnName = reader.GetString("ColumnName", "");
                // Missing values fall back to defaults: DataType -99, Ordinal -1, IsNullable true,
                // and zero, false or empty for the rest.
                int dataType = reader.GetInt32("DataType", -99);
                int length = reader.GetInt32("Length", 0);
                int numericScale = reader.GetInt32("NumericScale", 0);
                bool isNullable = reader.GetBoolean("IsNullable", true);
                string description = reader.GetString("Description", "");
                int ordinal = reader.GetInt32("Ordinal", -1);
                bool isAutoIncrement = reader.GetBoolean("IsAutoIncrement", false);
                bool isGenerated = reader.GetBoolean("IsGeneratedColumn", false);
                bool isReadOnly = reader.GetBoolean("IsReadOnly", false);
                bool isKey = reader.GetBoolean("IsKey", false);
                int numericPrecision = reader.GetInt32("NumericPrecision", 0);
                bool isHidden = reader.GetBoolean("IsHidden", false);
                string internalType = reader.GetString("InternalType", "");
                // Each column carries the pair SystemDataType followed by the raw InternalType
                // value, which may be empty.
                ExpressionList<string> annotations = new ExpressionList<string>();
                annotations.Add("SystemDataType");
                annotations.Add(internalType);
                columns.Add(new ColumnInfo(ordinal, catalogName, schemaName, tableName, columnName, dataType, 0, length, numericPrecision, numericScale, isGenerated, true, isHidden, isNullable, isReadOnly, isKey, isAutoIncrement, description, null, annotations));
            }
            ColumnInfo[] result = columns.ToArray(typeof(ColumnInfo));
            return result;
        }

        public override string GetTempTableKeyword(bool temporary) {
            // The temporary argument is ignored and only the server major version decides: version
            // 21 and above get LOCAL TEMP, older versions get TEMP.
            string text = ((GetServerVersion().Major >= 21) ? "LOCAL TEMP" : "TEMP");
            return text;
        }

        public override void CreateTempTable(SqlTable table, string selectSql, string keyColumns, bool temporary) {
            // Each name part is normalized before the full name is built with double quotes.
            SqlTable ag = new SqlTable(NormalizeIdentifier(table.GetCatalog()), NormalizeIdentifier(table.GetSchema()), NormalizeIdentifier(table.GetName()));
            string fullName = ag.GetFullName('"');
            // When temporary is false the keyword is empty, so a regular table is created from the
            // select.
            string text = (temporary ? GetTempTableKeyword(true) : "");
            string sql = "CREATE " + text + " TABLE " + fullName + " AS (" + selectSql + ")";
            try {
                ExecuteQueryNoResult(new SQLQuery(new SqlParser(sql, null, StatementType.UNKNOWN), 1), null, 0);
            }
            catch (Exception ex) {
                Exception el = ex;
                throw new DataAccessException("[CDC Destination]", "Failed to create the temp table, table: '" + fullName + "', error: " + StringUtil.GetMessage(el), el);
            }
            // keyColumns is inserted exactly as given, so it must already be a valid column list.
            // This runs as a separate statement, and a failure here raises an error but leaves the
            // table created above in place.
            sql = "ALTER TABLE " + fullName + " ADD PRIMARY KEY(" + keyColumns + ")";
            try {
                ExecuteQueryNoResult(new SQLQuery(new SqlParser(sql, null, StatementType.UNKNOWN), 1), null, 0);
            }
            catch (Exception ex2) {
                Exception el2 = ex2;
                throw new DataAccessException("[CDC Destination]", "Failed to add primary key for the temp table, table: '" + fullName + "', error: " + StringUtil.GetMessage(el2), el2);
            }
        }

        public override SqlTable CreateTempTableFrom(SqlTable source, SqlTable temp, bool dropExisting, QueryContext context) {
            // Unlike the path through CreateTempTable, the table keeps temp's own catalog and
            // schema, normalized.
            SqlTable ft = new SqlTable(NormalizeIdentifier(temp.GetCatalog()), NormalizeIdentifier(temp.GetSchema()), NormalizeIdentifier(temp.GetName()));
            if (dropExisting) {
                string fullName = ft.GetFullName();
                // The drop uses IF EXISTS, and any failure is only logged as a warning, so
                // creation is still attempted.
                string sql = StringUtil.FormatInvariant("DROP TABLE IF EXISTS {0}", fullName);
                SqlParser parser = new SqlParser(sql, null, StatementType.UNKNOWN);
                try {
                    ExecuteQueryNoResult(new SQLQuery(parser, 1), null, 0);
                }
                catch (Exception ex) {
                    Exception el = ex;
                    LogError(RealDbDataAccess.WarningLevel, "Unable to drop the temp table[{0}], error: {1}", fullName, StringUtil.GetMessage(el));
                }
            }
            try {
                // Missing names and an empty column list are thrown inside the try, so they reach
                // the caller through the same provider error as creation failures.
                if (null == source || StringUtil.IsNullOrEmpty(source.GetName()) || null == ft || StringUtil.IsNullOrEmpty(ft.GetName())) {
                    throw new Exception("Lack of the original table name or temp table name.");
                }
                ColumnInfo[] columns = GetColumns(source.GetCatalog(), source.GetSchema(), source.GetName());
                if (null == columns || columns.Length < 1) {
                    throw new Exception("Lack of the column information.");
                }
                // Below version 21 the plain TEMP keyword is passed, so the table is still created
                // as a temp table.
                string text = ((GetServerVersion().Major >= 21) ? "LOCAL TEMP" : "TEMP");
                ColumnMatcher.CreateTable(this, ft, columns, text, null);
            }
            catch (Exception ex2) {
                Exception el2 = ex2;
                throw ErrorFormatter2.CreateException(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", ft == null ? "" : ft.GetFullName(), StringUtil.GetMessage(el2));
            }
            return ft;
        }
    }
}
