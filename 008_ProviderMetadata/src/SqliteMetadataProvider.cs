/*
 * Adapts a relational data-access base class to SQLite. It reports one fixed catalog "EvdeFen" and
 * one schema named after the provider, reads tables, views and columns through
 * DbConnection.GetSchema, and reports no procedures. Upserts run as REPLACE INTO commands whose
 * numbered parameters are fed from a DataTable. Temporary tables are built with CREATE TABLE ...
 * AS SELECT. Every table name is rendered unqualified, because the BuildTableName override drops
 * catalog and schema. Values bound for the database pass through ConvertValue and MapDbType, and
 * query trees are rewritten by the nested IndexOfRewriter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using EvdeFen.Sql;
namespace ProviderMetadata
{
   internal class SqliteMetadataProvider : RealDbDataAccess
   {
      public SqliteMetadataProvider(IDataConnection dataConnection) : base(dataConnection) {
      }
      /// <summary>
      /// Builds the SchemaOptions on the first call and caches it in statementFilter. Later calls
      /// return that same instance, so any change made to it by a caller persists. Its d array
      /// holds the single entry "data source".
      /// </summary>
      public override SchemaOptions GetStatementFilter() {
            if (statementFilter == null) {
               statementFilter = new SchemaOptions();
               statementFilter.E = false;
               statementFilter.d = new String[]{
                  "data source"
               };
               statementFilter.b = true;
               statementFilter.aur = true;
            }

            return statementFilter;
        }
      /// <summary>
      /// Reports exactly one catalog, "EvdeFen", whatever the database holds. GetCatalogName2
      /// returns the same name, so key and column metadata agree with this list.
      /// </summary>
      public override CatalogInfo[] GetCatalogs() {
            this.EnsureConnected();
            this.LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);
            this.LogMessage("Single Catalog:EvdeFen", RealDbDataAccess.InfoLevel);
            CatalogInfo[] catalogs = new CatalogInfo[]{new CatalogInfo("EvdeFen", (IList<string>)null)};
            return catalogs;
         }
      public override SchemaInfo[] GetSchemas(string catalog) {
            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getSchemas({0})", new String[]{
               catalog
            }), RealDbDataAccess.InfoLevel);
            SchemaInfo[] schemas;
            // A null catalog, or one for which StringUtil.EX(catalog, "EvdeFen") holds, yields the
            // single schema. Any other catalog yields an empty array; for example,
            // GetSchemas("main") returns zero schemas.
            if (catalog != null && !StringUtil.EX(catalog, "EvdeFen")) {
               schemas = new SchemaInfo[0];
            } else {
               this.LogMessage(StringUtil.Format("Single Schema. Catalog:{0}, Schema:{1}", new String[]{
                  "EvdeFen",
                  this.GetProviderName()
               }), RealDbDataAccess.InfoLevel);
               // The schema name comes from GetProviderName ("SQLite"), the same value
               // GetSchemaName2 reports for keys.
               schemas = new SchemaInfo[]{new SchemaInfo("EvdeFen", this.GetProviderName(), (IList<string>)null)};
            }

            return schemas;
         }

      /// <summary>
      /// Catalog and schema are ignored; only the table name reaches the SQLite lookup.
      /// </summary>
      public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
            PrimaryKeyInfo[] primaryKeys = this.GetSqlitePrimaryKeyInfos(table);
            return primaryKeys;
         }
      /// <summary>
      /// Only table and type are forwarded; catalog and schema play no part.
      /// </summary>
      public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int type) {
            ForeignKeyInfo[] foreignKeys = this.GetSqliteForeignKeyInfos(table, type);
            return foreignKeys;
         }

      /// <summary>
      /// Works on the result of context.h() rather than on context itself. When m(1) holds, bits 32
      /// and 16 are cleared from its y field, each with a warning, and the adjusted context is then
      /// handed to the base implementation.
      /// </summary>
      public override CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context) {
            QueryContext adjustedContext = context.h();
            if (adjustedContext.m(1)) {
               if (adjustedContext.k(32)) {
                  // -33 is ~32 in two's complement, so only bit 32 is cleared and every other bit
                  // stays. For example, y = 48 becomes 16 here, and the -17 mask below then turns
                  // it into 0.
                  adjustedContext.y &= -33;
                  this.LogWithLogger(RealDbDataAccess.WarningLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", (string[])null);
               }

               if (adjustedContext.k(16)) {
                  adjustedContext.y &= -17;
                  this.LogWithLogger(RealDbDataAccess.WarningLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column size alteration is disabled.", (string[])null);
               }
            }

            CacheResult result = base.AdjustResultSet(resultSet, table, adjustedContext);
            return result;
         }

      /// <summary>
      /// Builds a column list and a matching placeholder list in the same order, then a command
      /// with one parameter per column. Two columns a and b give REPLACE INTO t (a,b) VALUES
      /// (p1,p2), with quoting and markers rendered by the options. The out DataTable receives one
      /// object-typed column per ColumnInfo.
      /// </summary>
      public override DbCommand PrepareUpsertCommand(SqlTable sqlTable, ColumnInfo[] columnInfo, out DataTable dataTable) {
         RebuildOptions options = this.rebuildOptions;
         SqlTextBuilder columnList = new SqlTextBuilder();
         SqlTextBuilder valueList = new SqlTextBuilder();

         int index;
         for(index = 0; index < columnInfo.Length; ++index) {
            ColumnInfo column = columnInfo[index];
            // When columnList.I() is positive, a comma goes into both builders together, so
            // position k means the same column in each list.
            if (columnList.I() > 0) {
               columnList.sK(",");
               valueList.sK(",");
            }

            columnList.sK(options.QuoteIdentifierWithDot(column.GetColumnName()));
            // index + 1 makes the placeholders start at @p1, not @p0.
            valueList.sK((new SqlValueExpression("@p" + (index + 1))).GetValueAsNamedParameter(options));
         }

         string tableName = this.BuildTableName(sqlTable);
         String commandText = "REPLACE INTO " + tableName + " (" + columnList.ToString() + ") VALUES (" + valueList.ToString() + ")";
         // Parameter names are rendered with a fresh CreateRebuildOptions rather than
         // rebuildOptions. Both loops derive each name from the same "@p" + (i + 1), so parameter
         // k lines up with column k.
         RebuildOptions parameterOptions = this.CreateRebuildOptions();
         DbCommand command = this.GetDbConnection().CreateCommand();
         command.CommandText = commandText;
         // None stops any output of the command from being written back into the DataRow being
         // updated.
         command.UpdatedRowSource = UpdateRowSource.None;
         dataTable = new DataTable();

         for(int paramIndex = 0; paramIndex < columnInfo.Length; ++paramIndex) {
            ColumnInfo column = columnInfo[paramIndex];
            DbParameter parameter = command.CreateParameter();
            // SourceColumn ties each parameter to the DataTable column of the same name that is
            // added below.
            parameter.SourceColumn = column.GetColumnName();
            parameter.ParameterName = (new SqlValueExpression("@p" + (paramIndex + 1))).GetValueAsNamedParameter(parameterOptions);
            command.Parameters.Add(parameter);
            dataTable.Columns.Add(new DataColumn(column.GetColumnName(), typeof(object)));
         }

         return command;
      }

      /// <summary>
      /// Appends one row to the table returned by PrepareUpsertCommand. The values must follow the
      /// columnInfo order, and DataRowCollection.Add throws when row has more values than the table
      /// has columns.
      /// </summary>
      public override void SetUpsertParameters(DataTable dataTable, Object[] row) {
         dataTable.Rows.Add(row);
      }

      /// <summary>
      /// Each part of the destination name is normalized for the returned SqlTable, but the SQL
      /// itself uses only the unqualified names from BuildTableName. The copy takes every row and
      /// column of ownerTable via SELECT *.
      /// </summary>
      public override SqlTable CreateTempTableFrom(SqlTable ownerTable, SqlTable destinationTable, bool recreateIfExists, QueryContext context) {
            SqlTable newTable = new SqlTable(this.NormalizeIdentifier(destinationTable.GetCatalog()), this.NormalizeIdentifier(destinationTable.GetSchema()), this.NormalizeIdentifier(destinationTable.GetName()));
            string newTableName = this.BuildTableName(newTable);
            string ownerTableName = this.BuildTableName(ownerTable);
            // Without the drop, an existing table of that name makes SQLite reject the CREATE
            // TABLE that follows.
            if (recreateIfExists) {
               String dropSql = StringUtil.Format("DROP TABLE IF EXISTS {0};\n", new String[]{
                  newTableName
               });
               this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(dropSql, (SqlStatement)null, StatementType.DROP), 1), (QueryParameterCollection)null, 0);
            }

            String createSql = StringUtil.Format("CREATE TABLE {0} AS SELECT * FROM {1};", new String[]{
               newTableName,
               ownerTableName
            });
            this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(createSql, (SqlStatement)null, StatementType.CREATE), 1), (QueryParameterCollection)null, 0);
            return newTable;
         }
      /// <summary>
      /// Tables are listed through the "Tables" collection, restricted to type "TABLE" in the
      /// fourth slot. Views use the "Views" collection with three null restrictions. The catalog
      /// and schema arguments only reach ReadTables.
      /// </summary>
      protected internal override TableInfo[] GetTablesOfType(string catalog, string schema, bool isTable) {
            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getTables({0}, {1})", new String[]{
               catalog,
               schema
            }), RealDbDataAccess.InfoLevel);
            Object reader;
            if (isTable) {
               reader = new ResultReader(this.Connection.GetSchema("Tables", new String[]{(String)null, (String)null, (String)null, "TABLE"}));
            } else {
               reader = new ResultReader(this.Connection.GetSchema("Views", new String[]{(String)null, (String)null, null}));
            }

            TableInfo[] tables = this.ReadTables((ResultReader)reader, catalog, schema, isTable);
            return tables;
         }

      /// <summary>
      /// The base setup runs first; only then is the data source checked for a leading backslash.
      /// </summary>
      protected internal override void OnConnectionCreated(DbConnection connection) {
         base.OnConnectionCreated(connection);
         this.ApplyParseViaFramework(connection);
      }
      /// <summary>
      /// Only the table name goes into the restriction array, in its third slot. Catalog and schema
      /// reach ReadColumns alone, together with an empty table-definition list.
      /// </summary>
      public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", new String[]{
               catalog,
               schema,
               table
            }), RealDbDataAccess.InfoLevel);
            ResultReader reader = new ResultReader(this.Connection.GetSchema("Columns", new String[]{(String)null, (String)null, table}));
            ColumnInfo[] columns = this.ReadColumns(reader, new ExpressionList<string>(), catalog, schema, table);
            return columns;
         }

      /// <summary>
      /// Every call returns an empty array; the procedure argument is not even logged.
      /// </summary>
      public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getProcedures({0}, {1})", new String[]{
               catalog,
               schema
            }), RealDbDataAccess.InfoLevel);
            SpInfo[] procedures = new SpInfo[0];
            return procedures;
      }

      /// <summary>
      /// Returns an empty array for every procedure, after ensuring the connection.
      /// </summary>
      public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
            this.EnsureConnected();
            this.LogMessage(StringUtil.Format("Invoking getProcedureParameters({0}, {1}, {2})", new String[]{
               catalog,
               schema,
               procedure
            }), RealDbDataAccess.InfoLevel);
            SpParameterInfo[] parameters = new SpParameterInfo[0];
            return parameters;
         }
        
      protected internal override string GetProviderName() {
         string providerName = "SQLite";
         return providerName;
      }

      /// <summary>
      /// All three arguments are ignored; the result depends only on the fixed name
      /// "System.Data.SQLite".
      /// </summary>
      protected internal override ProviderTypeInfo CreateDialect(string primaryKeyInfo, string dbType, ConnectionProperties<string, string> properties) {
         ProviderTypeInfo providerType = ProviderTypeInfo.E("System.Data.SQLite");
         return providerType;
      }

      protected internal override QueryModifier CreateQueryModifier() {
         // Both flags are passed as false to the base QueryModifier.
         QueryModifier modifier = new SqliteMetadataProvider.IndexOfRewriter(this, false, false);
         return modifier;
      }

      /// <summary>
      /// A fixed name, independent of reader, which keeps key metadata in line with GetCatalogs.
      /// </summary>
      protected internal override string GetCatalogName2(ResultReader reader) {
         string catalogName = "EvdeFen";
         return catalogName;
      }

      /// <summary>
      /// Matches the schema name that GetSchemas reports.
      /// </summary>
      protected internal override string GetSchemaName2(ResultReader reader) {
         string schemaName = this.GetProviderName();
         return schemaName;
      }

      /// <summary>
      /// The "database" property is read first, with "datasource" as a fallback. A missing or empty
      /// value throws, and so does a value for which DatabaseFile(...).O() fails. For example,
      /// database "a.db" yields "Data Source=a.db".
      /// </summary>
      protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties) {
         string database = (String)properties.E("database");
         if (database == null) {
            database = (String)properties.E("datasource");
         }

         if (database == null || database.Length <= 0) {
            throw new DataAccessException("SQLite", "You must provide a value for the database to connect to.");
         } else {
            DatabaseFile databaseFile = new DatabaseFile(database);
            if (!databaseFile.O()) {
               throw new DataAccessException("SQLite", "The specified database could not be found: " + database + ".");
            } else {
               SqlTextBuilder builder = new SqlTextBuilder();
               builder.sK("Data Source=").sK(database);
               return builder.ToString();
            }
         }
      }

      protected internal override ColumnInfo BuildColumnInfo(ResultReader reader, ExpressionList<string> tableDefinition, String catalog, String schema, String table) {
         // The table_catalog, table_schema and table_name columns are read through W, with the
         // method's own arguments as the second value.
         String catalogName = reader.W("table_catalog", catalog);
         String schemaName = reader.W("table_schema", schema);
         String tableName = reader.W("table_name", table);
         String columnName = reader.J("column_name");
         // Goes through the override below, so a "blob" type name gives code 1, the same code as
         // the BINARY entry in BuildTypeInfoList.
         int dataType = this.MapSqlTypeName(reader.J("data_type"));
         // columnSize comes from nested V calls over datetime_precision, numeric_precision and
         // character_maximum_length, with 2000 as the innermost second argument.
         int columnSize = reader.V("datetime_precision", reader.V("numeric_precision", reader.V("character_maximum_length", 2000)));
         String searchable = this.GetBooleanLiteral(-99, reader.J("data_type"));
         // A flat list of name/value pairs: "SystemDataType" and then its type name, followed by
         // "isSearchable" and then its literal.
         ExpressionList<string> extraInfo = new ExpressionList<string>();
         extraInfo.Add("SystemDataType");
         extraInfo.Add(RealDbDataAccess.GetDataTypeName2(dataType));
         extraInfo.Add("isSearchable");
         extraInfo.Add(searchable);
         return new ColumnInfo(reader.Y("ordinal_position"), catalogName, schemaName, tableName, columnName, dataType, 0, columnSize, PrecisionMapper.R(dataType, columnSize), reader.Y("numeric_scale"), false, true, false, reader.x("isnullable"), reader.x("ISREADONLY"), reader.x("PRIMARY_KEY"), reader.x("AUTOINCREMENT"), (String)null, (String)null, (IList<string>)extraInfo);
      }

      protected internal override PrimaryKeyInfo BuildPrimaryKeyInfo(ResultReader reader, String definition, String column) {
         // Catalog and schema come from the fixed name methods, not from reader. The definition
         // and column arguments are unused.
         PrimaryKeyInfo  primaryKey = new PrimaryKeyInfo(reader.F("KEY_SEQ"), reader.J("PK_NAME"), this.GetCatalogName2(reader), this.GetSchemaName2(reader),
                     reader.J("TABLE_NAME"), reader.J("COLUMN_NAME"), null);
         return primaryKey;
      }

      protected internal override ForeignKeyInfo BuildForeignKeyInfo(ResultReader reader, String definition, String column) {
         // The primary-key and foreign-key sides both get the same fixed catalog and schema, so
         // only the table and column names tell them apart.
         ForeignKeyInfo  foreignKey = new ForeignKeyInfo(reader.F("KEY_SEQ"), this.GetCatalogName2(reader), this.GetSchemaName2(reader), reader.J("PKTABLE_NAME"),
reader.J("PKCOLUMN_NAME"), this.GetCatalogName2(reader), this.GetSchemaName2(reader), reader.J("FKTABLE_NAME"),
reader.J("FKCOLUMN_NAME"), reader.J("PK_NAME"), reader.J("FK_NAME"), reader.Y("DEFERRABILITY"),
null);
         return foreignKey;
      }

      /// <summary>
      /// Yields the largest value in the column, aliased to the column's own name. For example,
      /// column id on table orders gives SELECT MAX(id) AS id FROM orders, with the table name
      /// rendered, unqualified, by BuildTableName.
      /// </summary>
      protected internal override string GetIdentitySql(string identityColumn, string catalog, string schema, string table) {
         String template = "SELECT MAX({0}) AS {1} FROM {2}";
         return StringUtil.Format(template, new String[]{
            identityColumn,
            identityColumn,
            this.BuildTableName(new SqlTable(catalog, schema, table))
         });
      }

      /// <summary>
      /// Boolean parameters become Int32. This pairs with ConvertValue, which turns bool values
      /// into 1 or 0 for data type 3; every other DbType passes through unchanged.
      /// </summary>
      protected internal override DbType MapDbType(DbType dbType) {
         switch(dbType){
         case DbType.Boolean:
            return DbType.Int32;}
         return dbType;
      }

      protected internal override object ConvertValue(object value, int dataType, int size) {
            // A null value returns at once, skipping the base conversion.
            if (value == null) {
               return null;
            } else {
               if (value is DataValueWrapper) {
                  // A wrapped value is converted first, using StoreGmtDateTime, so the checks
                  // below see the result of that conversion.
                  value = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper)value, this.StoreGmtDateTime);
               }

               // Code 17 is the code of the TIME entry in BuildTypeInfoList. Here the value is
               // returned as a string, bypassing base.ConvertValue.
               if (dataType == 17) {
                  if (value is TimeSpanValue) {
                     return ((TimeSpanValue)value).ToString();
                  }

                  if (value is System.TimeSpan) {
                     // The hh specifier is the hours component only, so days are dropped. For
                     // example, 01:02:03.5 gives "01:02:03.500", and 1 day 2 hours gives
                     // "02:00:00.000".
                     return ((System.TimeSpan)value).ToString("hh':'mm':'ss'.'fff");
                  }
               }

               // Code 3 is the code of the BIT entry. The bool becomes the int 1 or 0 and then
               // still goes through the base conversion.
               if (dataType == 3 && value is Boolean) {
                  bool flag = (Boolean)value;
                  value = flag ? 1 : 0;
               }

            return base.ConvertValue(value, dataType, size);
         }
      }

      protected internal override IQueryCache CreateLogger() {
         // Verbosity defaults to ErrorLevel. It is parsed only when StringUtil.BH(verbosity) does
         // not hold, and a DataAccessException from parsing leaves the default in place.
         string verbosity = this.dataConnection.GetConnectionProperty("Verbosity");
         int level = RealDbDataAccess.ErrorLevel;
         if (!StringUtil.BH(verbosity)) {
            try {
               level = StringUtil.ToInt(verbosity, level);
            } catch (DataAccessException) {
            }
         }

         CacheLogger logger = new CacheLogger(this, this.dataConnection.GetLogger(), level, 2);
         logger.I(false);
         return logger;
      }

      /// <summary>
      /// Builds thirteen entries in a fixed order. In each one, M and r hold the same SQLite name,
      /// while u differs, so several u names share one SQLite name; FLOAT, DOUBLE and DECIMAL, for
      /// instance, all use REAL. The C codes differ across the entries.
      /// </summary>
      protected internal override ColumnItem BuildTypeInfoList() {
         ColumnItem typeList = new ColumnItem();
         TypeInfo textType = new TypeInfo();
         textType.M = "TEXT";
         textType.C = 16;
         textType.O = int.MaxValue;
         textType.r = "TEXT";
         textType.i = null;
         textType.u = "VARCHAR";
         textType.c = true;
         textType.X = true;
         textType.e = null;
         textType.Q = null;
         typeList.Add(textType);
         // Code 3 here is the one ConvertValue turns bools into 1 or 0 for, stored under INT.
         TypeInfo bitType = new TypeInfo();
         bitType.M = "INT";
         bitType.C = 3;
         bitType.O = 10;
         bitType.r = "INT";
         bitType.i = null;
         bitType.u = "BIT";
         bitType.c = true;
         bitType.X = true;
         bitType.e = null;
         bitType.Q = null;
         typeList.Add(bitType);
         TypeInfo binaryType = new TypeInfo();
         binaryType.M = "BLOB";
         binaryType.C = 1;
         binaryType.O = int.MaxValue;
         binaryType.r = "BLOB";
         binaryType.i = null;
         binaryType.u = "BINARY";
         binaryType.c = true;
         binaryType.X = true;
         binaryType.e = null;
         binaryType.Q = null;
         typeList.Add(binaryType);
         TypeInfo bigintType = new TypeInfo();
         bigintType.M = "BIGINT";
         bigintType.C = 12;
         bigintType.O = 10;
         bigintType.r = "BIGINT";
         bigintType.i = null;
         bigintType.u = "BIGINT";
         bigintType.c = true;
         bigintType.X = true;
         bigintType.e = null;
         bigintType.Q = null;
         typeList.Add(bigintType);
         TypeInfo integerType = new TypeInfo();
         integerType.M = "INT";
         integerType.C = 11;
         integerType.O = 10;
         integerType.r = "INT";
         integerType.i = null;
         integerType.u = "INTEGER";
         integerType.c = true;
         integerType.X = true;
         integerType.e = null;
         integerType.Q = null;
         typeList.Add(integerType);
         TypeInfo smallintType = new TypeInfo();
         smallintType.M = "INT";
         smallintType.C = 10;
         smallintType.O = 10;
         smallintType.r = "INT";
         smallintType.i = null;
         smallintType.u = "SMALLINT";
         smallintType.c = true;
         smallintType.X = true;
         smallintType.e = null;
         smallintType.Q = null;
         typeList.Add(smallintType);
         TypeInfo floatType = new TypeInfo();
         floatType.M = "REAL";
         floatType.C = 15;
         floatType.O = 53;
         floatType.r = "REAL";
         floatType.i = null;
         floatType.u = "FLOAT";
         floatType.c = true;
         floatType.X = true;
         floatType.e = null;
         floatType.Q = null;
         typeList.Add(floatType);
         TypeInfo doubleType = new TypeInfo();
         doubleType.M = "REAL";
         doubleType.C = 8;
         doubleType.O = 53;
         doubleType.r = "REAL";
         doubleType.i = null;
         doubleType.u = "DOUBLE";
         doubleType.c = true;
         doubleType.X = true;
         doubleType.e = null;
         doubleType.Q = null;
         typeList.Add(doubleType);
         TypeInfo decimalType = new TypeInfo();
         decimalType.M = "REAL";
         decimalType.C = 7;
         decimalType.O = 53;
         decimalType.r = "REAL";
         decimalType.i = null;
         decimalType.u = "DECIMAL";
         decimalType.c = true;
         decimalType.X = true;
         decimalType.e = null;
         decimalType.Q = null;
         typeList.Add(decimalType);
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
         typeList.Add(dateType);
         // Code 17 here is the one ConvertValue formats as hh:mm:ss.fff text.
         TypeInfo timeType = new TypeInfo();
         timeType.M = "DATETIME";
         timeType.C = 17;
         timeType.O = 5;
         timeType.r = "DATETIME";
         timeType.i = null;
         timeType.u = "TIME";
         timeType.c = true;
         timeType.X = true;
         timeType.e = null;
         timeType.Q = null;
         typeList.Add(timeType);
         TypeInfo timestampType = new TypeInfo();
         timestampType.M = "DATETIME";
         timestampType.C = 6;
         timestampType.O = 8;
         timestampType.r = "DATETIME";
         timestampType.i = null;
         timestampType.u = "TIMESTAMP";
         timestampType.c = true;
         timestampType.X = true;
         timestampType.e = null;
         timestampType.Q = null;
         typeList.Add(timestampType);
         // UUID is the only entry with c and X set to false.
         TypeInfo uuidType = new TypeInfo();
         uuidType.M = "BLOB";
         uuidType.C = 9;
         uuidType.O = 16;
         uuidType.r = "BLOB";
         uuidType.i = null;
         uuidType.u = "UUID";
         uuidType.c = false;
         uuidType.X = false;
         uuidType.e = null;
         uuidType.Q = null;
         typeList.Add(uuidType);
         return typeList;
      }

      /// <summary>
      /// Only "blob", as matched by NameEquals, is handled here and gives 1; every other name goes
      /// to the base mapping.
      /// </summary>
      protected internal override int MapSqlTypeName(string typeName) {
         return StringUtil.NameEquals(typeName, "blob") ? 1 : base.MapSqlTypeName(typeName);
      }

      protected internal override string BuildTableName(SqlTable table) {
         // Catalog and schema are dropped, so tables with the same name in different schemas
         // render to the same SQL name.
         SqlTable unqualifiedTable = new SqlTable((string)null, (string)null, table.GetName(), (string)null);
         return base.BuildTableName(unqualifiedTable);
      }

      /// <summary>
      /// Parses the connection string and checks the "datasource" and "data source" keys for a
      /// value starting with a backslash, such as a UNC path. If one is found, it sets the
      /// provider's public ParseViaFramework property to true through reflection. When the property
      /// is missing, nothing happens.
      /// </summary>
      private void ApplyParseViaFramework(DbConnection connection) {
         DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
         builder.ConnectionString = connection.ConnectionString;
         bool isUncPath = false;

         // The loop does not stop early, and any matching key sets the flag.
         foreach (string key in builder.Keys) {
            if (StringUtil.EX("datasource", key) || StringUtil.EX("data source", key)) {
               string value = builder[key] as string;
               if (value != null && value.StartsWith("\\")) {
                  isUncPath = true;
               }
            }
         }

         if (isUncPath) {
            try {
               PropertyInfo property = connection.GetType().GetProperty("ParseViaFramework", BindingFlags.Instance | BindingFlags.Public);
               if (property != (PropertyInfo)null) {
                  property.SetValue(connection, true, (Object[])null);
               }
            } catch (Exception ex) {
               this.LogMessage(StringUtil.Format("Setting ParseViaFramework is failed. Error:{0}", new String[]{
                  StringUtil.ExceptionMessage(ex)
               }), RealDbDataAccess.InfoLevel);
            }
         }

      }

      /// <summary>
      /// Returns false whenever StringUtil.BH(providerName) holds. Otherwise it returns true for
      /// names that NameEquals matches to "sqlite" or "System.Data.SQLite".
      /// </summary>
      public static bool IsSqliteProvider(string providerName) {
         return !StringUtil.BH(providerName) && (StringUtil.NameEquals(providerName, "sqlite") || StringUtil.NameEquals(providerName, "System.Data.SQLite"));
      }

      /// <summary>
      /// Replaces INDEXOF(...) with INSTR(...) - 1 in both expression and column positions.
      /// SQLite's INSTR is 1-based and returns 0 when nothing is found, so INSTR('abc','b') = 2
      /// becomes 1, and a miss becomes -1. The alias, parameters and over clause are carried over
      /// unchanged.
      /// </summary>
      private sealed class IndexOfRewriter : QueryModifier {
         public IndexOfRewriter(RealDbDataAccess access, bool firstFlag, bool secondFlag) : base(access, firstFlag, secondFlag) {
         }

         protected override SqlExpression Visit(SqlExpression expression) {
            SqlExpression result;
            if (expression is SqlFormulaColumn) {
               SqlFormulaColumn formula = (SqlFormulaColumn)expression;
               // Only formula columns for which StringUtil.EX(name, "INDEXOF") holds are
               // rewritten. All other expressions go to base.Visit.
               if (StringUtil.EX(formula.GetColumnName(), "INDEXOF")) {
                  result = new SqlOperationExpression(SqlOperationType.MINUS, new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause()), new SqlValueExpression(SqlValueType.NUMBER, "1"));
                  return result;
               }
            }

            result = base.Visit(expression);
            return result;
         }

         protected override SqlColumn Visit(SqlColumn column) {
            SqlColumn result;
            if (column is SqlFormulaColumn) {
               SqlFormulaColumn formula = (SqlFormulaColumn)column;
               if (StringUtil.EX(formula.GetColumnName(), "INDEXOF")) {
                  // Wrapped in a SqlOperationColumn because this overload has to return a
                  // SqlColumn, not an expression.
                  result = new SqlOperationColumn(new SqlOperationExpression(SqlOperationType.MINUS, new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause()), new SqlValueExpression(SqlValueType.NUMBER, "1")));
                  return result;
               }
            }

            result = base.Visit(column);
            return result;
         }

         /// <summary>
         /// The base visit always runs first. When ProviderConfig.aso is false, its result is set
         /// aside for a clone of the original definition with COLLATE NOCASE, which makes SQLite
         /// compare ASCII letters without regard to case.
         /// </summary>
         protected override SqlColumnDefinition Visit(SqlColumnDefinition definition) {
            SqlColumnDefinition result = base.Visit(definition);
            if (!ProviderConfig.aso) {
               result = (SqlColumnDefinition)definition.Clone();
               result.COLLATE = "NOCASE";
            }

            return result;
         }
      }


   }
}
