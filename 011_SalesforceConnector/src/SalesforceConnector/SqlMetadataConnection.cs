/*
 * Reads catalog, schema, table, column, key and data type metadata from a driver connection by
 * querying system tables (sys_tabletypes, SYS_SQLINFO, sys_catalogs, sys_schemas, sys_tables), and
 * adapts table rebuild, temp-table and upsert work to what that driver reports. OnConnected runs
 * the base logic, then fills a capabilities object from SYS_SQLINFO and stores it in bev, then
 * caches which type names count as tables and which as views. Disconnect clears that type cache.
 * GetTables builds a parameterized filter and, when no types are requested, uses the cached type
 * names to query tables and views separately. Temp-table creation and merging read column lists
 * through GetColumns and hand them to TableHelper.
 */
#region Using Directives

using EvdeFen.Sql;

#endregion

namespace SalesforceConnector {
    /// <summary>
    /// Combines MetadataProviderBase overrides with MetadataReporter; the only mutable state of its
    /// own is the two cached type-name arrays and the lazily created metadata store.
    /// </summary>
    internal class SqlMetadataConnection : MetadataProviderBase, MetadataReporter {
        public SqlMetadataConnection(EvdeFen.Sql.IDataConnection conn) : base(conn) { }

        /// <summary>
        /// The base logic runs before the two system-table queries. LoadCapabilities receives the
        /// object returned by am() and its result is stored in bev before CacheTableTypes runs.
        /// </summary>
        protected internal override void OnConnected(bool count) {
            base.OnConnected(count);
            bev = LoadCapabilities(am());
            CacheTableTypes();
        }
        #region Protected Members

        /// <summary>
        /// Names whose TYPE in sys_tabletypes is TABLE. This stays null until CacheTableTypes finds
        /// at least one table or view type, and Disconnect resets it to null. GetTables skips type
        /// filtering when both arrays are null.
        /// </summary>
        private string[] tableTypeNames;
        /// <summary>
        /// Names whose TYPE is VIEW. It is assigned and cleared together with tableTypeNames, so
        /// both arrays are set or both are null, though either one may be empty.
        /// </summary>
        private string[] viewTypeNames;

        #region Helper Methods

        /// <summary>
        /// Cache the view types if exist.
        /// </summary>
        private void CacheTableTypes() {
            // Declared outside the try so the finally block can reach the reader even when the
            // query or a read throws.
            DataRowReader result = null;

            try {
                result = o("SELECT * FROM sys_tabletypes", new QueryParameterCollection());

                var tables = new IRecordList();
                var views = new IRecordList();
                // The loop runs while result.y() returns true. TYPE is compared without regard to
                // case, and rows of any other type are ignored. For example, NAME = 'LOCAL', TYPE
                // = 'table' adds LOCAL to the table list.
                while (result.y()) {
                    string name = result.y("NAME");
                    string type = result.y("TYPE");

                    if (StringUtil.EqualsIgnoreCase("TABLE", type)) {
                        tables.Add(name);
                    } else if (StringUtil.EqualsIgnoreCase("VIEW", type)) {
                        views.Add(name);
                    }
                }

                // If neither list received an entry, the fields keep their previous values, which
                // are null after a fresh connect or after Disconnect. When either list has
                // entries, both arrays are replaced.
                if ((tables.n() > 0) || views.n() > 0) {
                    tableTypeNames = (string[])tables.ToArray(typeof(string));
                    viewTypeNames = (string[])views.ToArray(typeof(string));
                }
            } catch (System.Exception ex) {
                // Any exception is passed to p with its message and not rethrown, so OnConnected
                // carries on and the cached arrays stay as they were.
                p(MetadataProviderBase.r, "Unable to get the tabletypes from the evdefen driver. Error: {0}", new[] { ex.Message });
            } finally {
                // Exceptions from result.D() are swallowed so they cannot replace the outcome of
                // the try block.
                try {
                    if (result != null) {
                        result.D();
                    }
                } catch (System.Exception) {
                }
            }
        }

        /// <summary>
        /// Returns the parameter mode according to the driver capabilities.
        /// </summary>
        /// <returns>1 or 2 when the driver reports the matching capability, otherwise 3.</returns>
        private int GetParameterLimit() {
            // The order of the checks decides the result when both hold: if b(16) and b(8) are
            // both true, the result is 1. For example, b(16) false and b(8) true gives 2, and
            // neither gives the default 3.
            int result = 3;

            if (b(16)) {
                result = 1;
            } else if (b(8)) {
                result = 2;
            }

            return result;
        }

