/*
 * Supplies Vertica-specific catalog metadata and SQL behaviour on top of RealDbDataAccess.
 * Catalog, schema, column and key lookups query the v_catalog system views with named parameters,
 * while table lists come from the ADO.NET GetSchema collection; each result set becomes info
 * objects through inherited Read* helpers or through BuildColumnInfo. GetColumns first calls
 * GetColumnNames so it can mark key columns, and MergeTables uses GetColumns on a source table to
 * generate a MERGE against a target. Vertica type names and CLR types are mapped onto shared
 * integer type codes. The static dialect and the database name cached in OpenConnection are shared
 * by the SQL builders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using EvdeFen.Sql;

namespace ProviderMetadata {
    internal class VerticaSchemaProvider : RealDbDataAccess {
        /// <summary>
        /// Holds the connection's Database value captured in OpenConnection and stays null until
        /// then; GetPrimaryKeys and GetForeignKeys paste it into their SQL as the literal catalog
        /// column.
        /// </summary>
        private string databaseName = null;

        public VerticaSchemaProvider(IDataConnection connection) : base(connection) {
        }

        /// <summary>
        /// Adds nothing to the base filter; the options object from the base class is returned as
        /// is.
        /// </summary>
        public override SchemaOptions GetStatementFilter() {
            SchemaOptions options = base.GetStatementFilter();
            return options;
        }

        public override CatalogInfo[] GetCatalogs() {
            // Each public lookup calls EnsureConnected before it logs and queries.
            this.EnsureConnected();
            LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);
            // DBNAME() yields the current database, so the result has one row whose TABLE_CAT
            // alias GetCatalogName2 reads back.
            CatalogInfo[] catalogs = this.ReadCatalogs(ExecuteReaderQuery("SELECT DBNAME() AS TABLE_CAT", (QueryParameterCollection) null));
            return catalogs;
        }

        public override SchemaInfo[] GetSchemas(string catalog) {
            this.EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getSchemas({0})", catalog), RealDbDataAccess.InfoLevel);
            // Schemas are joined to databases through the owner name, and the LEFT JOIN keeps
            // schemas whose owner matches no database, with TABLE_CAT null for them. The catalog
            // argument is not part of the SQL; it is handed to ReadSchemas along with the reader.
            SchemaInfo[] schemas = this.ReadSchemas(ExecuteReaderQuery("SELECT s.schema_name AS TABLE_SCHEM, d.database_name AS TABLE_CAT FROM v_catalog.schemata AS s LEFT JOIN v_catalog.databases AS d ON s.schema_owner = d.owner_name",
                (QueryParameterCollection) null), catalog);
            return schemas;
        }

        protected internal override TableInfo[] GetTablesOfType(string catalog, string schema, bool isTable) {
            // Uses the ADO.NET GetSchema "Tables" collection rather than v_catalog. The
            // restriction array is catalog, schema, null for any table name, then "TABLE" or
            // "VIEW" according to isTable. Unlike the other lookups, this method neither calls
            // EnsureConnected nor logs.
            TableInfo[] tables = this.ReadTables(new ResultReader(this.Connection.GetSchema("Tables", new string[] { catalog, schema, null, isTable ? "TABLE" : "VIEW" })), catalog, schema, isTable);
            return tables;
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            this.EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getColumns({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLevel);
            // Key column names are fetched first with the same catalog, schema and table, so
            // BuildColumnInfo can flag each column as a key by looking its name up in this list.
            ExpressionList<string> primaryKeys = this.GetColumnNames(catalog, schema, table);
            QueryParameterCollection parameters = new QueryParameterCollection();
            StringBuilder filter = new StringBuilder();
            // The table name is always bound, even when empty. Catalog and schema conditions are
            // added only when BH reports false for them, so an unspecified catalog or schema does
            // not narrow the query. Example: GetColumns(null, "public", "orders") yields WHERE
            // table_name = @table_name AND schema_name=@schema_name.
            parameters.Add(new QueryParameter("table_name", table));
            filter.Append("WHERE table_name = @table_name");

            if (!ProviderMetadata.StringUtil.BH(catalog)) {
                parameters.Add(new QueryParameter("database_name", catalog));
                filter.Append(" AND database_name=@database_name");
            }

            if (!ProviderMetadata.StringUtil.BH(schema)) {
                parameters.Add(new QueryParameter("schema_name", schema));
                filter.Append(" AND schema_name=@schema_name");
            }

            // The query starts from v_catalog.columns and attaches each column's database through
            // the schema owner. It then pulls the ODBC type code, type name and remarks from
            // odbc_columns by matching table, column and schema. Precision falls back to
            // datetime_precision when numeric_precision is NULL, so date and time columns still
            // report a precision, and rows come back in ordinal order.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT c.ordinal_position,");
            sql.Append("         sv.database_name,");
            sql.Append("         sv.schema_name,");
            sql.Append("         c.table_name,");
            sql.Append("         c.column_name,");
            sql.Append("         o.data_type,");
            sql.Append("         o.data_type_name,");
            sql.Append("         c.data_type_length,");
            sql.Append("    CASE");
            sql.Append("    WHEN c.numeric_precision is NULL THEN");
            sql.Append("    c.datetime_precision");
            sql.Append("    ELSE c.numeric_precision");
            sql.Append("    END AS precision, c.numeric_scale, c.is_nullable, c.is_identity, o.remarks ");
            sql.Append("FROM (v_catalog.columns AS c ");
            sql.Append("LEFT JOIN ");
            sql.Append("    (SELECT s.schema_name,");
            sql.Append("         d.database_name");
            sql.Append("    FROM v_catalog.schemata AS s");
            sql.Append("    LEFT JOIN v_catalog.databases AS d");
            sql.Append("        ON s.schema_owner = d.owner_name) AS sv");
            sql.Append("        ON sv.schema_name = c.table_schema ) AS csv ");
            sql.Append("LEFT JOIN");
            sql.Append("    (SELECT table_name AS o_table_name,");
            sql.Append("         column_name AS o_column_name,");
            sql.Append("         schema_name AS o_schema_name,");
            sql.Append("         data_type,");
            sql.Append("         data_type_name,");
            sql.Append("         remarks");
            sql.Append("    FROM v_catalog.odbc_columns) AS o");
            sql.Append("    ON o_table_name = csv.table_name");
            sql.Append("        AND o_column_name = csv.column_name ");
            sql.Append("        AND o_schema_name = csv.schema_name ");
            // The filter goes after all joins, so its unqualified names are resolved against the
            // joined result.
            sql.Append(filter.ToString());
            sql.Append("    ORDER BY c.ordinal_position");

            ResultReader reader = ExecuteReaderQuery(sql.ToString(), parameters);
            ExpressionList<ColumnInfo> columns = new ExpressionList<ColumnInfo>();
            if (reader != null) {
                try {
                    while (reader.S()) {
                        // Catalog and schema are checked again on each row with Es, and rows that
                        // fail are skipped. The values read here, not the arguments, become the
                        // column's catalog and schema.
                        string rowDatabase = reader.J("database_name");
                        string rowSchema = reader.J("schema_name");
                        if (!ProviderMetadata.StringUtil.BH(catalog) && !ProviderMetadata.StringUtil.Es(catalog, rowDatabase)) {
                            continue;
                        }

                        if (!ProviderMetadata.StringUtil.BH(schema) && !ProviderMetadata.StringUtil.Es(schema, rowSchema)) {
                            continue;
                        }

                        // A null from BuildColumnInfo drops that row without ending the loop.
                        ColumnInfo column = BuildColumnInfo(reader, primaryKeys, rowDatabase, rowSchema, table);
                        if (column != null) {
                            LogMessage(ProviderMetadata.StringUtil.Format("ColumnInfo Name:{0}, TypeName:{1}, TypeCode:{2}, Size:{3}, Precision:{4}, Scale:{5}", column.GetColumnName(),
                                column.GetDataTypeName(), "" + column.GetDataType(), "" + column.GetColumnSize(), "" + column.GetPrecision(), "" + column.GetScale()), RealDbDataAccess.InfoLevel);
                            columns.Add(column);
                        }
                    }
                } finally {
                    // Errors from reader.P() are swallowed, so they cannot replace an exception
                    // thrown while reading.
                    try {
                        reader.P();
                    } catch (Exception) {
                    }
                }
            }

            LogMessage("Success getColumns. columnCount:" + columns.Tr(), RealDbDataAccess.InfoLevel);
            // When the query produced no reader, nothing was added and the empty list is still
            // converted and returned.
            ColumnInfo[] result = columns.W(typeof(ColumnInfo));
            return result;
        }

        public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
            this.EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLevel);
            // Schema and table are bound as filter values as given.
            // The same schema is then passed to ReadPrimaryKeys.
            QueryParameterCollection parameters = new QueryParameterCollection();
            // Each condition is preceded by " WHERE " or " AND " according to filter.I() > 0. The
            // filter text therefore stays empty when both schema and table are blank, and the
            // query then covers every table. The catalog argument never enters the WHERE clause.
            SqlTextBuilder filter = new SqlTextBuilder();

            if (!ProviderMetadata.StringUtil.BH(schema)) {
                if (filter.I() > 0) {
                    filter.sK(" AND ");
                } else {
                    filter.sK(" WHERE ");
                }

                filter.sK("TABLE_SCHEM=@table_schem");
                parameters.Add(new QueryParameter("table_schem", schema));
            }

            if (!ProviderMetadata.StringUtil.BH(table)) {
                if (filter.I() > 0) {
                    filter.sK(" AND ");
                } else {
                    filter.sK(" WHERE ");
                }

                filter.sK("TABLE_NAME=@table_name");
                parameters.Add(new QueryParameter("table_name", table));
            }

            SqlTextBuilder sql = new SqlTextBuilder();
            // TABLE_CAT is the cached databaseName written as a string literal, so every row
            // carries the same catalog. Ordering by KEY_SEQ lists a composite key's columns in key
            // order within each table.
            sql.sK("select '").sK(this.databaseName)
                .sK("' as TABLE_CAT, ");
            sql.sK(" table_schema as TABLE_SCHEM,");
            sql.sK(" table_name as TABLE_NAME,");
            sql.sK(" column_name as COLUMN_NAME,");
            sql.sK(" ordinal_position as KEY_SEQ,");
            sql.sK(" constraint_name as PK_NAME");
            sql.sK(" from v_catalog.primary_keys ");
            sql.sK(filter);
            sql.sK(" order by TABLE_CAT, TABLE_SCHEM, TABLE_NAME, KEY_SEQ");
            ResultReader reader = ExecuteReaderQuery(sql.ToString(), parameters);
            // The catalog and schema arguments are passed to ReadPrimaryKeys together with the
            // reader.
            PrimaryKeyInfo[] keys = ReadPrimaryKeys(reader, catalog, schema);
            return keys;
        }

        public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
            this.EnsureConnected();
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", catalog, schema, table, "" + keyType), RealDbDataAccess.InfoLevel);
            QueryParameterCollection parameters = new QueryParameterCollection();
            SqlTextBuilder filter = new SqlTextBuilder();

            if (!ProviderMetadata.StringUtil.BH(schema)) {
                if (filter.I() > 0) {
                    filter.sK(" AND ");
                } else {
                    filter.sK(" WHERE ");
                }

                // keyType 2 applies the schema and table filter to the referenced primary-key
                // side, and any other value applies it to the referencing foreign-key side.
                // Example: keyType 2 with schema "s" and table "t" gives WHERE
                // primary_keys.table_schema=@table_schem AND primary_keys.table_name=@table_name,
                // listing foreign keys elsewhere that point at s.t.
                if (keyType == 2) {
                    filter.sK("primary_keys.table_schema=@table_schem");
                } else {
                    filter.sK("foreign_keys.table_schema=@table_schem");
                }

                parameters.Add(new QueryParameter("table_schem", schema));
            }

            if (!ProviderMetadata.StringUtil.BH(table)) {
                if (filter.I() > 0) {
                    filter.sK(" AND ");
                } else {
                    filter.sK(" WHERE ");
                }

                if (keyType == 2) {
                    filter.sK("primary_keys.table_name=@table_name");
                } else {
                    filter.sK("foreign_keys.table_name=@table_name");
                }

                parameters.Add(new QueryParameter("table_name", table));
            }

            SqlTextBuilder sql = new SqlTextBuilder();
            // PKTABLE_CAT and FKTABLE_CAT are the same cached databaseName literal, so both sides
            // of every row report one catalog.
            sql.sK("select '").sK(this.databaseName).sK("' as PKTABLE_CAT,");
            sql.sK(" primary_keys.table_schema as PKTABLE_SCHEM,");
            sql.sK(" primary_keys.table_name as PKTABLE_NAME, ");
            sql.sK(" primary_keys.column_name as PKCOLUMN_NAME, ");
            sql.sK("'").sK(this.databaseName).sK("' as FKTABLE_CAT,");
            sql.sK(" foreign_keys.table_schema as FKTABLE_SCHEM,");
            sql.sK(" foreign_keys.table_name as FKTABLE_NAME,");
            sql.sK(" foreign_keys.column_name as FKCOLUMN_NAME,");
            sql.sK(" primary_keys.ordinal_position as KEY_SEQ,");
            // The update rule, delete rule and deferrability are fixed literals, not read from the
            // catalog, so every row carries the same values for them.
            sql.sK(" 3 as foreign_key_update_rule,");
            sql.sK(" 3 as foreign_key_delete_rule,");
            sql.sK(" foreign_keys.constraint_name as FK_NAME,");
            sql.sK(" primary_keys.constraint_name as PK_NAME,");
            sql.sK(" 7 as DEFERRABILITY");
            // The inner join pairs each foreign-key column with the primary-key column it
            // references by table, schema and column name. A primary key that no foreign key
            // references produces no rows.
            sql.sK(" from v_catalog.primary_keys");
            sql.sK(" join v_catalog.foreign_keys");
            sql.sK(" on primary_keys.table_name = foreign_keys.reference_table_name");
            sql.sK(" and primary_keys.table_schema = foreign_keys.reference_table_schema");
            sql.sK(" and primary_keys.column_name = foreign_keys.reference_column_name ");
            sql.sK(filter);

            // Ordering follows whichever side was filtered, keeping KEY_SEQ order within each
            // table.
            if (keyType == 2) {
                sql.sK(" order by PKTABLE_CAT, PKTABLE_SCHEM, PKTABLE_NAME, KEY_SEQ");
            } else {
                sql.sK(" order by FKTABLE_CAT, FKTABLE_SCHEM, FKTABLE_NAME, KEY_SEQ");
            }

            ResultReader reader = ExecuteReaderQuery(sql.ToString(), parameters);
            ForeignKeyInfo[] keys = ReadForeignKeys(reader, catalog, schema);
            return keys;
        }

        /// <summary>
        /// Returns the primary-key column names of one table, filtered the same way as GetColumns.
        /// An empty table name returns an empty list without querying. The reader is closed
        /// here.
        /// </summary>
        internal override ExpressionList<string> GetColumnNames(string catalog, string schema, string table) {
            // The log text names GetPrimaryKeysInternal rather than this method's name.
            LogMessage(ProviderMetadata.StringUtil.Format("Invoking GetPrimaryKeysInternal({0}, {1}, {2})", catalog, schema, table), RealDbDataAccess.InfoLevel);
            ExpressionList<string> keyColumns = new ExpressionList<string>();

            if (!ProviderMetadata.StringUtil.BH(table)) {
                this.EnsureConnected();
                QueryParameterCollection parameters = new QueryParameterCollection();
                StringBuilder filter = new StringBuilder();
                parameters.Add(new QueryParameter("table_name", table));
                filter.Append("WHERE table_name = @table_name");

                if (!ProviderMetadata.StringUtil.BH(catalog)) {
                    parameters.Add(new QueryParameter("database_name", catalog));
                    filter.Append(" AND database_name=@database_name");
                }

                if (!ProviderMetadata.StringUtil.BH(schema)) {
                    parameters.Add(new QueryParameter("schema_name", schema));
                    filter.Append(" AND schema_name=@schema_name");
                }

                StringBuilder sql = new StringBuilder();
                // Only column_name is read. The LEFT JOIN supplies database_name and schema_name
                // so the optional filters can test them, and with no ORDER BY the list follows the
                // order the query returns.
                sql.Append("SELECT column_name FROM v_catalog.primary_keys AS pk");
                sql.Append(" LEFT JOIN");
                sql.Append(" (SELECT s.schema_name, d.database_name FROM v_catalog.schemata AS s LEFT JOIN v_catalog.databases AS d ON s.schema_owner = d.owner_name) AS sv");
                sql.Append(" ON sv.schema_name = pk.table_schema ");
                sql.Append(filter.ToString());
                ResultReader reader = ExecuteReaderQuery(sql.ToString(), parameters);

                if (reader != null) {
                    try {
                        while (reader.S()) {
                            keyColumns.Add(reader.J("column_name"));
                        }
                    } finally {
                        try {
                            reader.P();
                        } catch (Exception) {
                        }
                    }
                }
            }

            return keyColumns;
        }

        public override void MergeTables(SqlTable source, SqlTable target) {
            // Both tables must be non-null with names for which BH reports false. Otherwise the
            // error is thrown before any lookup and names both tables as "UNKNOWN".
            if (source == null || ProviderMetadata.StringUtil.BH(source.GetName()) || target == null || ProviderMetadata.StringUtil.BH(target.GetName())) {
                string providerName = this.GetProviderName();
                string message = "Both the source table name and the temp table name are required.";
                throw ErrorFormatter2.S(providerName, "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", "UNKNOWN", "UNKNOWN", message);
            }

            ColumnInfo[] columns = null;
            string errorText = null;
            Exception error = null;
            // The target's catalog, schema and name pass through NormalizeIdentifier into a new
            // SqlTable, which serves as the MERGE target and as the name in error messages. The
            // source keeps its names as given.
            SqlTable targetTable = new SqlTable(this.NormalizeIdentifier(target.GetCatalog()), this.NormalizeIdentifier(target.GetSchema()), this.NormalizeIdentifier(target.GetName()));

            try {
                // The source table's columns drive the MERGE: both the column names and their key
                // flags come from GetColumns.
                columns = this.GetColumns(source.GetCatalog(), source.GetSchema(), source.GetName());
            } catch (Exception ex) {
                Exception caught = ex;
                error = caught;
            } finally {
                // This check runs in finally, so it fires both when GetColumns threw and when it
                // returned no columns. A caught exception's message becomes the error detail;
                // otherwise the detail is the fixed "Failed to retrieve the source table schema"
                // text.
                if (columns == null || columns.Length == 0) {
                    errorText = "Failed to retrieve the source table schema";
                    string providerName = this.GetProviderName();
                    string format = "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].";
                    string detail = error != null ? ProviderMetadata.StringUtil.ExceptionMessage(error) : errorText;

                    throw ErrorFormatter2.S(providerName, format, source.GetFullName(), this.BuildTableName(targetTable), detail);
                }
            }

            try {
                // Any failure while building or running the MERGE is rethrown with the provider
                // name, both table names and the original message.
                this.ExecuteMerge(source, columns, targetTable);
            } catch (Exception ex) {
                Exception caught = ex;
                string providerName = this.GetProviderName();
                string format = "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].";
                string detail = ProviderMetadata.StringUtil.ExceptionMessage(caught);
                throw ErrorFormatter2.S(providerName, format, source.GetFullName(), this.BuildTableName(targetTable), detail);
            }
        }

        public override SqlTable CreateTempTableFrom(SqlTable source, SqlTable temp, bool dropExisting, QueryContext context) {
            // Both full names are built with a double quote as the quote character and pasted
            // directly into the DDL text.
            string sourceName = source.GetFullName('"');
            string tempName = temp.GetFullName('"');

            // With dropExisting, the temp table is dropped first, and IF EXISTS lets the drop
            // succeed when no such table exists. Any error is rethrown as DataAccessException with
            // the driver's message appended.
            if (dropExisting) {
                string dropSql = "DROP TABLE IF EXISTS " + tempName;

                try {
                    this.ExecuteQueryNoResult((new SQLQuery(new SqlParser(dropSql, (SqlStatement) null, StatementType.UNKNOWN), 1)), (QueryParameterCollection) null, 0);
                } catch (Exception ex) {
                    throw new DataAccessException("VerticaDataAccess", "Drop temporary table failed. " + ex.Message);
                }
            }

            SqlTextBuilder createSql = new SqlTextBuilder();
            // CREATE TABLE ... LIKE ... INCLUDING PROJECTIONS gives the temp table the source
            // table's definition and projections. A failure is rethrown the same way as a failed
            // drop.
            createSql.sK("CREATE TABLE ").sK(tempName).sK(" LIKE ").sK(sourceName).sK(" INCLUDING PROJECTIONS");

            try {
                this.ExecuteQueryNoResult((new SQLQuery(new SqlParser(createSql.ToString(), (SqlStatement) null, StatementType.UNKNOWN), 1)), (QueryParameterCollection) null, 0);
            } catch (Exception ex) {
                throw new DataAccessException("VerticaDataAccess", "Create temporary table failed. " + ex.Message);
            }

            // The temp descriptor passed in is returned unchanged, and the context argument is not
            // read.
            SqlTable result = temp;
            return result;
        }

        public override string BuildSqlText(SqlStatement statement) {
            // The parser wraps the incoming statement so the optional query modifier can act on it
            // before the build.
            SqlParser parser = new SqlParser(statement);

            if (this.queryModifier != null) {
                this.queryModifier.Modify(parser);
            }

            SqlBuilder builder = SqlBuilder.CreateBuilder(dialect);
            builder.SetBuildOptions(this.rebuildOptions);
            string sql;

            // Merge statements are built from RewriteMergeStatement applied to the original
            // statement rather than from parser.GetStatement(). Every other statement is built
            // from the parser's statement.
            if (statement is SqlMergeStatement) {
                sql = builder.Build(this.RewriteMergeStatement((SqlMergeStatement) statement));
            } else {
                sql = builder.Build(parser.GetStatement());
            }

            return sql;
        }

        protected internal override void OpenConnection(bool reconnect) {
            base.OpenConnection(reconnect);
            // Reads the Database property after the base open and caches it as the catalog literal
            // for GetPrimaryKeys and GetForeignKeys. Each reconnect refreshes it.
            this.databaseName = this.Connection.Database;
        }

        protected internal override ColumnInfo BuildColumnInfo(ResultReader reader, ExpressionList<string> primaryKeys, string catalog, string schema, string table) {
            // The type code comes from data_type_name via MapSqlTypeName, so any name outside its
            // cases gives -99. The length is read with 2000 passed alongside, and the precision
            // with a value from PrecisionMapper.R for this type code and length.
            string tableName = reader.W("table_name", table);
            string columnName = reader.J("column_name");
            string typeName = reader.J("data_type_name");
            int typeCode = this.MapSqlTypeName(typeName);
            int length = reader.V("data_type_length", 2000);
            // attributes holds two name/value pairs: SystemDataType with the Vertica type name,
            // and isSearchable with GetBooleanLiteral of the ODBC data_type value.
            ExpressionList<string> attributes = new ExpressionList<string>();
            attributes.Add("SystemDataType");
            attributes.Add(typeName);
            attributes.Add("isSearchable");
            attributes.Add(this.GetBooleanLiteral(reader.Y("data_type"), ""));
            bool isNullable = reader.x("is_nullable");
            bool isIdentity = reader.x("is_identity");
            // The key flag is true when the column name appears in primaryKeys. The match is on
            // the name alone, since that list carries no table or schema.
            ColumnInfo column = new ColumnInfo(reader.Y("ordinal_position"), catalog, schema, tableName, columnName, typeCode, 0, length, reader.V("precision", PrecisionMapper.R(typeCode, length)), reader.Y("numeric_scale"),
                false, true, false, isNullable, false, primaryKeys.Contains(columnName), isIdentity, (string) null, (string) null, (IList<string>) attributes);
            return column;
        }

        /// <summary>
        /// This name heads every error message that MergeTables builds.
        /// </summary>
        protected internal override string GetProviderName() {
            string name = "Vertica";
            return name;
        }

        protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties) {
            // The properties are not read; null is returned for any input.
            string connectionString = null;
            return connectionString;
        }

        protected internal override ProviderTypeInfo CreateDialect(string providerName, string connectionString, ConnectionProperties<string, string> properties) {
            // IsVerticaClient tests provider names against this same invariant name.
            ProviderTypeInfo providerType = ProviderTypeInfo.E("Vertica.Data.VerticaClient");
            return providerType;
        }

        protected internal override QueryModifier CreateQueryModifier() {
            QueryModifier modifier = new QueryModifier(this, true, true);
            return modifier;
        }

        protected internal override string GetCatalogName2(ResultReader reader) {
            // TABLE_CAT and TABLE_SCHEM are the aliases used by GetCatalogs, GetSchemas and the
            // key queries, so these readers work on all of those result sets.
            string catalog = reader.J("TABLE_CAT");
            return catalog;
        }

        protected internal override string GetSchemaName2(ResultReader reader) {
            string schema = reader.J("TABLE_SCHEM");
            return schema;
        }

        protected internal override object ConvertValue(object value, int typeCode, int targetType) {
            object converted;

            // Values wrapped in DataValueWrapper go to ConvertTimeSpan with the StoreGmtDateTime
            // setting, and typeCode and targetType are not used for them. Every other value uses
            // the base conversion.
            if (value is DataValueWrapper) {
                converted = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper) value, this.StoreGmtDateTime);
            } else {
                converted = base.ConvertValue(value, typeCode, targetType);
            }

            return converted;
        }

        protected internal override ColumnItem BuildTypeInfoList() {
            // Builds fifteen TypeInfo entries in a fixed order. Each C value equals the code
            // MapSqlTypeName or MapClrType gives for that type, for example 16 for VARCHAR, 7 for
            // DECIMAL, 17 for TIME and 12 for BIGINT.
            ColumnItem typeInfos = new ColumnItem();
            TypeInfo varcharType = new TypeInfo();
            varcharType.M = "VARCHAR";
            varcharType.C = 16;
            varcharType.O = 65000;
            varcharType.r = "VARCHAR({0})";
            varcharType.i = "length";
            varcharType.u = "VARCHAR";
            varcharType.c = false;
            varcharType.X = false;
            varcharType.e = null;
            varcharType.Q = null;
            typeInfos.Add(varcharType);
            TypeInfo longVarcharType = new TypeInfo();
            // LONG VARCHAR shares C 16 and u "VARCHAR" with the VARCHAR entry, but has
            // int.MaxValue as O and no {0} placeholder in r.
            longVarcharType.M = "LONG VARCHAR";
            longVarcharType.C = 16;
            longVarcharType.O = int.MaxValue;
            longVarcharType.r = "LONG VARCHAR";
            longVarcharType.i = null;
            longVarcharType.u = "VARCHAR";
            longVarcharType.c = false;
            longVarcharType.X = false;
            longVarcharType.e = null;
            longVarcharType.Q = null;
            typeInfos.Add(longVarcharType);
            TypeInfo booleanType = new TypeInfo();
            booleanType.M = "BOOLEAN";
            booleanType.C = 3;
            booleanType.O = 1;
            booleanType.r = "BOOLEAN";
            booleanType.i = null;
            booleanType.u = "BIT";
            booleanType.c = true;
            booleanType.X = true;
            booleanType.e = null;
            booleanType.Q = null;
            typeInfos.Add(booleanType);
            TypeInfo binaryType = new TypeInfo();
            binaryType.M = "BINARY";
            binaryType.C = 1;
            binaryType.O = 65000;
            binaryType.r = "BINARY({0})";
            binaryType.i = "length";
            binaryType.u = "BINARY";
            binaryType.c = false;
            binaryType.X = true;
            binaryType.e = null;
            binaryType.Q = null;
            typeInfos.Add(binaryType);
            TypeInfo longVarbinaryType = new TypeInfo();
            longVarbinaryType.M = "LONG VARBINARY";
            longVarbinaryType.C = 1;
            longVarbinaryType.O = int.MaxValue;
            longVarbinaryType.r = "LONG VARBINARY";
            longVarbinaryType.i = null;
            longVarbinaryType.u = "BINARY";
            longVarbinaryType.c = false;
            longVarbinaryType.X = true;
            longVarbinaryType.e = null;
            longVarbinaryType.Q = null;
            typeInfos.Add(longVarbinaryType);
            TypeInfo bigintType = new TypeInfo();
            bigintType.M = "BIGINT";
            bigintType.C = 12;
            bigintType.O = 19;
            bigintType.r = "BIGINT";
            bigintType.i = null;
            bigintType.u = "BIGINT";
            bigintType.c = true;
            bigintType.X = true;
            bigintType.e = null;
            bigintType.Q = null;
            typeInfos.Add(bigintType);
            TypeInfo integerType = new TypeInfo();
            integerType.M = "INTEGER";
            integerType.C = 11;
            integerType.O = 10;
            integerType.r = "INTEGER";
            integerType.i = null;
            integerType.u = "INTEGER";
            integerType.c = true;
            integerType.X = true;
            integerType.e = null;
            integerType.Q = null;
            typeInfos.Add(integerType);
            TypeInfo smallintType = new TypeInfo();
            smallintType.M = "SMALLINT";
            smallintType.C = 10;
            smallintType.O = 5;
            smallintType.r = "SMALLINT";
            smallintType.i = null;
            smallintType.u = "SMALLINT";
            smallintType.c = true;
            smallintType.X = true;
            smallintType.e = null;
            smallintType.Q = null;
            typeInfos.Add(smallintType);
            TypeInfo floatType = new TypeInfo();
            // Two entries are named FLOAT. This one has C 15 and O 24; the next has C 8, O 53 and
            // u "DOUBLE", matching the codes MapClrType gives float and double.
            floatType.M = "FLOAT";
            floatType.C = 15;
            floatType.O = 24;
            floatType.r = "FLOAT";
            floatType.i = null;
            floatType.u = "FLOAT";
            floatType.c = true;
            floatType.X = true;
            floatType.e = null;
            floatType.Q = null;
            typeInfos.Add(floatType);
            TypeInfo doubleType = new TypeInfo();
            doubleType.M = "FLOAT";
            doubleType.C = 8;
            doubleType.O = 53;
            doubleType.r = "FLOAT";
            doubleType.i = null;
            doubleType.u = "DOUBLE";
            doubleType.c = true;
            doubleType.X = true;
            doubleType.e = null;
            doubleType.Q = null;
            typeInfos.Add(doubleType);
            TypeInfo decimalType = new TypeInfo();
            // DECIMAL is the only entry with two placeholders in r and with non-null e and Q
            // values.
            decimalType.M = "DECIMAL";
            decimalType.C = 7;
            decimalType.O = 38;
            decimalType.r = "DECIMAL({0},{1})";
            decimalType.i = "precision, scale";
            decimalType.u = "DECIMAL";
            decimalType.c = true;
            decimalType.X = false;
            decimalType.e = "38";
            decimalType.Q = "0";
            typeInfos.Add(decimalType);
            TypeInfo dateType = new TypeInfo();
            dateType.M = "DATE";
            dateType.C = 5;
            dateType.O = 3;
            dateType.r = "DATE";
            dateType.i = null;
            dateType.u = "DATE";
            dateType.c = true;
            dateType.X = true;
            dateType.e = null;
            dateType.Q = null;
            typeInfos.Add(dateType);
            TypeInfo timeType = new TypeInfo();
            timeType.M = "TIME";
            timeType.C = 17;
            timeType.O = 5;
            timeType.r = "TIME";
            timeType.i = null;
            timeType.u = "TIME";
            timeType.c = true;
            timeType.X = true;
            timeType.e = null;
            timeType.Q = null;
            typeInfos.Add(timeType);
            TypeInfo timestampType = new TypeInfo();
            timestampType.M = "TIMESTAMP";
            timestampType.C = 6;
            timestampType.O = 8;
            timestampType.r = "TIMESTAMP";
            timestampType.i = null;
            timestampType.u = "TIMESTAMP";
            timestampType.c = true;
            timestampType.X = true;
            timestampType.e = null;
            timestampType.Q = null;
            typeInfos.Add(timestampType);
            TypeInfo uuidType = new TypeInfo();
            uuidType.M = "UUID";
            uuidType.C = 9;
            uuidType.O = 16;
            uuidType.r = "UUID";
            uuidType.i = null;
            uuidType.u = "UUID";
            uuidType.c = false;
            uuidType.X = false;
            uuidType.e = null;
            uuidType.Q = null;
            typeInfos.Add(uuidType);
            ColumnItem result = typeInfos;
            return result;
        }

        protected internal override int MapSqlTypeName(string typeName) {
            int typeCode;

            // The em check runs before the switch, so names it accepts yield 16 whatever the
            // switch would give. The switch matches exactly and case-sensitively: "Varchar" maps
            // to 16 but "VARCHAR" falls to the default -99. The spatial names are matched in lower
            // case and share code 1 with the binary types.
            if (ProviderMetadata.StringUtil.em(typeName, "interval", true)) {
                typeCode = 16;
            } else {
                switch (typeName) {
                case "Binary":
                case "Varbinary":
                case "Long Varbinary":
                    typeCode = 1;
                    break;
                case "Boolean":
                    typeCode = 3;
                    break;
                case "Time":
                case "TimeTz":
                    typeCode = 17;
                    break;
                case "Date":
                    typeCode = 5;
                    break;
                case "Timestamp":
                case "TimestampTz":
                    typeCode = 6;
                    break;
                case "Float":
                    typeCode = 8;
                    break;
                case "Integer":
                    typeCode = 11;
                    break;
                case "Numeric":
                    typeCode = 7;
                    break;
                case "Char":
                case "Varchar":
                case "Long Varchar":
                    typeCode = 16;
                    break;
                case "Uuid":
                    typeCode = 9;
                    break;
                case "geometry":
                case "geography":
                    typeCode = 1;
                    break;
                default:
                    typeCode = -99;
                    break;
                }
            }

            return typeCode;
        }

        protected internal override RebuildOptions CreateRebuildOptions() {
            // The first argument is a format pattern that puts {0} between double quotes, the same
            // quote character EncodeIdentifier uses. The second argument is a question mark.
            RebuildOptions options = new RebuildOptions("\"{0}\"", "?", true, false, true, false, false);
            return options;
        }

        protected internal override void AddParameter(DbCommand command, int index, string name, int dataType, object value, int size) {
            // Passes every argument straight to the base implementation.
            base.AddParameter(command, index, name, dataType, value, size);
        }

        protected internal override ExpressionList<MetaInfo> BuildMetaInfos(IDataReader dataReader, SqlStatement statement) {
            // One MetaInfo is built per field, using the schema table row at the same index.
            DataTable schemaTable = dataReader.GetSchemaTable();
            int fieldCount = dataReader.FieldCount;
            ExpressionList<MetaInfo> metaInfos = new ExpressionList<MetaInfo>();
            int index = 0;

            while (index < fieldCount) {
                int ordinal = index;
                DataRow row = schemaTable.Rows[ordinal];
                string catalogName = null;

                // Reading a column the schema table lacks throws, so BaseCatalogName is read
                // inside a try and stays null on failure.
                try {
                    catalogName = row["BaseCatalogName"] as string;
                } catch (Exception) {
                }

                string schemaName = row["BaseSchemaName"] as string;
                string tableName = null;
                string tableAlias = null;

                // The parsed statement supplies the table name and alias only when its column
                // count equals the reader's field count, since only then do the result indexes
                // line up with statement columns.
                if (statement != null && statement.GetColumns() != null && statement.GetColumns().Size() == fieldCount) {
                    SqlTable sourceTable = RealDbDataAccess.GetSourceTable(statement, index);

                    if (sourceTable != null) {
                        tableName = sourceTable.GetName();
                        tableAlias = sourceTable.GetAlias();
                    }
                }

                // Without a table from the statement, BaseTableName is tried first, and TableName
                // only if that read throws. The alias is then set to the table name, so both may
                // end up null.
                if (tableName == null) {
                    try {
                        tableName = row["BaseTableName"] as string;
                    } catch {
                        try {
                            tableName = row["TableName"] as string;
                        } catch {
                        }
                    }

                    tableAlias = tableName;
                }

                string columnName = row["ColumnName"] as string;
                // The type code falls back to 16 when both DataType and DataTypeName are DBNull.
                // With only a type name, MapSqlTypeName decides; with a CLR type, MapClrType
                // decides, using ProviderType to split DateTime.
                int typeCode = 16;

                if (DBNull.Value.Equals(row["DataType"])) {
                    if (DBNull.Value.Equals(row["DataTypeName"])) {
                        typeCode = 16;
                    } else {
                        typeCode = this.MapSqlTypeName((string) row["DataTypeName"]);
                    }
                } else {
                    Type dataType = (Type) row["DataType"];
                    typeCode = this.MapClrType(dataType, (int) row["ProviderType"]);
                }

                string typeName = SqlTypeMapper.D(typeCode);

                // Code 9 gets the name "UUID" in place of what SqlTypeMapper.D returns.
                if (typeCode == 9) {
                    typeName = "UUID";
                }

                ExpressionList<string> attributes = new ExpressionList<string>();
                attributes.Add("SystemDataType");
                attributes.Add(typeName);
                // Each optional schema column is read only when the schema table has it, checked
                // with IndexOf > -1. Otherwise the ordinal falls back to the loop index, sizes to
                // 0 and flags to false. The column name fills both the name and label positions.
                metaInfos.Add(new MetaInfo(schemaTable.Columns.IndexOf("Ordinal") > -1 ? RealDbDataAccess.ToInt32OrDefault(row["Ordinal"], ordinal) : ordinal, catalogName, schemaName, tableName, tableAlias, columnName, columnName, typeCode, 0,
                    schemaTable.Columns.IndexOf("ColumnSize") > -1 ? RealDbDataAccess.ToInt32OrDefault(row["ColumnSize"], 0): 0, schemaTable.Columns.IndexOf("NumericPrecision") > -1
                        ? RealDbDataAccess.ToInt32OrDefault(row["NumericPrecision"], 0):0, schemaTable.Columns.IndexOf("NumericScale") > -1 ? RealDbDataAccess.ToInt32OrDefault(row["NumericScale"], 0): 0, false, false, false,
                    schemaTable.Columns.IndexOf("IsNullable") > -1 ? RealDbDataAccess.ToBoolOrDefault(row["IsNullable"], false): false, schemaTable.Columns.IndexOf("IsReadOnly") > -1
                        ? RealDbDataAccess.ToBoolOrDefault(row["IsReadOnly"], false): false, false, schemaTable.Columns.IndexOf("IsAutoIncrement") > -1 ? RealDbDataAccess.ToBoolOrDefault(row["IsAutoIncrement"], false): false,
                    (string) null, (string) null, attributes));
                index++;
            }

            ExpressionList<MetaInfo> result = metaInfos;
            return result;
        }

        public static bool IsVerticaClient(string providerName) {
            // A provider name for which BH is true returns false without the name comparison.
            bool isVertica = !ProviderMetadata.StringUtil.BH(providerName) && ProviderMetadata.StringUtil.NameEquals(providerName, "Vertica.Data.VerticaClient");
            return isVertica;
        }

        private string EncodeIdentifier(string identifier) {
            try {
                // On failure a warning is logged and the identifier is returned as given instead
                // of the exception propagating.
                return dialect.EncodeIdentifier(identifier, "\"", "\"");
            } catch (Exception ex) {
                this.LogError(RealDbDataAccess.WarningLevel, "Unable to encode identity '{0}' string. Error: {1}", identifier, ex.Message);
                return identifier;
            }
        }

        private SqlStatement RewriteMergeStatement(SqlMergeStatement statement) {
            // Builds a new spec list in the original order. Update specs are replaced with copies
            // whose columns are rebuilt with a null table, keeping name, alias and value
            // expression; all other specs are kept as they are. The statement passed in is
            // modified in place and returned.
            SqlCollection<SqlMergeOpSpec> specs = statement.GetMergeOpSpec();
            SqlCollection<SqlMergeOpSpec> rewrittenSpecs = new SqlCollection<SqlMergeOpSpec>();

            for (int specIndex = 0; specIndex < specs.Size(); specIndex++) {
                if (specs.Get(specIndex) is SqlMergeUpdateSpec) {
                    SqlMergeUpdateSpec updateSpec = (SqlMergeUpdateSpec) specs.Get(specIndex);
                    SqlCollection<SqlColumn> updateColumns = updateSpec.GetUpdateColumns();
                    SqlCollection<SqlColumn> plainColumns = new SqlCollection<SqlColumn>();

                    for (int columnIndex = 0; columnIndex < updateColumns.Size(); columnIndex++) {
                        SqlColumn column = updateColumns.Get(columnIndex);
                        plainColumns.Add((new SqlGeneralColumn((SqlTable) null, column.GetColumnName(), column.GetAlias(), column.GetValueExpr())));
                    }

                    SqlMergeUpdateSpec rewrittenSpec = new SqlMergeUpdateSpec(plainColumns);
                    rewrittenSpecs.Add((SqlMergeOpSpec) rewrittenSpec);
                } else {
                    rewrittenSpecs.Add(specs.Get(specIndex));
                }
            }

            statement.SetMergeOpSpec(rewrittenSpecs);
            SqlStatement result = statement;
            return result;
        }

        private void ExecuteMerge(SqlTable source, ColumnInfo[] columns, SqlTable target) {
            string sourceName = this.BuildTableName(source);
            string sourceAlias = "S";
            string targetName = this.BuildTableName(target);
            string targetAlias = "D";
            SqlTextBuilder keyCondition = new SqlTextBuilder();
            SqlTextBuilder columnCondition = new SqlTextBuilder();
            SqlTextBuilder updateSet = new SqlTextBuilder();
            SqlTextBuilder insertColumns = new SqlTextBuilder();
            SqlTextBuilder insertValues = new SqlTextBuilder();
            ColumnInfo[] columnList = columns;
            int index = 0;

            // Each column adds "D.col=S.col" to the key list when its key flag is set, or to the
            // non-key list otherwise. It also adds to the SET, insert-column and insert-value
            // lists, and a separator is written whenever the builder's I() is above 0.
            while (index < columnList.Length) {
                ColumnInfo column = columnList[index];
                string sourceColumn = this.QuoteIdentifier(column.GetColumnName());
                string targetColumn = sourceColumn;

                if (column.GetIsKey()) {
                    if (keyCondition.I() > 0) {
                        keyCondition.sK(" AND ");
                    }

                    keyCondition.sK(targetAlias).sK(".").sK(targetColumn);
                    keyCondition.sK("=");
                    keyCondition.sK(sourceAlias).sK(".").sK(sourceColumn);
                } else {
                    if (columnCondition.I() > 0) {
                        columnCondition.sK(" AND ");
                    }

                    columnCondition.sK(targetAlias).sK(".").sK(targetColumn);
                    columnCondition.sK("=");
                    columnCondition.sK(sourceAlias).sK(".").sK(sourceColumn);
                }

                if (updateSet.I() > 0) {
                    updateSet.sK(", ");
                }

                updateSet.sK(targetColumn);
                updateSet.sK("=");
                updateSet.sK(sourceAlias).sK(".").sK(sourceColumn);

                if (insertColumns.I() > 0) {
                    insertColumns.sK(", ");
                }

                insertColumns.sK(targetColumn);

                if (insertValues.I() > 0) {
                    insertValues.sK(", ");
                }

                insertValues.sK(sourceAlias).sK(".").sK(sourceColumn);
                index++;
            }

            SqlTextBuilder mergeSql = new SqlTextBuilder();
            // The ON clause uses the key conditions when any column is a key, and otherwise the
            // non-key conditions. Example with id (key) and name: ON (D.id=S.id) WHEN MATCHED THEN
            // UPDATE SET id=S.id, name=S.name WHEN NOT MATCHED THEN INSERT (id, name) VALUES
            // (S.id, S.name), with each name in QuoteIdentifier form. SET includes key columns
            // too.
            mergeSql.sK("MERGE INTO ").sK(targetName).sK(" AS ").sK(targetAlias).sK(" USING ").sK(" ").sK(sourceName).sK(" AS ").sK(sourceAlias).sK(" ON (")
                .sK(keyCondition.I() > 0 ? keyCondition : columnCondition).sK(")").sK(" WHEN MATCHED THEN").sK(" UPDATE SET ").sK(updateSet).sK(" WHEN NOT MATCHED THEN").sK(" INSERT (")
                .sK(insertColumns).sK(")").sK(" VALUES (").sK(insertValues).sK(");");
            ResultReader reader = null;

            try {
                // Runs through ExecuteReaderQuery with an empty parameter collection. A returned
                // reader is passed to P() with its errors ignored, while errors from the execution
                // itself reach MergeTables.
                reader = this.ExecuteReaderQuery(mergeSql.ToString(), new QueryParameterCollection());
            } finally {
                if (reader != null) {
                    try {
                        reader.P();
                    } catch (Exception) {
                    }
                }
            }
        }

        private int MapClrType(Type type, int providerType) {
            int typeCode;

            // Tests exact Type equality in order. Signed and unsigned integers of the same width
            // share a code, so ushort and short both give 10. DBNull, object and any type not
            // listed give 13.
            if (type == typeof(string)) {
                typeCode = 16;
            } else if (type == typeof(TimeSpan)) {
                typeCode = 17;
            } else if (type == typeof(sbyte)) {
                typeCode = 2;
            } else if (type == typeof(ushort)) {
                typeCode = 10;
            } else if (type == typeof(uint)) {
                typeCode = 11;
            } else if (type == typeof(ulong)) {
                typeCode = 12;
            } else if (type == typeof(bool)) {
                typeCode = 3;
            } else if (type == typeof(byte)) {
                typeCode = 2;
            } else if (type == typeof(short)) {
                typeCode = 10;
            } else if (type == typeof(int)) {
                typeCode = 11;
            } else if (type == typeof(long)) {
                typeCode = 12;
            } else if (type == typeof(float)) {
                typeCode = 15;
            } else if (type == typeof(double)) {
                typeCode = 8;
            } else if (type == typeof(decimal)) {
                typeCode = 7;
            } else if (type == typeof(DateTime)) {
                // DateTime alone depends on providerType: 91 gives 5, 92 gives 17, and 93 or any
                // other value gives 6, the same code DateTimeOffset gets.
                if (providerType == 91) {
                    typeCode = 5;
                } else if (providerType == 92) {
                    typeCode = 17;
                } else if (providerType == 93) {
                    typeCode = 6;
                } else {
                    typeCode = 6;
                }
            } else if (type == typeof(DateTimeOffset)) {
                typeCode = 6;
            } else if (type == typeof(Guid)) {
                typeCode = 9;
            } else if (type == typeof(DBNull)) {
                typeCode = 13;
            } else if (type == typeof(byte[])) {
                typeCode = 1;
            } else if (type == typeof(object)) {
                typeCode = 13;
            } else {
                typeCode = 13;
            }

            return typeCode;
        }

        /// <summary>
        /// One VerticaDialect instance is shared by every instance of this class and is used by
        /// BuildSqlText and EncodeIdentifier.
        /// </summary>
        private static Dialect dialect = new VerticaDialect();
    }
}
