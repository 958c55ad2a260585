/*
 * Supplies the DB2-specific side of the RealDbDataAccess base class: metadata lookups,
 * connection-string assembly, generated SQL for merges, temp tables and identity values, type
 * templates and value conversion. The metadata methods first call EnsureConnected, then run
 * queries against the sys_* and SYS_KEYCOLUMNS tables through ExecuteReaderQuery and hand the
 * readers to shared read helpers. Column reads can be enriched with foreign-key references, which
 * are fetched before the column query runs. The static db2Options instance is shared by every
 * provider object and drives upper-casing and quoting in several SQL builders. MergeTables feeds
 * the target's columns from GetColumns into BuildMergeSql, and a nested QueryModifier rewrites
 * INDEXOF calls into DB2's LOCATE.
 */
namespace ProviderMetadata
{
    internal class Db2MetadataProvider : RealDbDataAccess
    {
        /// <summary>
        /// Built once for the type from RebuildOptions.DB2.Clone(). CreateRebuildOptions,
        /// GetIdentitySql, BuildMergeSql and ReadColumnInfos all read this same object, so a change
        /// to it is seen by every instance.
        /// </summary>
        private static EvdeFen.Sql.RebuildOptions db2Options = EvdeFen.Sql.RebuildOptions.DB2.Clone();

        public Db2MetadataProvider(EvdeFen.Sql.IDataConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Matches either the short name "db2" or the CData provider name "System.Data.CData.DB2".
        /// The StringUtil.BH guard runs first, so NameEquals is reached only when BH returns false.
        /// </summary>
        public static bool IsDb2ProviderName(string providerName)
        {
            return !StringUtil.BH(providerName) && (StringUtil.NameEquals(providerName, "db2") || StringUtil.NameEquals(providerName, "System.Data.CData.DB2"));
        }

        /// <summary>
        /// Hands back the shared static options rather than building a new object, so every caller
        /// gets the same instance.
        /// </summary>
        protected internal override EvdeFen.Sql.RebuildOptions CreateRebuildOptions()
        {
            EvdeFen.Sql.RebuildOptions rebuildOptions = db2Options;
            return rebuildOptions;
        }

        /// <summary>
        /// Starts from the base filter and adds the DB2 settings to it. The result is first stored
        /// in the inherited statementFilter field, so that field and the returned value are the
        /// same object after each call.
        /// </summary>
        public override SchemaOptions GetStatementFilter()
        {
            statementFilter = base.GetStatementFilter();
            statementFilter.K = true;
            statementFilter.d = new[]
            {
                "database",
                "server"
            };
            statementFilter.x = true;
            statementFilter.l = true;
            statementFilter.b = true;
            statementFilter.aur = true;
            SchemaOptions result = statementFilter;
            return result;
        }

        public override EvdeFen.Sql.CatalogInfo[] GetCatalogs()
        {
            EnsureConnected();
            LogMessage("Invoking getCatalogs()", InfoLevel);
            // The catalog list comes from the provider's sys_catalogs table, and ReadCatalogs
            // turns each row into a CatalogInfo.
            EvdeFen.Sql.CatalogInfo[] result = ReadCatalogs(ExecuteReaderQuery("SELECT CatalogName FROM sys_catalogs", null));
            return result;
        }

        public override EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog)
        {
            EnsureConnected();
            LogMessage(StringUtil.Format("Invoking getSchemas({0})", new string[]
            {
                catalog
            }), InfoLevel);
            // The SQL itself has no catalog condition. The full sys_schemas result is passed to
            // ReadSchemas together with the catalog argument, and the aliases rename the columns
            // to TABLE_SCHEMA and TABLE_CATALOG.
            EvdeFen.Sql.SchemaInfo[] result = ReadSchemas(ExecuteReaderQuery("SELECT SchemaName as TABLE_SCHEMA, CatalogName as TABLE_CATALOG  FROM sys_schemas", null), catalog);
            return result;
        }