        /// <summary>
        /// get the capabilities by driver SQLInfo datatable.
        /// </summary>
        /// <returns></returns>
        private ConnectionOptions LoadCapabilities(ConnectionOptions capabilities) {
            // Maps known NAME rows of SYS_SQLINFO, matched without regard to case, onto fields of
            // the given object. The object is changed in place and then returned itself. Unknown
            // names are ignored.
            DataRowReader result = null;

            // Stays empty unless a key_properties row is read. It is parsed only after the finally
            // block, so parsing also happens when the query failed.
            string keyProperties = ""; // cache the key properties.
            try {
                result = o("SELECT * FROM SYS_SQLINFO", new QueryParameterCollection());

                while (result.y()) {
                    string name = result.y("NAME");
                    string value = result.y("VALUE");

                    // A null VALUE skips the row entirely, so the matching field keeps whatever it
                    // held before.
                    if (value == null) {
                        continue;
                    }

                    // parser capabilities from some special SQLInfo.
                    if (StringUtil.EqualsIgnoreCase("support_transaction", name)) {
                        // Flag fields become true only when the text is exactly YES, or exactly
                        // true for merge_always and checkcache_use_parentid, ignoring case. Any
                        // other text, such as Y or 1, sets them to false.
                        capabilities.Y = StringUtil.EqualsIgnoreCase(value, "YES");
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("sql_cap", name)) {
                        capabilities.B = StringUtil.YJ(value, true, ',');
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("merge_always", name)) {
                        capabilities.N = StringUtil.EqualsIgnoreCase(value, "true");
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("supports_multiple_catalogs", name)) {
                        capabilities.u = StringUtil.EqualsIgnoreCase(value, "YES");
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("supports_multiple_schemas", name)) {
                        capabilities.d = StringUtil.EqualsIgnoreCase(value, "YES");
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_skip_tables", name)) {
                        capabilities.H = StringUtil.YJ(value, true, ',');
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_min_date_query", name)) {
                        // The replication query, function and start-date values are stored as the
                        // raw text of the row, without any checking here.
                        capabilities.j = value;
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_min_function", name)) {
                        capabilities.p = value;
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_start_date", name)) {
                        capabilities.k = value;
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_max_date_query", name)) {
                        capabilities.W = value;
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_max_function", name)) {
                        capabilities.f = value;
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("ignore_intervals_on_initial_replicate", name)) {
                        capabilities.bix = StringUtil.YJ(value, true, ',');
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("checkcache_use_parentid", name)) {
                        capabilities.S = StringUtil.EqualsIgnoreCase(value, "true");
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("replication_timecheck_columns", name)) {
                        capabilities.biy = StringUtil.YJ(value, true, ',');
                        continue;
                    } else if (StringUtil.EqualsIgnoreCase("key_properties", name)) { // cache the key properties.
                        // Repeated key_properties rows overwrite one another, so only the last one
                        // read is parsed.
                        keyProperties = value;
                    }
                }
            } catch (System.Exception ex) {
                // As in CacheTableTypes, the exception message goes to p and the method continues,
                // returning the object with whatever fields were set before the failure.
                p(MetadataProviderBase.r, "Unable to get the capabilities from the evdefen driver. Error: {0}", new[] { ex.Message });
            } finally {
                try {
                    if (result != null) {
                        result.D();
                    }
                } catch (System.Exception) {
                }
            }

            // These assignments follow the try/finally, so they also run when SYS_SQLINFO could
            // not be read. In that case w comes from parsing the still-empty keyProperties.
            capabilities.v = true;
            capabilities.w = ParseKeyProperties(keyProperties);

            // Because REST can not return the supportsCatalog check, but it should support
            // catalog check in sync step, so we add this one depends on the replication_skip_tables returned from bridge.
            capabilities.r = true;
            // The argument object itself is returned, so the caller's object and the stored bev
            // refer to the same instance.
            return capabilities;
        }

        /// <summary>
        /// Splits the comma separated key properties.
        /// </summary>
        /// <param name="keyProperties">The key properties reported by the driver.</param>
        private string[] ParseKeyProperties(string keyProperties) {
            // The text passes through StringUtil.cu, then StringUtil.Yi with a comma. A null or
            // zero-length result becomes an empty array, so callers never get null.
            var keys = StringUtil.Yi(StringUtil.cu(keyProperties), true, ",");
            return keys != null && keys.Length != 0 ? keys : new string[0];
        }

