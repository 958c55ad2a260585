/*
 * Implements the generic ODBC dialect on top of RealDbDataAccess: metadata lookups, type mapping,
 * SQL text generation and procedure call syntax. Table lists come from the connection's schema
 * collections, while procedures, parameters and columns are built one ResultReader row at a time.
 * MapSqlTypeName turns provider type names into the numeric codes used by BuildColumnInfo and
 * BuildSpParameterInfo, and the same codes appear in the list from BuildTypeInfoList. Query text
 * is changed in two places: BuildSqlText appends paging clauses to selects, and RewriteQueryText
 * wraps procedure calls in braces with ? placeholders.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace ProviderMetadata {
    internal class OdbcDialect : RealDbDataAccess {
        public OdbcDialect(IDataConnection connection) : base(connection) {
        }

        /// <summary>
        /// The filter is created on the first call and kept in statementFilter, so later calls
        /// return the same instance.
        /// </summary>
        public override SchemaOptions GetStatementFilter() {
            SchemaOptions filter;
            if (statementFilter == null) {
                statementFilter = new SchemaOptions {
                    d = new[] {"Database", "Server"},
                    O = true
                };
            }
            filter = statementFilter;
            return filter;
        }

        /// <summary>
        /// Catalogs and schemas are not listed for ODBC; both methods return empty arrays rather
        /// than null.
        /// </summary>
        public override CatalogInfo[] GetCatalogs() {
            CatalogInfo[] catalogs = new CatalogInfo[0];
            return catalogs;
        }

        public override SchemaInfo[] GetSchemas(string catalog) {
            SchemaInfo[] schemas = new SchemaInfo[0];
            return schemas;
        }

        protected internal override TableInfo[] GetTablesOfType(string catalog, string schema, bool views) {
            ResultReader reader;
            if (!views) {
                // The restriction array limits the schema query by catalog and schema, and the
                // null third entry leaves the table name unrestricted; views use the same
                // restrictions under the Views collection.
                reader = new ResultReader(Connection.GetSchema("Tables", new[] {catalog, schema, null}));
            } else {
                reader = new ResultReader(Connection.GetSchema("Views", new[] {catalog, schema, null}));
            }

            TableInfo[] tables = ReadTables(reader, catalog, schema, views);
            return tables;
        }

        public override string BuildSqlText(SqlStatement statement) {
            string result;
            // Statements other than SELECT go through the base builder unchanged.
            if (!(statement is SqlSelectStatement)) {
                result = base.BuildSqlText(statement);
            } else {
                var select = statement as SqlSelectStatement;
                SqlBuilder builder = SqlBuilder.CreateBuilder(dialect.dN());
                builder.SetBuildOptions(rebuildOptions);
                builder.SetStatement(select);
                string sql = builder.Build();
                string text;
                // Paging is appended as text after the built SELECT. For "SELECT a FROM t" with
                // offset 20 and limit 10 the result is "SELECT a FROM t OFFSET 20 ROWS FETCH FIRST
                // 10 ROWS ONLY"; with only a limit it ends in "FETCH FIRST 10 ROWS ONLY", and with
                // only an offset in "OFFSET 20 ROWS". The checks use the Expr getters, while the
                // numbers come from GetOffset and GetLimit.
                if (select.GetLimitExpr() != null && select.GetOffsetExpr() != null) {
                    text =
                        StringUtil.Format("{0} OFFSET {1} ROWS FETCH FIRST {2} ROWS ONLY",
                            new[] {sql, select.GetOffset().ToString(), select.GetLimit().ToString()});
                } else {
                    if (select.GetLimitExpr() != null) {
                        text = StringUtil.Format("{0} FETCH FIRST {1} ROWS ONLY", new[] {sql, select.GetLimit().ToString()});
                    } else {
                        if (select.GetOffsetExpr() != null) {
                            text = StringUtil.Format("{0} OFFSET {1} ROWS", new[] {sql, select.GetOffset().ToString()});
                        } else {
                            text = sql;
                        }
                    }
                }

                result = text;
            }

            return result;
        }

        /// <summary>
        /// These overrides read the catalog and schema names from the PROCEDURE_CAT, TABLE_CAT and
        /// TABLE_SCHEM columns.
        /// </summary>
        protected internal override string GetProcedureCatalog(ResultReader reader) {
            string catalog = reader.J("PROCEDURE_CAT");
            return catalog;
        }

        protected internal override string GetCatalogName2(ResultReader reader) {
            string catalog = reader.J("TABLE_CAT");
            return catalog;
        }

        protected internal override string GetSchemaName2(ResultReader reader) {
            string schema = reader.J("TABLE_SCHEM");
            return schema;
        }

        protected internal override SpInfo BuildSpInfo(ResultReader reader, string catalog, string schemaName) {
            string schema = reader.W("PROCEDURE_SCHEM", schemaName);
            SpInfo info;
            // Procedures in the "sys" schema, as judged by StringUtil.EX, yield null instead of an
            // SpInfo.
            if (StringUtil.EX("sys", schema)) {
                info = null;
            } else {
                string procedureName = reader.J("PROCEDURE_NAME");
                // The last two characters of the procedure name are removed; an 8-character name
                // keeps its first 6.
                info = new SpInfo(catalog, schema, procedureName.Trim().Substring(0, procedureName.Length - 2), null, null, null);
            }

            return info;
        }

        protected internal override SpParameterInfo BuildSpParameterInfo(ResultReader reader, string catalog, string schemaName, string procedure) {
            string procedureName = reader.J("PROCEDURE_NAME");
            // The name is shortened the same way as in BuildSpInfo, so each parameter carries the
            // same procedure name as its procedure.
            procedureName = procedureName.Trim().Substring(0, procedureName.Length - 2);
            string schema = reader.W("PROCEDURE_SCHEM", schemaName);
            SpParameterInfo info;
            if (StringUtil.EX("sys", schema)) {
                info = null;
            } else {
                string columnName = reader.J("COLUMN_NAME");
                int dataType = this.MapSqlTypeName(reader.J("TYPE_NAME"));
                int columnSize = reader.Y("COLUMN_SIZE");

                // Type 3, which MapSqlTypeName returns for "bit", forces a size of 1, as in
                // BuildColumnInfo.
                if (dataType == 3) {
                    columnSize = 1;
                }

                int columnType = reader.Y("COLUMN_TYPE");
                // A COLUMN_TYPE of 5 is stored as 3 and the first character of the name is
                // dropped; the full name built below puts "@" before the name itself.
                if (columnType == 5) {
                    columnType = 3;
                    columnName = columnName.Substring(1);
                }

                int ordinal = reader.Y("ORDINAL_POSITION");

                // The full name is bracketed and dotted: catalog c, schema s, procedure p and
                // column x give "[c].[s].[p].[@x]".
                info = new SpParameterInfo(ordinal,
                    StringUtil.Format("[{0}].[{1}].[{2}].[@{3}]", new[] {catalog, schema, procedureName, columnName}), catalog, schema, procedureName, columnName, columnType, dataType, columnSize,
                    PrecisionMapper.R(dataType, columnSize), reader.Y("NUM_PREC_RADIX"), false, false, GetDataTypeName2(dataType), null, null);
            }

            return info;
        }

        protected internal override ColumnInfo BuildColumnInfo(ResultReader reader, ExpressionList<string> keys, string catalogName, string schemaName, string tableName) {
            string catalog = reader.W("TABLE_CAT", catalogName);
            string schema = reader.W("TABLE_SCHEM", schemaName);
            string table = reader.W("TABLE_NAME", tableName);
            string columnName = reader.J("COLUMN_NAME");
            string typeName = reader.J("TYPE_NAME");
            int dataType = this.MapSqlTypeName(typeName);
            // Identity comes from the SS_IS_IDENTITY column when its value is above 0.
            bool isIdentity = reader.V("SS_IS_IDENTITY", 0) > 0;
            int columnSize = reader.V("COLUMN_SIZE", 2000);
            // The searchable literal is derived from the data_type column by GetBooleanLiteral
            // with -99.
            string searchable = this.GetBooleanLiteral(-99, reader.J("data_type"));
            // Attributes are stored as alternating name and value entries: SystemDataType with the
            // raw type name, then isSearchable with the literal computed above.
            ExpressionList<string> attributes = new ExpressionList<string>();
            attributes.Add("SystemDataType");
            attributes.Add(typeName);
            attributes.Add("isSearchable");
            attributes.Add(searchable);
            if (dataType == 3) {
                columnSize = 1;
            }

            // The ordinal comes from ORDINAL_POSITION, and key status from whether keys contains
            // the column name.
            ColumnInfo column = new ColumnInfo(reader.Y("ORDINAL_POSITION"), catalog, schema, table, columnName, dataType, 0, columnSize,
                PrecisionMapper.R(dataType, columnSize), reader.Y("NUM_PREC_RADIX"), false, true, false, StringUtil.ParseBoolean(reader.J("IS_NULLABLE"), false),
                reader.x("ISREADONLY"), keys.Contains(columnName), isIdentity, null, null, attributes);
            return column;
        }

        /// <summary>
        /// Builds a type list that depends on the server version; if the version lookup throws, the
        /// error is logged and version stays 0, so the list for version 8 and below is used.
        /// </summary>
        protected internal override ColumnItem BuildTypeInfoList() {
            ColumnItem types = new ColumnItem();
            int version = 0;
            try {
                version = this.GetServerVersion().S;
            } catch (Exception ex) {
                LogError(WarningLevel, "[ODBC] Retrieveing server version is failed. Error:{0}",
                    new[] {StringUtil.ExceptionMessage(ex)});
            }

            TypeInfo varcharType;

            varcharType = new TypeInfo {
                M = "varchar",
                C = 16,
                O = 4000,
                r = "varchar({0})",
                i = "length",
                u = "VARCHAR",
                c = false,
                X = true,
                e = null,
                Q = null
            };
            types.Add(varcharType);

            // Above version 8 a second varchar entry is added with int.MaxValue and the "max
            // length" text.
            if (version > 8) {
                TypeInfo varcharMaxType;
                varcharMaxType = new TypeInfo {
                    M = "varchar",
                    C = 16,
                    O = int.MaxValue,
                    r = "varchar",
                    i = "max length",
                    u = "VARCHAR",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(varcharMaxType);
            }

            TypeInfo bitType;

            bitType = new TypeInfo {
                M = "bit",
                C = 3,
                O = 1,
                r = "bit",
                i = null,
                u = "BIT",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(bitType);

            // Above version 8 binary and varbinary entries are added; otherwise a single image
            // entry takes the large binary slot.
            if (version > 8) {
                TypeInfo binaryType;

                binaryType = new TypeInfo {
                    M = "binary",
                    C = 1,
                    O = 1000,
                    r = "binary({0})",
                    i = "length",
                    u = "BINARY",
                    c = false,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(binaryType);
                TypeInfo largeBinaryType;

                largeBinaryType = new TypeInfo {
                    M = "varbinary",
                    C = 1,
                    O = int.MaxValue,
                    r = "varbinary",
                    i = "length",
                    u = "BINARY",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(largeBinaryType);
            } else {
                TypeInfo largeBinaryType;

                largeBinaryType = new TypeInfo {
                    M = "image",
                    C = 1,
                    O = int.MaxValue,
                    r = "image",
                    i = null,
                    u = "BINARY",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(largeBinaryType);
            }

            TypeInfo bigintType;

            bigintType = new TypeInfo {
                M = "bigint",
                C = 12,
                O = 19,
                r = "bigint",
                i = null,
                u = "BIGINT",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(bigintType);
            TypeInfo intType;

            intType = new TypeInfo {
                M = "int",
                C = 11,
                O = 10,
                r = "int",
                i = null,
                u = "INTEGER",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(intType);
            TypeInfo smallintType;

            smallintType = new TypeInfo {
                M = "smallint",
                C = 10,
                O = 5,
                r = "smallint",
                i = null,
                u = "SMALLINT",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(smallintType);
            TypeInfo floatType;

            floatType = new TypeInfo {
                M = "float",
                C = 15,
                O = 24,
                r = "float({0})",
                i = "precision",
                u = "FLOAT",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(floatType);
            TypeInfo doubleType;

            doubleType = new TypeInfo {
                M = "float",
                C = 8,
                O = 53,
                r = "float({0})",
                i = "precision",
                u = "DOUBLE",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(doubleType);
            TypeInfo decimalType;

            decimalType = new TypeInfo {
                M = "decimal",
                C = 7,
                O = 38,
                r = "decimal({0},{1})",
                i = "precision, scale",
                u = "DECIMAL",
                c = true,
                X = false,
                e = "38",
                Q = "0"
            };
            types.Add(decimalType);

            // Above version 8 separate date and time entries are used; otherwise both are declared
            // as datetime while keeping their own codes, 5 and 17.
            if (version > 8) {
                TypeInfo dateType;
                dateType = new TypeInfo {
                    M = "date",
                    C = 5,
                    O = 3,
                    r = "date",
                    i = null,
                    u = "DATE",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };

                types.Add(dateType);
                TypeInfo timeType;

                timeType = new TypeInfo {
                    M = "time",
                    C = 17,
                    O = 5,
                    r = "time",
                    i = null,
                    u = "TIME",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(timeType);
            } else {
                TypeInfo dateType;

                dateType = new TypeInfo {
                    M = "datetime",
                    C = 5,
                    O = 3,
                    r = "datetime",
                    i = null,
                    u = "DATE",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(dateType);
                TypeInfo timeType;

                timeType = new TypeInfo {
                    M = "datetime",
                    C = 17,
                    O = 5,
                    r = "datetime",
                    i = null,
                    u = "TIME",
                    c = true,
                    X = true,
                    e = null,
                    Q = null
                };
                types.Add(timeType);
            }

            TypeInfo timestampType;

            timestampType = new TypeInfo {
                M = "timestamp",
                C = 6,
                O = 8,
                r = "timestamp",
                i = null,
                u = "TIMESTAMP",
                c = true,
                X = true,
                e = null,
                Q = null
            };
            types.Add(timestampType);
            return types;
        }

        /// <summary>
        /// Turns a procedure name into ODBC call escape syntax. Text whose trimmed form (through
        /// StringUtil.BN) starts with "?" or "call" is only wrapped in braces. Otherwise a
        /// parameter with direction 3 for which StringUtil.EX with "RETURN_VALUE" holds adds "? = "
        /// in front, and every other parameter adds one "?" to the argument list. E.g. "p" with a
        /// return value and two arguments gives "{? = CALL p(?,?)}"; with null parameters it gives
        /// "{CALL p}".
        /// </summary>
        protected internal override string RewriteQueryText(string query, QueryParameterCollection parameters) {
            string call = null;
            string lowered = StringUtil.BN(query.Trim());
            if (!lowered.StartsWith("?") && !lowered.StartsWith("call")) {
                string returnPart = "";
                string argumentPart = "";
                if (parameters != null) {
                    for (int i = 0; i < parameters.Size(); i++) {
                        if (parameters.Get(i).GetDirection() == 3 &&
                            StringUtil.EX(parameters.Get(i).GetName(), "RETURN_VALUE")) {
                            returnPart = "? = ";
                        } else {
                            argumentPart += "?,";
                        }
                    }

                    if (!StringUtil.BH(argumentPart)) {
                        // The trailing comma left by the loop is cut before the list goes into
                        // parentheses: "?,?," becomes "(?,?)".
                        argumentPart = "(" + StringCutter.SubstringBetween(argumentPart, 0, argumentPart.Length - 1) + ")";
                    }
                }

                call = returnPart + "CALL " + query + argumentPart;
            } else {
                call = query;
            }

            string result = "{" + call + "}";
            return result;
        }

        protected internal override string GetProviderName() {
            string name = "ODBC";
            return name;
        }

        /// <summary>
        /// Returns null; no connection string is built from the properties here.
        /// </summary>
        protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties) {
            string connectionString = null;
            return connectionString;
        }

        /// <summary>
        /// Each call creates a new OdbcDataWriter for the given provider name; connectionString and
        /// properties are not used.
        /// </summary>
        protected internal override ProviderTypeInfo CreateDialect(string provider, string connectionString, ConnectionProperties<string, string> properties) {
            ProviderTypeInfo writer = new OdbcDataWriter(provider);
            return writer;
        }

        protected internal override QueryModifier CreateQueryModifier() {
            QueryModifier modifier = new QueryModifier(this, false, false);
            return modifier;
        }

        /// <summary>
        /// Values pass through unchanged, whatever the source and target types.
        /// </summary>
        protected internal override object ConvertValue(object value, int sourceType, int targetType) {
            return value;
        }

        /// <summary>
        /// Maps a type name to the same numeric codes used in BuildTypeInfoList; "container" is
        /// treated like "binary", and any name not listed falls back to 16, the varchar code.
        /// </summary>
        protected internal override int MapSqlTypeName(string typeName) {
            if (StringUtil.em(typeName, "varchar", true)) {
                return 16;
            } else if (StringUtil.EX("decimal", typeName)) {
                return 7;
            } else if (StringUtil.EX("date", typeName)) {
                return 5;
            } else if (StringUtil.EX("time", typeName)) {
                return 17;
            } else if (StringUtil.EX("timestamp", typeName)) {
                return 6;
            } else if (StringUtil.EX("binary", typeName) || StringUtil.EX("container", typeName)) {
                return 1;
            } else if (StringUtil.EX("int", typeName)) {
                return 11;
            } else if (StringUtil.EX("bigint", typeName)) {
                return 12;
            } else if (StringUtil.EX("bit", typeName)) {
                return 3;
            } else {
                return 16;
            }
        }

        /// <summary>
        /// Accepts a provider for which StringUtil.NameEquals with "System.Data.Odbc" holds;
        /// FileMakerDialect.IsFileMakerProvider checks the FileMaker names.
        /// </summary>
        public static bool IsOdbcProvider(string provider) {
            bool result = !StringUtil.BH(provider) && StringUtil.NameEquals(provider, "System.Data.Odbc");
            return result;
        }

        /// <summary>
        /// Parameters use the ? pattern, the same marker RewriteQueryText emits, and the builder's
        /// limit and offset use is switched off.
        /// </summary>
        protected internal override RebuildOptions CreateRebuildOptions() {
            RebuildOptions options = base.CreateRebuildOptions();
            options.SetParaNamePattern("?");
            options.SetUseLimit(false);
            options.SetUseOffset(false);
            RebuildOptions result = options;
            return result;
        }
    }
}