        /// <summary>
        /// Builds a filtered query over sys_tablecolumns and reads each row into a ColumnInfo. When
        /// the connection supports it, foreign-key references for the table are loaded first and
        /// attached to the matching columns. Any failure along the way is rethrown as a
        /// DataAccessException tagged "DB2DataContext".
        /// </summary>
        public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            EnsureConnected();
            LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", new string[]
            {
                catalog,
                schema,
                table
            }), InfoLevel);
            EvdeFen.Sql.ColumnInfo[] result;
            try
            {
                SqlTextBuilder builder = new SqlTextBuilder();
                EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
                // A null argument adds no condition. A non-null value is compared with LIKE, so %
                // and _ inside a name act as SQL wildcards. The value is inlined into the text
                // with single quotes doubled (O'Brien becomes 'O''Brien'), which is why the
                // parameters collection stays empty.
                if (catalog != null)
                {
                    if (builder.I() == 0)
                    {
                        builder.sK(" WHERE ");
                    }
                    builder.sK(" CatalogName LIKE '").sK(catalog.Replace("'", "''")).sK("'");
                }
                // The schema and table clauses choose between " WHERE " and " AND " on the
                // builder.I() == 0 test. The catalog clause, which is appended first, has only the
                // WHERE branch.
                if (schema != null)
                {
                    if (builder.I() == 0)
                    {
                        builder.sK(" WHERE ");
                    }
                    else
                    {
                        builder.sK(" AND ");
                    }
                    builder.sK(" SchemaName LIKE '").sK(schema.Replace("'", "''")).sK("'");
                }
                if (table != null)
                {
                    if (builder.I() == 0)
                    {
                        builder.sK(" WHERE ");
                    }
                    else
                    {
                        builder.sK(" AND ");
                    }
                    builder.sK(" TableName LIKE '").sK(table.Replace("'", "''")).sK("'");
                }
                // The filter text is assembled before this call, and the fixed SELECT text is
                // passed to TA at position 0 afterward.
                builder.TA(0, "SELECT * FROM sys_tablecolumns");
                ResultReader reader = null;
                try
                {
                    QualifiedName[] foreignKeys = null;
                    // References are fetched only when GetConnectionId() shares at least one bit
                    // with SchemaCapability and StringUtil.BH(table) is false. In every other case
                    // foreignKeys stays null and ReadColumnInfos attaches no references. The
                    // lookup finishes before the column query is executed.
                    if ((GetConnectionId() & SchemaCapability) != 0L && !StringUtil.BH(table))
                    {
                        foreignKeys = GetForeignKeyReferences(catalog, schema, table);
                    }
                    reader = ExecuteReaderQuery(builder.ToString(), parameters);
                    result = ReadColumnInfos(reader, foreignKeys);
                }
                finally
                {
                    // reader stays null if ExecuteReaderQuery throws, so P is called only on a
                    // reader that was actually obtained.
                    if (reader != null)
                    {
                        reader.P();
                    }
                }
            }
            catch (System.Exception original)
            {
                // Every exception caught here is replaced, including a DataAccessException thrown
                // inside the try. Only the message text from ExceptionFormatter.GetMessage is
                // carried over; the original exception object is not passed on.
                throw new DataAccessException("DB2DataContext", ExceptionFormatter.GetMessage(original));
            }
            return result;
        }

        public override EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
        {
            EnsureConnected();
            LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", new string[]
            {
                catalog,
                schema,
                table
            }), InfoLevel);
            // Logs the call, then delegates to the inherited CData helper with the same three name
            // parts.
            EvdeFen.Sql.PrimaryKeyInfo[] result = GetCDataPrimaryKeyInfos(catalog, schema, table);
            return result;
        }

        public override EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
        {
            EnsureConnected();
            LogMessage(StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", new string[]
            {
                catalog,
                schema,
                table,
                keyType.ToString()
            }), InfoLevel);
            // keyType is passed through unchanged and only turned into a string for the log line.
            EvdeFen.Sql.ForeignKeyInfo[] result = GetCDataForeignKeyInfos(catalog, schema, table, keyType);
            return result;
        }

        /// <summary>
        /// Works on the context returned by context.h() and passes that one, not the original, to
        /// the base implementation.
        /// </summary>
        public override CacheResult AdjustResultSet(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable table, QueryContext context)
        {
            QueryContext adjustedContext = context.h();
            // When both m(1) and k(32) hold, a warning is logged and bit 32 is cleared before the
            // base call runs.
            if (adjustedContext.m(1) && adjustedContext.k(32))
            {
                LogWithLogger(WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
                // -33 is ~32 in two's complement, so this clears only the 0x20 bit and leaves
                // every other bit of y as it was.
                adjustedContext.y &= -33;
            }
            CacheResult result = base.AdjustResultSet(resultSet, table, adjustedContext);
            return result;
        }

        /// <summary>
        /// Upserts the rows of sourceTable into targetTable with a single MERGE statement. Key
        /// columns form the match condition.
        /// </summary>
        public override void MergeTables(EvdeFen.Sql.SqlTable sourceTable, EvdeFen.Sql.SqlTable targetTable)
        {
            // Only the target is normalized, and its column list is read through GetColumns. The
            // source name goes into BuildTableName as it was passed in.
            EvdeFen.Sql.SqlTable normalizedTarget = new EvdeFen.Sql.SqlTable(NormalizeIdentifier(targetTable.GetCatalog()), NormalizeIdentifier(targetTable.GetSchema()), NormalizeIdentifier(targetTable.GetName()));
            EvdeFen.Sql.ColumnInfo[] columns = GetColumns(normalizedTarget.GetCatalog(), normalizedTarget.GetSchema(), normalizedTarget.GetName());
            ExpressionList<int> keyIndexes = new ExpressionList<int>();
            ExpressionList<string> columnNames = new ExpressionList<string>();
            // Records every column name in result order together with the positions of the columns
            // flagged as key. For columns ID, NAME, AGE with only ID flagged, keyIndexes holds the
            // single position 0.
            int index = 0;
            int count = columns.Length;
            while (index < count)
            {
                EvdeFen.Sql.ColumnInfo columnInfo = columns[index];
                columnNames.Add(columnInfo.GetColumnName());
                if (columnInfo.GetIsKey())
                {
                    keyIndexes.Add(index);
                }
                index++;
            }
            // The collected key positions are copied into a plain int array, the form
            // BuildMergeSql expects.
            int[] keys = new int[keyIndexes.Tr()];
            index = 0;
            while (index < keys.Length)
            {
                keys[index] = keyIndexes.jC(index);
                index++;
            }
            string sql = BuildMergeSql(BuildTableName(normalizedTarget), BuildTableName(sourceTable), columnNames, keys);
            // The generated MERGE text is run as a statement of type UNKNOWN through
            // ExecuteQueryNoResult.
            ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(sql, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
        }

        /// <summary>
        /// Normalizes both names and optionally drops the temp table. It then creates the temp
        /// table with DB2's CREATE TABLE ... LIKE, which copies the source's column definitions,
        /// and returns the normalized temp table.
        /// </summary>
        public override EvdeFen.Sql.SqlTable CreateTempTableFrom(EvdeFen.Sql.SqlTable sourceTable, EvdeFen.Sql.SqlTable tempTable, bool dropExisting, QueryContext context)
        {
            EvdeFen.Sql.SqlTable normalizedSource = new EvdeFen.Sql.SqlTable(NormalizeIdentifier(sourceTable.GetCatalog()), NormalizeIdentifier(sourceTable.GetSchema()), NormalizeIdentifier(sourceTable.GetName()));
            EvdeFen.Sql.SqlTable normalizedTemp = new EvdeFen.Sql.SqlTable(NormalizeIdentifier(tempTable.GetCatalog()), NormalizeIdentifier(tempTable.GetSchema()), NormalizeIdentifier(tempTable.GetName()));
            string sourceName = BuildTableName(normalizedSource);
            string tempName = BuildTableName(normalizedTemp);
            if (dropExisting)
            {
                // The DROP runs inside a compound block whose CONTINUE HANDLER catches SQLSTATE
                // 42704, DB2's "undefined object" state. Because of that, dropping a temp table
                // that does not exist yet does not fail. The name sits inside the EXECUTE
                // IMMEDIATE string literal, so its single quotes are doubled: O'X becomes 'DROP
                // TABLE O''X'.
                ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser("BEGIN\n  DECLARE CONTINUE HANDLER FOR SQLSTATE '42704' BEGIN END;\n  EXECUTE IMMEDIATE 'DROP TABLE " + tempName.Replace("'", "''") + "';\nEND\n", null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
            }
            string sql = "CREATE TABLE {0} LIKE {1}";
            ExecuteQueryNoResult(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(StringUtil.Format(sql, new string[]
            {
                tempName,
                sourceName
            }), null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
            // Callers get the normalized name, which may differ from the tempTable they passed in.
            return normalizedTemp;
        }

        protected internal override string GetProviderName()
        {
            string result = "DB2";
            return result;
        }

        protected internal override ProviderTypeInfo CreateDialect(string providerName, string connectionString, ConnectionProperties<string, string> properties)
        {
            // All three arguments are ignored. The dialect is always looked up under the CData DB2
            // provider name.
            ProviderTypeInfo result = ProviderTypeInfo.E("System.Data.CData.DB2");
            return result;
        }

        protected internal override QueryModifier CreateQueryModifier()
        {
            // The IndexOfRewriter is created with both boolean options set to true.
            QueryModifier result = new IndexOfRewriter(this, true, true);
            return result;
        }

        /// <summary>
        /// Assembles a semicolon-terminated key=value string. Server and Port are required;
        /// Database, User and Password are added only when present and non-empty. For example,
        /// server "h", port "50000" and user "u" give "Server=h;Port=50000;User=u;".
        /// </summary>
        protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties)
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            string server = properties.E("server");
            // A missing or empty server or port throws a DataAccessException before any later key
            // is read.
            if (server == null || server.Length <= 0)
            {
                throw new DataAccessException("DB2", "You must provide a server to connect.");
            }
            builder.sK("Server=").sK(server).sK(";");
            string port = properties.E("port");
            if (port == null || port.Length <= 0)
            {
                throw new DataAccessException("DB2", "To connect please provide a value for port.");
            }
            builder.sK("Port=").sK(port).sK(";");
            string database = properties.E("database");
            if (database != null && database.Length > 0)
            {
                builder.sK("Database=").sK(database + ";");
            }
            string user = properties.E("user");
            if (user != null && user.Length > 0)
            {
                builder.sK("User=").sK(user + ";");
            }
            string password = properties.E("password");
            if (password != null && password.Length > 0)
            {
                builder.sK("Password=").sK(password + ";");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Produces a query for the current largest value of the identity column.
        /// </summary>
        protected internal override string GetIdentitySql(string columnName, string catalog, string schema, string table)
        {
            string tableName = BuildTableName(new EvdeFen.Sql.SqlTable(catalog, schema, table));
            // When the shared options report that upper-case identifiers are stored, both the
            // table and the column name pass through StringUtil.BA before formatting.
            tableName = (db2Options.GetStoresUpperCaseIdentifiers() ? StringUtil.BA(tableName) : tableName);
            columnName = (db2Options.GetStoresUpperCaseIdentifiers() ? StringUtil.BA(columnName) : columnName);
            // The column name fills both {0} slots, so the result column carries the same name as
            // the source column. For column ID on table T the text reads SELECT MAX(ID) AS ID FROM
            // T.
            string sql = "SELECT MAX({0}) AS {0} FROM {1}";
            string result = StringUtil.Format(sql, new string[]
            {
                columnName,
                tableName
            });
            return result;
        }

        /// <summary>
        /// Builds the DB2 type templates in a fixed order. SMALLINT appears twice with different u
        /// values, and CLOB and BLOB each have a bare form and a form with a {0} size slot.
        /// </summary>
        protected internal override ColumnItem BuildTypeInfoList()
        {
            ColumnItem typeInfos = new ColumnItem();
            typeInfos.Add(new TypeInfo
            {
                O = 4000,
                r = "VARCHAR({0})",
                i = "length",
                u = "VARCHAR",
                c = false,
                X = true,
                e = null,
                Q = null,
                C = 16,
                M = "VARCHAR"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 1048576,
                r = "CLOB",
                i = null,
                u = "VARCHAR",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 16,
                M = "CLOB"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 2147483647,
                r = "CLOB({0})",
                i = "length",
                u = "VARCHAR",
                c = false,
                X = true,
                e = null,
                Q = null,
                C = 16,
                M = "CLOB"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 5,
                r = "SMALLINT",
                i = null,
                u = "BIT",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 3,
                M = "SMALLINT"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 255,
                r = "BINARY({0})",
                i = "length",
                u = "BINARY",
                c = false,
                X = true,
                e = null,
                Q = null,
                C = 1,
                M = "BINARY"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 32704,
                r = "VARBINARY({0})",
                i = "length",
                u = "BINARY",
                c = false,
                e = null,
                X = true,
                Q = null,
                C = 1,
                M = "VARBINARY"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 1048576,
                r = "BLOB",
                i = null,
                u = "BINARY",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 1,
                M = "BLOB"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 2147483647,
                r = "BLOB({0})",
                i = "length",
                u = "BINARY",
                X = true,
                c = false,
                e = null,
                Q = null,
                C = 1,
                M = "BLOB"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 20,
                r = "BIGINT",
                i = null,
                u = "BIGINT",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 12,
                M = "BIGINT"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 10,
                r = "INT",
                i = null,
                u = "INTEGER",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 11,
                M = "INT"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 5,
                r = "SMALLINT",
                i = null,
                u = "SMALLINT",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 10,
                M = "SMALLINT"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 24,
                r = "REAL",
                i = null,
                u = "FLOAT",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 15,
                M = "REAL"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 53,
                r = "DOUBLE",
                i = null,
                u = "DOUBLE",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 8,
                M = "DOUBLE"
            });
            // DECIMAL is the only entry with two placeholders, listed as "precision, scale", and
            // the only one with non-null e and Q strings.
            typeInfos.Add(new TypeInfo
            {
                O = 31,
                r = "DECIMAL({0}, {1})",
                i = "precision, scale",
                c = true,
                u = "DECIMAL",
                X = false,
                e = "31",
                Q = "0",
                C = 7,
                M = "DECIMAL"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 10,
                r = "DATE",
                i = null,
                u = "DATE",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 5,
                M = "DATE"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 8,
                r = "TIME",
                i = null,
                u = "TIME",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 17,
                M = "TIME"
            });
            typeInfos.Add(new TypeInfo
            {
                O = 32,
                r = "TIMESTAMP",
                i = null,
                u = "TIMESTAMP",
                c = true,
                X = true,
                e = null,
                Q = null,
                C = 6,
                M = "TIMESTAMP"
            });
            // The last entry uses a fixed VARCHAR(36) for u "UUID". Its r template still carries
            // the {0} slot, while i is null.
            typeInfos.Add(new TypeInfo
            {
                M = "VARCHAR(36)",
                C = 9,
                O = 36,
                r = "VARCHAR({0})",
                i = null,
                u = "UUID",
                c = false,
                X = false,
                e = null,
                Q = null
            });
            return typeInfos;
        }

        /// <summary>
        /// The checks run in a fixed order. A DataValueWrapper always goes to ConvertTimeSpan,
        /// whatever dataType is; otherwise a non-null value with dataType 9 becomes its string
        /// form; everything else, including a null value with dataType 9, goes to the base
        /// conversion.
        /// </summary>
        protected internal override object ConvertValue(object value, int dataType, int size)
        {
            object result;
            if (value is DataValueWrapper)
            {
                // ConvertTimeSpan receives the inherited StoreGmtDateTime setting along with the
                // wrapper.
                result = ConvertTimeSpan((DataValueWrapper)value, StoreGmtDateTime);
            }
            else if (dataType == 9 && value != null)
            {
                result = value.ToString();
            }
            else
            {
                result = base.ConvertValue(value, dataType, size);
            }
            return result;
        }

        /// <summary>
        /// Turns each row of the sys_tablecolumns reader into a ColumnInfo and returns them in
        /// reader order.
        /// </summary>
        private EvdeFen.Sql.ColumnInfo[] ReadColumnInfos(ResultReader reader, QualifiedName[] foreignKeys)
        {
            ExpressionList<EvdeFen.Sql.ColumnInfo> columns = new ExpressionList<EvdeFen.Sql.ColumnInfo>();
            while (reader.S())
            {
                string columnName = reader.J("ColumnName");
                string tableName = reader.J("TableName");
                string schemaName = reader.J("SchemaName");
                string catalogName = reader.J("CatalogName");
                int length = reader.V("Length", 2000);
                int dataType = reader.V("DataType", -99);
                string value = null;
                // Scans the references in order and keeps the first one whose Catalog passes
                // StringUtil.EX against this row's column name. When foreignKeys is null, or no
                // reference matches, value stays null.
                if (foreignKeys != null)
                {
                    QualifiedName[] keys = foreignKeys;
                    int keyIndex = 0;
                    while (keyIndex < keys.Length)
                    {
                        QualifiedName foreignKey = keys[keyIndex];
                        if (StringUtil.EX(foreignKey.Catalog, columnName))
                        {
                            // The reference text is the Schema, Table, Column and Alias parts,
                            // each passed through QuoteIdentifierWithDot and joined with dots.
                            SqlTextBuilder builder = new SqlTextBuilder();
                            builder.sK(db2Options.QuoteIdentifierWithDot(foreignKey.Schema));
                            builder.sK(".").sK(db2Options.QuoteIdentifierWithDot(foreignKey.Table));
                            builder.sK(".").sK(db2Options.QuoteIdentifierWithDot(foreignKey.Column));
                            builder.sK(".").sK(db2Options.QuoteIdentifierWithDot(foreignKey.Alias));
                            value = builder.ToString();
                            break;
                        }
                        keyIndex++;
                    }
                }
                // Each column gets a fresh annotation pair: the fixed key "SystemDataType"
                // followed by the name that GetDataTypeName2 gives for the numeric data type.
                ExpressionList<string> annotations = new ExpressionList<string>();
                annotations.Add("SystemDataType");
                annotations.Add(GetDataTypeName2(dataType));
                // The matched reference text, or null, is passed as the second-to-last argument,
                // just before the annotations.
                columns.Add(new EvdeFen.Sql.ColumnInfo(reader.Y("Ordinal"), catalogName, schemaName, tableName, columnName, dataType, 2, length, reader.Y("NumericPrecision"), reader.Y("NumericScale"), reader.x("IsGeneratedColumn"), true, reader.x("IsHidden"), StringUtil.ParseBoolean(reader.J("IsNullable"), false), reader.x("IsReadOnly"), reader.x("IsKey"), reader.x("IsAutoIncrement"), reader.J("Description"), value, annotations));
            }
            return columns.W(typeof(EvdeFen.Sql.ColumnInfo));
        }

        /// <summary>
        /// Reads the foreign-key rows for the given table from SYS_KEYCOLUMNS. The IsForeignKey
        /// condition is always present, so every optional filter is joined with AND. Null arguments
        /// add no condition, and non-null ones use LIKE with doubled single quotes, as in
        /// GetColumns.
        /// </summary>
        private QualifiedName[] GetForeignKeyReferences(string catalog, string schema, string table)
        {
            SqlTextBuilder builder = new SqlTextBuilder();
            builder.sK("SELECT * FROM SYS_KEYCOLUMNS WHERE IsForeignKey = TRUE");
            if (catalog != null)
            {
                builder.sK(" AND CatalogName LIKE '").sK(catalog.Replace("'", "''")).sK("'");
            }
            if (schema != null)
            {
                builder.sK(" AND SchemaName LIKE '").sK(schema.Replace("'", "''")).sK("'");
            }
            if (table != null)
            {
                builder.sK(" AND TableName LIKE '").sK(table.Replace("'", "''")).sK("'");
            }
            ResultReader reader = null;
            QualifiedName[] result;
            try
            {
                reader = ExecuteReaderQuery(builder.ToString(), new EvdeFen.Sql.QueryParameterCollection());
                ExpressionList<QualifiedName> references = new ExpressionList<QualifiedName>();
                while (reader.S())
                {
                    string columnName = reader.J("ColumnName");
                    string referencedCatalog = reader.J("ReferencedCatalogName");
                    string referencedSchema = reader.J("ReferencedSchemaName");
                    string referencedTable = reader.J("ReferencedTableName");
                    string referencedColumn = reader.J("ReferencedColumnName");
                    // Each QualifiedName is built from the local column name followed by the
                    // referenced catalog, schema, table and column, in that order. ReadColumnInfos
                    // later reads these through its Catalog, Schema, Table, Column and Alias
                    // members.
                    references.Add(new QualifiedName(columnName, referencedCatalog, referencedSchema, referencedTable, referencedColumn));
                }
                result = references.W(typeof(QualifiedName));
            }
            finally
            {
                // As in GetColumns, P is called only if the query produced a reader, even when
                // reading the rows throws.
                if (reader != null)
                {
                    reader.P();
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a DB2 MERGE with target alias A and source alias B. Each column name goes into
        /// the INSERT column list and, with the B. prefix, into the VALUES list. A column whose
        /// position is in keyIndexes adds an A.col=B.col term to the ON condition; any other column
        /// adds A.col=B.col to the UPDATE SET list. For ID, NAME, AGE with key 0, ID lands in ON
        /// and NAME and AGE in UPDATE SET.
        /// </summary>
        private string BuildMergeSql(string targetName, string sourceName, ExpressionList<string> columnNames, int[] keyIndexes)
        {
            // Applies the same upper-case rule as GetIdentitySql to both table names, and the loop
            // below applies it to every column.
            targetName = (db2Options.GetStoresUpperCaseIdentifiers() ? StringUtil.BA(targetName) : targetName);
            sourceName = (db2Options.GetStoresUpperCaseIdentifiers() ? StringUtil.BA(sourceName) : sourceName);
            SqlTextBuilder insertColumns = new SqlTextBuilder();
            SqlTextBuilder matchCondition = new SqlTextBuilder();
            SqlTextBuilder insertValues = new SqlTextBuilder();
            SqlTextBuilder updateSet = new SqlTextBuilder();
            for (int i = 0; i < columnNames.Tr(); i++)
            {
                string column = columnNames.jC(i);
                column = (db2Options.GetStoresUpperCaseIdentifiers() ? StringUtil.BA(column) : column);
                if (insertColumns.I() > 0)
                {
                    insertColumns.sK(",").sK(QuoteIdentifier(column));
                }
                else
                {
                    insertColumns.sK(QuoteIdentifier(column));
                }
                // Checks the position i against every key index. The inner loop stops at the first
                // hit, so a repeated index adds the column to ON only once.
                bool isKey = false;
                for (int j = 0; j < keyIndexes.Length; j++)
                {
                    if (keyIndexes[j] == i)
                    {
                        isKey = true;
                        if (matchCondition.I() > 0)
                        {
                            matchCondition.sK(" AND ").sK("A.").sK(QuoteIdentifier(column)).sK("=B.").sK(QuoteIdentifier(column));
                        }
                        else
                        {
                            matchCondition.sK("A.").sK(QuoteIdentifier(column)).sK("=B.").sK(QuoteIdentifier(column));
                        }
                        break;
                    }
                }
                // A key column is never assigned in UPDATE SET, so the values used for matching
                // are left unchanged.
                if (!isKey)
                {
                    if (updateSet.I() > 0)
                    {
                        updateSet.sK(",").sK("A.").sK(QuoteIdentifier(column)).sK("=B.").sK(QuoteIdentifier(column));
                    }
                    else
                    {
                        updateSet.sK("A.").sK(QuoteIdentifier(column)).sK("=B.").sK(QuoteIdentifier(column));
                    }
                }
                if (insertValues.I() > 0)
                {
                    insertValues.sK(",").sK("B.").sK(QuoteIdentifier(column));
                }
                else
                {
                    insertValues.sK("B.").sK(QuoteIdentifier(column));
                }
            }
            // The WHEN MATCHED branch is added only when the update list has entries. When every
            // column is a key, the statement has only the WHEN NOT MATCHED insert branch.
            return "MERGE INTO " + targetName + " A USING " + sourceName + " B ON (" + matchCondition.ToString() + ")" + ((updateSet.I() > 0) ? (" WHEN MATCHED THEN UPDATE SET " + updateSet.ToString()) : "") + " WHEN NOT MATCHED THEN INSERT (" + insertColumns.ToString() + ") VALUES (" + insertValues.ToString() + ")";
        }

        /// <summary>
        /// Replaces INDEXOF calls, both inside expressions and in column position, with LOCATE with
        /// the two arguments swapped, minus one.
        /// </summary>
        private sealed class IndexOfRewriter : QueryModifier
        {
            public IndexOfRewriter(RealDbDataAccess owner, bool rewriteExpressions, bool rewriteColumns) : base(owner, rewriteExpressions, rewriteColumns)
            {
            }

            /// <summary>
            /// INDEXOF(x, y) becomes LOCATE(y, x) - 1. DB2's LOCATE gives a 1-based position, or 0
            /// when nothing is found, so INDEXOF('hello', 'l') yields LOCATE('l', 'hello') - 1 = 3
            /// - 1 = 2, and a miss yields -1. Both Get(0) and Get(1) are read, so the call needs at
            /// least two parameters.
            /// </summary>
            protected override EvdeFen.Sql.SqlExpression Visit(EvdeFen.Sql.SqlExpression expression)
            {
                if (expression is EvdeFen.Sql.SqlFormulaColumn)
                {
                    EvdeFen.Sql.SqlFormulaColumn sqlFormulaColumn = (EvdeFen.Sql.SqlFormulaColumn)expression;
                    if (StringUtil.EX(sqlFormulaColumn.GetColumnName(), "INDEXOF"))
                    {
                        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = sqlFormulaColumn.GetParameters();
                        EvdeFen.Sql.SqlExpression first = parameters.Get(0);
                        EvdeFen.Sql.SqlExpression second = parameters.Get(1);
                        parameters.Set(0, second);
                        parameters.Set(1, first);
                        // The new LOCATE call keeps the original alias, alias flag and OVER
                        // clause. The result is returned directly, so base.Visit is not called on
                        // it.
                        return new EvdeFen.Sql.SqlOperationExpression(EvdeFen.Sql.SqlOperationType.MINUS, new EvdeFen.Sql.SqlFormulaColumn("LOCATE", sqlFormulaColumn.GetAlias(), parameters, sqlFormulaColumn.HasAlias(), sqlFormulaColumn.GetOverClause()), new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "1"));
                    }
                }
                return base.Visit(expression);
            }

            /// <summary>
            /// Same INDEXOF rewrite for a formula in column position. The operation is wrapped in a
            /// SqlOperationColumn so that the method still returns a SqlColumn.
            /// </summary>
            protected override EvdeFen.Sql.SqlColumn Visit(EvdeFen.Sql.SqlColumn column)
            {
                if (column is EvdeFen.Sql.SqlFormulaColumn)
                {
                    EvdeFen.Sql.SqlFormulaColumn sqlFormulaColumn = (EvdeFen.Sql.SqlFormulaColumn)column;
                    if (StringUtil.EX(sqlFormulaColumn.GetColumnName(), "INDEXOF"))
                    {
                        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = sqlFormulaColumn.GetParameters();
                        EvdeFen.Sql.SqlExpression first = parameters.Get(0);
                        EvdeFen.Sql.SqlExpression second = parameters.Get(1);
                        parameters.Set(0, second);
                        parameters.Set(1, first);
                        return new EvdeFen.Sql.SqlOperationColumn(new EvdeFen.Sql.SqlOperationExpression(EvdeFen.Sql.SqlOperationType.MINUS, new EvdeFen.Sql.SqlFormulaColumn("LOCATE", sqlFormulaColumn.GetAlias(), parameters, sqlFormulaColumn.HasAlias(), sqlFormulaColumn.GetOverClause()), new EvdeFen.Sql.SqlValueExpression(EvdeFen.Sql.SqlValueType.NUMBER, "1")));
                    }
                }
                // Any column that is not an INDEXOF formula is handed to the base visitor
                // unchanged.
                return base.Visit(column);
            }
        }
    }
}