        /// <summary>
        /// Runs the table query and reads the tables of the given types.
        /// </summary>
        private TableInfo[] QueryTables(string sql, string[] tableTypes, QueryParameterCollection parameters) {
            // There is no catch here: query and read errors reach the caller of GetTables, while
            // the finally block still calls D on the reader.
            DataRowReader result = null;
            try {
                result = o(sql, parameters);
                TableInfo[] tables = ReadTableInfos(result, tableTypes);
                // The count is taken after type filtering. For example, 12 rows of which 5 match
                // the requested types report tableCount:5.
                A("Success getTables. tableCount:" + tables.Length, MetadataProviderBase.bdx);
                return tables;
            } finally {
                if (result != null) {
                    result.D();
                }
            }
        }

        /// <summary>
        /// Reads the table rows, keeping only the given table types and the extra columns as properties.
        /// </summary>
        private TableInfo[] ReadTableInfos(DataRowReader reader, string[] tableTypes) {
            var tables = new ItemList<TableInfo>();
            if (reader != null) {
                // Every result column other than CatalogName, SchemaName, TableName, TableType and
                // Description (compared without regard to case) counts as extra. Its name and the
                // row's value are attached to each TableInfo.
                ItemList<string> columnNames = reader.c();
                var extraColumns = new ItemList<string>();
                if (columnNames != null) {
                    for (int i = 0; i < columnNames.Ih(); i++) {
                        string columnName = columnNames.Bh(i);
                        if (!StringUtil.EqualsIgnoreCase("CatalogName", columnName) && !StringUtil.EqualsIgnoreCase("SchemaName", columnName)
                            && !StringUtil.EqualsIgnoreCase("TableName", columnName) && !StringUtil.EqualsIgnoreCase("TableType", columnName)
                            && !StringUtil.EqualsIgnoreCase("Description", columnName)) {
                            extraColumns.Add(columnName);
                        }
                    }
                }

                while (reader.y()) {
                    string catalog = reader.S("CatalogName", "");
                    string schema = reader.S("SchemaName", "");
                    string name = reader.S("TableName", "");
                    string type = reader.S("TableType", "");
                    string description = reader.S("Description", "");

                    // A null type array keeps every row. Otherwise TableType must equal one of the
                    // given types, ignoring case, so an empty array drops every row.
                    if (tableTypes != null) {
                        bool matched = false;
                        for (int i = 0; i < tableTypes.Length; i++) {
                            if (StringUtil.EqualsIgnoreCase(type, tableTypes[i])) {
                                matched = true;
                                break;
                            }
                        }

                        if (!matched) {
                            continue;
                        }
                    }

                    // properties stays null when there are no extra columns. Otherwise it
                    // alternates each extra column name with reader.y of that name. For example,
                    // extra columns Label and Custom give [Label, value, Custom, value].
                    ItemList<string> properties = null;
                    if (extraColumns.Ih() > 0) {
                        properties = new ItemList<string>();
                        for (int i = 0; i < extraColumns.Ih(); i++) {
                            properties.Add(extraColumns.Bh(i));
                            properties.Add(reader.y(extraColumns.Bh(i)));
                        }
                    }

                    tables.Add(new TableInfo(catalog, schema, name, type, null, description, false, properties));
                }
            }

            return tables.i(typeof(TableInfo));
        }

        #endregion

        #endregion
        #region Public

        public override void Disconnect() {
            // The caches are cleared after the base disconnect, so GetTables without types returns
            // unfiltered rows until OnConnected fills them again.
            base.Disconnect();
            viewTypeNames = null;
            tableTypeNames = null;
        }

        /// <summary>
        /// Get all the catalogs(first level) that this data connection knows about.
        /// </summary>
        /// <returns>Catalogs.</returns>
        public override CatalogInfo[] GetCatalogs() {
            ak();
            // Catalog names are selected under the alias TABLE_CATALOG, with no filter and null
            // instead of a parameter collection, and the reader goes straight to i.
            CatalogInfo[] info = i(o("SELECT CatalogName as TABLE_CATALOG FROM sys_catalogs", null));
            return info;
        }

        /// <summary>
        /// Returns the schemas (second level) this data connection knows about.
        /// </summary>
        /// <returns>An array of schema info.</returns>
        public override SchemaInfo[] GetSchemas(string catalog) {
            ak();
            // All schemas are selected without a WHERE clause. The catalog argument is handed to M
            // along with the reader rather than used in the SQL.
            SchemaInfo[] infos = M(o("SELECT SchemaName as TABLE_SCHEMA, CatalogName as TABLE_CATALOG FROM sys_schemas", null), catalog);
            return infos;
        }

        /// <summary>
        /// Returns the columns this data connection knows about.
        /// </summary>
        /// <param name="catalog">Catalog name.</param>
        /// <param name="schema">Schema name.</param>
        /// <param name="table">Table name.</param>
        /// <returns>An array of column</returns>
        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            ak();

            A(StringUtil.dV("Invoking getColumns({0}, {1}, {2})", catalog, schema, table), MetadataProviderBase.bdx);
            // This calls the three-string overload of o, not the overload that takes SQL text and
            // parameters.
            ColumnInfo[] result = o(catalog, schema, table);

            return result;
        }

        /// <summary>
        /// Returns the tables this data connection knows about.
        /// </summary>
        /// <param name="catalog">Catalog name.</param>
        /// <param name="schema">Schema name.</param>
        /// <param name="table">Table name.</param>
        /// <param name="tableTypes">given types</param>
        /// <returns>An array of matching table info for catalog, schema or table.</returns>
        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
            // The type list is formatted only when the Verbosity property equals StringUtil.dc of
            // bdx, ignoring case. For example, types TABLE and VIEW format as {TABLE, VIEW}, and
            // null or empty types format as an empty string.
            if (StringUtil.EqualsIgnoreCase(StringUtil.dc(MetadataProviderBase.bdx), bew.GetConnectionProperty("Verbosity"))) {
                var builder = new TextBuilder();
                if (tableTypes != null && tableTypes.Length > 0) {
                    builder.du("{").du(tableTypes[0]);
                    for (int i = 1; i < tableTypes.Length; i++) {
                        builder.du(", ").du(tableTypes[i]);
                    }

                    builder.du("}");
                }

                A(StringUtil.dV("Invoking getTables({0}, {1}, {2})", catalog, schema, builder.ToString()), MetadataProviderBase.bdx);
            }

            // Construct the condition for the query
            var whereCond = new TextBuilder();
            // Each non-null filter adds a named parameter instead of inlined text. The first
            // filter opens with WHERE and later ones join with AND. For example, catalog null,
            // schema s1 and table t1 give " WHERE  SchemaName = @schema AND  TableName = @table".
            var parameters = new QueryParameterCollection();
            if (catalog != null) {
                if (whereCond.x() == 0) {
                    whereCond.du(" WHERE ");
                }

                whereCond.du(" CatalogName = @catalog");
                parameters.Add(new QueryParameter("catalog", catalog));
            }

            if (schema != null) {
                if (whereCond.x() == 0) {
                    whereCond.du(" WHERE ");
                } else {
                    whereCond.du(" AND ");
                }

                whereCond.du(" SchemaName = @schema");
                parameters.Add(new QueryParameter("schema", schema));
            }

            if (table != null) {
                if (whereCond.x() == 0) {
                    whereCond.du(" WHERE ");
                } else {
                    whereCond.du(" AND ");
                }

                whereCond.du(" TableName = @table");
                parameters.Add(new QueryParameter("table", table));
            }

            // With no requested types and nothing cached, every row of sys_tables that meets the
            // filter is returned.
            if (tableTypes == null) {
                if (tableTypeNames == null && viewTypeNames == null) {
                    return QueryTables("SELECT * FROM sys_tables " + whereCond, null, parameters);
                }

                // the base model skips the retrieve the View
                TableInfo[] tables = QueryTables("SELECT * FROM sys_tables " + whereCond, tableTypeNames, parameters);
                TableInfo[] views = QueryTables("SELECT * FROM sys_tables " + whereCond, viewTypeNames, parameters);
                return y(tables, views);
            } else {
                // if there is the parameters, we need to filter by the types param.
                return QueryTables("SELECT * FROM sys_tables " + whereCond, tableTypes, parameters);
            }
        }

        /// <summary>
        /// Returns the primary keys this data connection knows about.
        /// </summary>
        /// <param name="catalog">Catalog name.</param>
        /// <param name="schema">Schema name.</param>
        /// <param name="table">Table name.</param>
        /// <returns>An array of primary key</returns>
        public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
            ak();
            A(StringUtil.dV("Invoking getPrimaryKeys({0}, {1}, {2})", catalog, schema, table), MetadataProviderBase.bdx);
            // This follows the pattern of GetColumns: the formatted call text goes to A at level
            // bdx, then the three arguments go unchanged to S.
            PrimaryKeyInfo[] result = S(catalog, schema, table);

            return result;
        }

        /// <summary>
        /// Returns the foreign keys the data connection knows about, by the given condition.
        /// </summary>
        /// <param name="catalog">The catalog name.</param>
        /// <param name="schema">The schema name.</param>
        /// <param name="table">Table name.</param>
        /// <param name="max">0 for exported keys, 1 for imported keys, 2 for both.</param>
        /// <returns>An array of foreign key.</returns>
        public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int max) {
            ak();
            A(StringUtil.dV("Invoking getForeignKeys({0}, {1}, {2}, {3})", catalog, schema, table, max.ToString()), MetadataProviderBase.bdx);
            // max is forwarded unchanged to k without any range check here.
            ForeignKeyInfo[] result = k(catalog, schema, table, max);
            return result;
        }

        protected internal override string GetProviderName() {
            // The providername property replaces the default only when it is non-empty; a null bew
            // also yields EvdeFenDriver.
            return bew != null && !StringUtil.IsNullOrEmpty(bew.GetConnectionProperty("providername"))
                ? bew.GetConnectionProperty("providername")
                : "EvdeFenDriver";
        }

        protected internal override string BuildConnectionString(NameDictionary<string, string> properties) {
            string result = null;

            return result;
        }

        protected internal override ConnectionBuilder CreateConnectionInfo(string user, string catalog, NameDictionary<string, string> parameters) {
            ConnectionBuilder result = ConnectionBuilder.g(user);
            return result;
        }

        protected internal override QueryModifier GetOptionalComponent() {
            QueryModifier result = null;
            // we donot need to add any parameters for REST.
            return result;
        }

        protected internal override object ConvertValue(object value, int tgtType, int srcType) {
            object result;
            // DateValue instances are converted by MetadataProviderBase.Uq with bex, without using
            // tgtType or srcType. Every other value goes to the base conversion.
            if (value is DateValue) {
                result = MetadataProviderBase.Uq((DateValue)value, bex);
            } else {
                result = base.ConvertValue(value, tgtType, srcType);
            }

            return result;
        }

        protected internal override ItemList<MetaInfo> ReadMetaInfos(System.Data.IDataReader reader, SqlStatement stmt) {
            // Builds one MetaInfo per field, taking row i of the reader's schema table as the
            // description of field i.
            System.Data.DataTable metaData = reader.GetSchemaTable();
            int totalcount = reader.FieldCount;
            ItemList<MetaInfo> metaInfos = new ItemList<MetaInfo>();

            for (int currentPos = 0; currentPos < totalcount; currentPos++) {
                int iField = currentPos;
                System.Data.DataRow row = metaData.Rows[iField];

                string catalogName = null;
                // BaseCatalogName is read inside a try; if reading it throws, the catalog stays
                // null.
                try {
                    catalogName = row["BaseCatalogName"] as string;
                } catch (System.Exception) {
                }
                string schemaName = row["BaseSchemaName"] as string;
                string tableName = null;
                string tableAlias = null;

                // Table name and alias come from the parsed statement only when its column count
                // equals the field count, so positions line up. For example, a statement with two
                // columns against a reader with three fields falls back to the schema table.
                if (stmt != null && stmt.GetColumns() != null && stmt.GetColumns().Size() == totalcount) {
                    var table = MetadataProviderBase.UF(stmt, currentPos);
                    if (table != null) {
                        tableName = table.GetName();
                        tableAlias = table.GetAlias();
                    }
                }

                // The fallback tries BaseTableName, then TableName, each guarded by a try, and the
                // alias is set equal to whatever name was found.
                if (tableName == null) {
                    try {
                        tableName = row["BaseTableName"] as string;
                    } catch {
                        try {
                            tableName = row["TableName"] as string;
                        } catch {
                            // ignore
                        }
                    }

                    tableAlias = tableName;
                }

                string columnName = row["ColumnName"] as string;
                bool IsKey = false;
                // IsKey is read only when the schema table has that column, otherwise it is false.
                // It also supplies the default nullability below, so a key column with no
                // IsNullable column is reported as not nullable.
                IsKey = metaData.Columns.IndexOf("IsKey") > -1 ? MetadataProviderBase.UV(row["IsKey"], false) : false;

                // The code is 16 when DataType and DataTypeName are both DBNull, and rv of
                // DataTypeName when only DataType is DBNull. Otherwise CompactDataType is parsed
                // as an integer, with 16 passed as the second argument.
                int dataType = 16;
                if (System.DBNull.Value.Equals(row["DataType"])) {
                    if (System.DBNull.Value.Equals(row["DataTypeName"])) {
                        dataType = 16;
                    } else {
                        dataType = rv((string)row["DataTypeName"]);
                    }
                } else {
                    dataType = StringUtil.GetInteger((string)row["CompactDataType"], 16);
                }

                string systemDataTypeName = TypeMapper.b(dataType);
                // Type code 9 replaces the mapped name with UUID, the same code that GetDataTypes
                // gives its added UUID entry.
                if (dataType == 9) {
                    systemDataTypeName = "UUID";
                }

                ItemList<string> properties;
                // Every column carries exactly one property pair: SystemDataType and the name
                // chosen above.
                properties = new ItemList<string>();
                properties.Add("SystemDataType");
                properties.Add(systemDataTypeName);
                // Optional schema columns (Ordinal, ColumnSize, NumericPrecision, NumericScale,
                // IsNullable, IsReadOnly, IsAutoIncrement) are checked with IndexOf before they
                // are read. Absent ones take the shown default, and Ordinal falls back to the
                // field position. ColumnName is passed twice.
                metaInfos.Add(new MetaInfo(metaData.Columns.IndexOf("Ordinal") > -1 ? MetadataProviderBase.Ui(row["Ordinal"], currentPos) : currentPos,
                    catalogName,
                    schemaName,
                    tableName, tableAlias,
                    columnName,
                    columnName, dataType, 0,
                    metaData.Columns.IndexOf("ColumnSize") > -1 ? MetadataProviderBase.Ui(row["ColumnSize"], 0) : 0,
                    metaData.Columns.IndexOf("NumericPrecision") > -1 ? MetadataProviderBase.Ui(row["NumericPrecision"], 0) : 0,
                    metaData.Columns.IndexOf("NumericScale") > -1 ? MetadataProviderBase.Ui(row["NumericScale"], 0) : 0,
                    false,
                    false,
                    false, metaData.Columns.IndexOf("IsNullable") > -1 ? MetadataProviderBase.UV(row["IsNullable"], !IsKey) : !IsKey, metaData.Columns.IndexOf("IsReadOnly") > -1 ? MetadataProviderBase.UV(row["IsReadOnly"], false) : false, IsKey, metaData.Columns.IndexOf("IsAutoIncrement") > -1 ? MetadataProviderBase.UV(row["IsAutoIncrement"], false) : false, null, null,
                    properties));
            }

            return metaInfos;
        }

        /// <summary>
        /// Disables the backup and alteration options the driver cannot support, then applies them.
        /// </summary>
        public override AlterResult ApplyRebuildOptions(EvdeFen.Sql.IResultSet resultSet, SqlTable destinationTable, AlterOptions strategy) {
            // Backup Manager: with alter table support，
            var backupStrategy = strategy.H();
            // All changes are made on the object from strategy.H(), and that object, not strategy,
            // is what the base method receives, so each adjustment below takes effect.
            if (backupStrategy.i(1)) {
                if (backupStrategy.o(1)) {
                    // cgz is reset to 0 only when it is nonzero and L(6) is false. Each adjustment
                    // is reported through Q with a tag built from aN().
                    if ((backupStrategy.cgz != 0) && !L(6)) {
                        backupStrategy.cgz = 0;
                        Q(MetadataProviderBase.r, "[" + aN() + "|Q-Id]\t[SQL |Cache ] ", "The 'RENAME BACKUP MANAGER' is disabled, because it requires drop table and rename table capabilities.");
                    }
                }

                if (backupStrategy.o(32)) {
                    // disable the alter column datatype for evdefen datasource.
                    backupStrategy.v &= ~32;
                    Q(MetadataProviderBase.r, "[" + aN() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.");
                }
            }

            // The rows check and the Q assignment happen only when n is greater than 1. For n of 0
            // or 1 the object keeps whatever Q it had from H().
            if (backupStrategy.n > 1) {
                if (backupStrategy.i(2)) {
                    if (backupStrategy.j(1)) {
                        if ((backupStrategy.cgz != 0) && !L(7)) {
                            backupStrategy.cgz = 0;
                            Q(MetadataProviderBase.r, "[" + aN() + "|Q-Id]\t[SQL |Cache ] ", "The 'ROWS BACKUP MANAGER' is disabled, because it requires create table, drop table and rename table capabilities.");
                        }
                    }
                }

                // Q is copied from the original strategy only when am().Y is true, otherwise it is
                // forced to 0.
                if (am().Y) {
                    backupStrategy.Q = strategy.Q;
                } else {
                    backupStrategy.Q = 0;
                }
            }

            return base.ApplyRebuildOptions(resultSet, destinationTable, backupStrategy);
        }

        /// <summary>
        /// Create the temp table as old table's schema.
        /// <p>
        /// The column information is taken from the original table, and the temp table is created from it,
        /// after dropping an existing one when requested.
        /// </p>
        /// </summary>
        /// <param name="table">The table to create a temp table base on.</param>
        /// <returns>Retrun the created temp table if successfully or throw an exception.</returns>
        public override SqlTable CreateTempTable(SqlTable table, SqlTable tempTable, bool bDrop, AlterOptions strategy) {
            // Each name part of tempTable goes through p, and the new SqlTable built from them is
            // what gets dropped, created and returned.
            SqlTable result = new SqlTable(p(tempTable.GetCatalog()), p(tempTable.GetSchema()), p(tempTable.GetName()));

            if (bDrop) {
                string tname = result.GetFullName();
                // The drop goes to L as a StatementType.UNKNOWN statement. Any exception is caught
                // and passed to p, so a failed drop does not stop creation.
                string dEh = StringUtil.dH("DROP TABLE IF EXISTS {0}", tname);

                var stat = new SqlParser(dEh, null, StatementType.UNKNOWN);

                try {
                    /* 1 adds ignore error */
                    L(new SQLQuery(stat, 1), null, 0);
                } catch (System.Exception ex) {
                    p(MetadataProviderBase.r, "Unable to drop the temp table[{0}], error: {1}", tname, StringUtil.GetErrorMessage(ex));
                }
            }

            try {
                // Validation sits inside the try, so its exceptions are rewrapped by
                // ErrorFormatter.E like any creation failure. The original table must have a name
                // and at least one column.
                if ((table == null) || StringUtil.IsNullOrEmpty(table.GetName()) || (result == null) || StringUtil.IsNullOrEmpty(result.GetName())) {
                    throw new System.Exception("Lack of the original table name or temp table name.");
                }

                // The columns are read from table, not from tempTable; tempTable contributes only
                // its name parts.
                ColumnInfo[] colInfo = GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
                if (colInfo == null || colInfo.Length < 1) {
                    throw new System.Exception("Lack of the column information.");
                }

                // Create the temp table from original table schema.
                TableHelper.M(this, result, colInfo, null, null);
            } catch (System.Exception ex) {
                throw ErrorFormatter.E(GetProviderName(), "Failed to create the temp table '{0}'. Error message: [{1}].", result == null ? "" : result.GetFullName(), StringUtil.GetErrorMessage(ex));
            }

            return result;
        }

        public override void MergeTempTable(SqlTable destinationTable, SqlTable tempTable) {
            // Both names are required. The error reports them as UNKNOWN because either table may
            // be null at this point.
            if ((destinationTable == null) || StringUtil.IsNullOrEmpty(destinationTable.GetName()) || (tempTable == null) || StringUtil.IsNullOrEmpty(tempTable.GetName())) {
                throw ErrorFormatter.E(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", "UNKNOWN", "UNKNOWN", "Both the source table name and the temp table name are required.");
            }

            ColumnInfo[] colInfo = null;
            System.Exception colInfoEx = null;
            // tempTable's name parts pass through p in the same way as in CreateTempTable, so both
            // methods build the same processed table name.
            SqlTable table = new SqlTable(p(tempTable.GetCatalog()), p(tempTable.GetSchema()), p(tempTable.GetName()));

            try {
                colInfo = GetColumns(destinationTable.GetCatalog(), destinationTable.GetSchema(), destinationTable.GetName());
            } catch (System.Exception ex) {
                colInfoEx = ex;
            } finally {
                // The check sits in finally, so it runs whether GetColumns threw or returned
                // nothing. A caught exception's message is used, otherwise a fixed text. When
                // columns were found, nothing happens and control continues.
                if (colInfo == null || colInfo.Length == 0) {
                    string getColInfoERR = "Failed to retrieve the source table schema";
                    throw ErrorFormatter.E(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", destinationTable.GetFullName(), rw(table), colInfoEx != null ? StringUtil.GetErrorMessage(colInfoEx) : getColInfoERR);
                }
            }

            try {
                // The columns come from the destination table. Any failure is rewrapped with both
                // table names.
                TableHelper.h(this, destinationTable, colInfo, table);
            } catch (System.Exception ex) {
                throw ErrorFormatter.E(GetProviderName(), "Failed to merge temp table '{0}' to table '{1}'. Error message: [{2}].", destinationTable.GetFullName(), rw(table), StringUtil.GetErrorMessage(ex));
            }
        }

        protected internal override IRecordList GetDataTypes() {
            // Starts from the base list and adds at most one UUID entry. If the DATATYPES schema
            // query throws, the base list is returned unchanged.
            IRecordList result = base.GetDataTypes();
            System.Data.DataTable dataTypesResult;
            try {
                dataTypesResult = bgy.GetSchema("DATATYPES");
            } catch (System.Exception) {
                // the driver may not support the DATATYPES meta data collection
                return result;
            }
            var dataTypeExist = new ItemList<string>();
            if (null != dataTypesResult) {
                for (int i = 0; i < dataTypesResult.Rows.Count; i++) {
                    // The first field of each row is uppercased, so the UUID check below ignores
                    // the case the driver reports.
                    dataTypeExist.Add(((string)dataTypesResult.Rows[i].ItemArray[0]).ToUpper());
                }
            }

            if (dataTypeExist.Contains("UUID")) {
                var ndt = new TypeMapping();
                ndt.O = "UUID";
                // G = 9 is the type code that ReadMetaInfos maps to the name UUID.
                ndt.G = 9;
                ndt.W = 16;
                ndt.Y = "UUID";
                ndt.b = null;
                ndt.F = "UUID";
                ndt.R = false;
                ndt.X = false;
                ndt.a = null;
                ndt.c = null;
                result.Add(ndt);
            }

            return result;
        }

        public override System.Data.Common.DbCommand BuildUpsertCommand(SqlTable destinationTable, ColumnInfo[] cols, out System.Data.DataTable resultSet) {
            var strategy = bgw;
            var column = new TextBuilder();
            var parms = new TextBuilder();
            // Columns and placeholders grow in step, with a comma before every entry but the
            // first, so the i-th quoted column pairs with the placeholder made from "@p" plus i +
            // 1. For example, columns Id and Name give placeholders from @p1 and @p2.
            for (int i = 0; i < cols.Length; i++) {
                ColumnInfo col = cols[i];
                if (column.x() > 0) {
                    column.du(",");
                    parms.du(",");
                }

                column.du(strategy.QuoteIdentifierWithDot(col.GetColumnName()));
                parms.du(new SqlValueExpression("@p" + (i + 1)).GetValueAsNamedParameter(strategy));
            }

            string tname = rw(destinationTable);

            string sql = "UPSERT INTO " + tname + " (" + column + ") VALUES (" + parms + ")";

            var dialect = @as();
            System.Data.Common.DbCommand result = ag().CreateCommand();
            result.CommandText = sql;
            // UpdateRowSource.None keeps any output of the command from being mapped back into the
            // source row.
            result.UpdatedRowSource = System.Data.UpdateRowSource.None;

            resultSet = new System.Data.DataTable();
            for (int i = 0; i < cols.Length; i++) {
                ColumnInfo col = cols[i];
                System.Data.Common.DbParameter parm = result.CreateParameter();
                parm.SourceColumn = col.GetColumnName();
                // Parameter names p1 through pN line up with the placeholders above. For example,
                // the third column gets p3, with SourceColumn set to that column's name.
                parm.ParameterName = "p" + (i + 1);

                result.Parameters.Add(parm);
                // The out table has one object-typed column per input column, in the same order as
                // cols.
                resultSet.Columns.Add(new System.Data.DataColumn(col.GetColumnName(), typeof(object)));
            }

            return result;
        }

        public override void AddDataRow(System.Data.DataTable resultSet, object[] rowValue) {
            // Values are positional, so rowValue must follow the column order of the table built
            // by BuildUpsertCommand.
            resultSet.Rows.Add(rowValue);
        }
        protected internal override MetadataReporter CreateLoggingConnection() {
            string verbosityString = bew.GetConnectionProperty("Verbosity");
            // The verbosity starts at MetadataProviderBase.bdw and is replaced only by a non-empty
            // Verbosity property. An ApiException while parsing leaves the previous value. The
            // mode from GetParameterLimit is passed along.
            int verbosity = MetadataProviderBase.bdw;
            if (!StringUtil.IsNullOrEmpty(verbosityString)) {
                try {
                    verbosity = StringUtil.GetInteger(verbosityString, verbosity);
                } catch (ApiException) {
                }
            }

            return new ColumnTypeResolverBase(this, bew.GetLogger(), verbosity, GetParameterLimit());
        }

        /// <summary>
        /// Created on the first call of GetMetadataStore and kept for the life of this object;
        /// Disconnect does not reset it.
        /// </summary>
        private ReferenceResolver metadataStore;

        public override ReferenceResolver GetMetadataStore() {
            // The provider name is read only when the store is created, so a later change of
            // providername does not reach the cached store.
            if (metadataStore == null) {
                metadataStore = MetadataCacheFactory.M(GetProviderName(), this);
            }

            return metadataStore;
        }

        #endregion
    }
}
