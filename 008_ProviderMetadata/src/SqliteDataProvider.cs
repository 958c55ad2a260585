using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace ProviderMetadata {

	/// <summary>
	///   Options of a provider connection. </summary>
	internal class ProviderOptions {
		/// <summary>
		/// Each setting is a private field behind a Get/Set pair with no checks, so null strings
		/// and arrays are stored as given; read-only starts as false.
		/// </summary>
		private bool readOnly = false;
		public bool GetReadOnly() {
			bool value = readOnly;
			return value;
		}
		public void SetReadOnly(bool value) {
			readOnly = value;
		}

		private string connectionString;
		public string GetConnectionString() {
			string value = connectionString;
			return value;
		}
		public void SetConnectionString(string value) {
			connectionString = value;
		}

		private string schemaName;
		public string GetSchemaName() {
			string value = schemaName;
			return value;
		}
		public void SetSchemaName(string value) {
			schemaName = value;
		}

		private string databaseName;
		public string GetDatabaseName() {
			string value = databaseName;
			return value;
		}
		public void SetDatabaseName(string value) {
			databaseName = value;
		}

		/// <summary>
		/// The array is stored and returned as the same reference, so element changes made through
		/// it by any caller are seen by every later GetTableNames call.
		/// </summary>
		private string[] tableNames;
		public string[] GetTableNames() {
			string[] value = tableNames;
			return value;
		}
		public void SetTableNames(string[] value) {
			tableNames = value;
		}
	}
	/// <summary>
	///   Logger class that logs queries and their parameters. </summary>
	internal class TraceLogger {
		/// <summary>
		/// Static, so it is shared by every caller; Write passes queries to it only while it is
		/// non-null.
		/// </summary>
		private static LogSink sink;
		/// <summary>
		///   Control whether to write the queries to the console. </summary>
		private static bool enabled = false;

		/// <summary>
		///   Logs a query and its parameters.
		/// </summary>
		/// <param name="query">
		///          The query that was executed. </param>
		/// <param name="parameters">
		///          The parameters for parameterized query. </param>
		public static void Write(string query, object[] parameters) {
			// The console and the sink are checked separately, so a query can go to both, one or
			// neither of them.
			bool skip = !enabled;
			if (!skip) {
				System.Console.Out.WriteLine(string.Format("%1$-30s, %2$s", query, FormatArguments(parameters)));
			}
			skip = sink == null;
			if (!skip) {
				sink.J(query, parameters);
			}
		}

		/// <summary>
		///   Returns a string representation of an array of values. </summary>
		///   <param name="values">
		///          the values to convert into a string; may be null </param>
		///   <returns> a string representation of the argument </returns>
		public static string FormatArguments(object[] values) {
			int last;
			SqlTextBuilder builder;
			int index;
			string result;
			// A null array gives the text "null" and an empty one gives "[]"; only a non-empty
			// array reaches the builder.
			bool flag = !(values == null);
			if (!flag) {
				result = "null";
			}
			else {
				last = values.Length - 1;
				flag = !(last == -1);
				if (!flag) {
					result = "[]";
				}
				else {
					builder = new SqlTextBuilder();
					builder.sK('[');
					// The loop header has no exit test; the loop stops after handling the element
					// at index last, so ", " goes between elements but never after the last one.
					// For two values the builder receives '[', the first value, ", ", the second
					// value and ']' in that order.
					for (index = 0; ; index++) {
						builder.sK(values[index]);
						flag = !(index == last);
						if (!flag) {
							result = builder.sK(']').ToString();
							break;
						}
						builder.sK(", ");
					}
				}
			}
			return result;
		}
	}
	/// <summary>
	///   Data access for SQLite database files.
	/// </summary>
	internal class SqliteDataProvider : RealDbDataAccess {
		#region "private class fields"

		/// <summary>
		/// Cached prefix that GetParameterName2 derives from the dialect on its first call; null
		/// means it has not been computed yet.
		/// </summary>
		private string parameterPrefix = null;

		#endregion

		#region "constructors"

		public SqliteDataProvider(IDataConnection connection) : base(connection) {
		}
		#endregion

		protected internal override QueryModifier CreateQueryModifier() {
			// Both boolean options are passed as false; the nested visitor below adds the
			// SQLite-specific rewrites.
			QueryModifier result = new SqliteExpressionVisitor(this, false, false);
			return result;
		}

		public override SchemaOptions GetStatementFilter() {
			SchemaOptions result;
			// Built once and kept in the inherited statementFilter field, so every later call
			// returns the same instance and changes a caller makes to it persist. Its name list
			// holds the single entry "data source".
			bool exists = !(statementFilter == null);
			if (!exists) {
				statementFilter = new SchemaOptions();
				statementFilter.E = false;
				SchemaOptions filter = statementFilter;
				string[] names = new string[1];
				names[0] = "data source";
				filter.d = names;
				statementFilter.b = true;
				statementFilter.aur = true;
			}
			result = statementFilter;
			return result;
		}
		public override CatalogInfo[] GetCatalogs() {
			// The catalog list never comes from the database: after the connection check it is
			// always a single entry with a fixed name and a null second argument, matching what
			// GetCatalogName2 returns.
			this.EnsureConnected();

			LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);

			LogMessage("Single Catalog:EvdeFen", RealDbDataAccess.InfoLevel);
			CatalogInfo[] result;
			CatalogInfo[] catalogs = new CatalogInfo[1];
			catalogs[0] = new CatalogInfo("EvdeFen", null);
			result = catalogs;
			return result;
		}

		public override DbCommand PrepareUpsertCommand(SqlTable table, ColumnInfo[] columns, out DataTable values) {
			// The column markers use the provider's rebuildOptions, while the parameter names
			// further down use a separate CreateRebuildOptions result; both are built from "@p"
			// plus the 1-based index, so marker n and parameter n line up by position.
			RebuildOptions options = rebuildOptions;

			//build the insert statement and values place holders.
			SqlTextBuilder columnList = new SqlTextBuilder(); //ddl
			SqlTextBuilder valueList = new SqlTextBuilder(); //values place holder
			int index;
			// Commas are written to both lists at the same time, so column n and placeholder n
			// stay at the same position. With columns a and b, the placeholders are built from
			// "@p1" and "@p2".
			for (index = 0; index < columns.Length; index++) {
				ColumnInfo column = columns[index];

				bool hasItems = columnList.I() > 0;
				if (hasItems) {
					columnList.sK(",");
					valueList.sK(",");
				}

				//DDL:USE parameter markers for the table column values.
				columnList.sK(options.QuoteIdentifierWithDot(column.GetColumnName()));
				valueList.sK(new SqlValueExpression("@p" + (index + 1)).GetValueAsNamedParameter(options));
			}

			string tableName = BuildTableName(table);
			string[] parts = new string[7];
			// REPLACE INTO is SQLite's short form of INSERT OR REPLACE: a row that conflicts on a
			// unique or primary key is deleted and the new row is inserted, which gives the
			// upsert.
			parts[0] = "REPLACE INTO ";
			parts[1] = tableName;
			parts[2] = " (";
			parts[3] = columnList.ToString();
			parts[4] = ") VALUES (";
			parts[5] = valueList.ToString();
			parts[6] = ")";
			string sql = (parts[0] + parts[1] + parts[2] + parts[3] + parts[4] + parts[5] + parts[6]);

			RebuildOptions namedOptions = this.CreateRebuildOptions();
			DbCommand command = GetDbConnection().CreateCommand();
			command.CommandText = sql;
			// None keeps command results from being written back into the row being saved.
			command.UpdatedRowSource = UpdateRowSource.None;

			// The out table gets one object-typed column per upsert column, named like that
			// column, and each parameter's SourceColumn uses the same name. This lets a data
			// adapter fill parameter n from the matching column of each row added by
			// SetUpsertParameters.
			values = new DataTable();
			for (index = 0; index < columns.Length; index++) {
				ColumnInfo column = columns[index];

				DbParameter parameter = command.CreateParameter();
				parameter.SourceColumn = column.GetColumnName();
				parameter.ParameterName = new SqlValueExpression("@p" + (index + 1)).GetValueAsNamedParameter(namedOptions);
				command.Parameters.Add(parameter);

				values.Columns.Add(new System.Data.DataColumn(column.GetColumnName(), typeof(object)));
			}

			DbCommand result = command;
			return result;
		}
		public override void SetUpsertParameters(DataTable table, object[] values) {
			// Each call adds one row. The values array must follow the column order given to
			// PrepareUpsertCommand, because DataRowCollection.Add assigns values by position.
			table.Rows.Add(values);
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			this.EnsureConnected();

			string message = "Invoking getSchemas({0})";
			LogMessage(StringUtil.Format(message, catalog), RealDbDataAccess.InfoLevel);

			SchemaInfo[] result;
			// Check for this catalog
			bool matches = catalog == null || StringUtil.EX(catalog, "EvdeFen");
			if (!matches) {
				// No schemas
				result = new SchemaInfo[0];
			}
			else {
				string singleMessage = "Single Schema. Catalog:{0}, Schema:{1}";
				LogMessage(StringUtil.Format(singleMessage, "EvdeFen", this.GetProviderName()), RealDbDataAccess.InfoLevel);
				SchemaInfo[] schemas = new SchemaInfo[1];
				// The schema name is the provider name, "SQLite", the same value GetSchemaName2
				// gives for every row.
				schemas[0] = new SchemaInfo("EvdeFen", this.GetProviderName(), null);
				result = schemas;
			}

			return result;
		}

		protected internal override TableInfo[] GetTablesOfType(string catalog, string schema, bool includeTables) {
			this.EnsureConnected();

			string message = "Invoking getTables({0}, {1})";
			LogMessage(StringUtil.Format(message, catalog, schema), RealDbDataAccess.InfoLevel);

			DbConnection connection = Connection;

			ResultReader reader;
			// The flag picks between the "Tables" and "Views" schema collections. The single
			// restriction slot is left null, so that slot does not narrow the collection passed to
			// ReadTables.
			string collection = includeTables ? "Tables" : "Views";
			string[] restrictions = new string[1];
			reader = new ResultReader(connection.GetSchema(collection, restrictions));

			TableInfo[] tables = ReadTables(reader, catalog, schema, includeTables);

			return tables;
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			this.EnsureConnected();

			string message = "Invoking getColumns({0}, {1}, {2})";
			LogMessage(StringUtil.Format(message, catalog, schema, table), RealDbDataAccess.InfoLevel);

			DbConnection connection = Connection;
			ResultReader reader;
			ColumnInfo[] columns;
			string collection = "Columns";
			string[] restrictions = new string[1];
			// The column collection is restricted by the built table name in its first slot.
			// Catalog and schema are not part of the restriction and are only passed on to
			// ReadColumns2. The filter list stays empty, and ReadColumns2 does not consult it.
			restrictions[0] = BuildTableName(new SqlTable(table));
			reader = new ResultReader(connection.GetSchema(collection, restrictions));

			ExpressionList<string> columnFilter = new ExpressionList<string>();

			columns = ReadColumns2(reader, columnFilter, catalog, schema, table);

			return columns;
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			this.EnsureConnected();

			string message = "Invoking GetPrimaryKeys({0}, {1}, {2})";
			LogMessage(StringUtil.Format(message, catalog, schema, table), RealDbDataAccess.InfoLevel);

			// Key information comes from GetSqlitePrimaryKeyInfos using only the table name;
			// catalog and schema appear only in the log line.
			PrimaryKeyInfo[] result = this.GetSqlitePrimaryKeyInfos(table);

			return result;
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int foreignKeyType) {
			this.EnsureConnected();

			string message = "Invoking GetForeignKeys({0}, {1}, {2})";
			LogMessage(StringUtil.Format(message, catalog, schema, table), RealDbDataAccess.InfoLevel);

			// Only the table name and foreignKeyType reach the lookup; catalog and schema are used
			// only for logging.
			ForeignKeyInfo[] result = GetSqliteForeignKeyInfos(table, foreignKeyType);
			return result;
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			this.EnsureConnected();

			string message = "Invoking getProcedures({0}, {1})";
			LogMessage(StringUtil.Format(message, catalog, schema), RealDbDataAccess.InfoLevel);

			// The provider exposes no stored procedures, so the result is always an empty array.
			// The log message has two placeholders, so the procedure name is not written.
			SpInfo[] result = new SpInfo[0];
			return result;
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			this.EnsureConnected();

			string message = "Invoking getProcedureParameters({0}, {1}, {2})";
			LogMessage(StringUtil.Format(message, catalog, schema, procedure), RealDbDataAccess.InfoLevel);

			// Always empty, consistent with GetProcedures returning no procedures.
			SpParameterInfo[] result = new SpParameterInfo[0];
			return result;
		}

		// update types
		public override CacheResult AdjustResultSet(IResultSet resultSet, SqlTable table, QueryContext context) {
			// The flag changes below are made on the object returned by h(), and that same object
			// is what the base class receives.
			QueryContext options = context.h();

			if ((options.m(1))) {
				if ((options.k(32))) {
					// When m(1) holds, bits 32 and 16 are cleared from y whenever their k checks
					// hold; for example y = 48 becomes 16 and then 0, so the base call never sees
					// those requests. Each clear is logged as a warning.
					options.y &= ~32;
					this.LogWithLogger(RealDbDataAccess.WarningLevel, "", "The column data type alteration is disabled.", null);
				}

				//  Check if the column SIZE is being altered
				if ((options.k(16))) {
					options.y &= ~16;
					this.LogWithLogger(RealDbDataAccess.WarningLevel, "", "The column size alteration is disabled.", null);
				}
			}

			// Make sure default behavior happens
			CacheResult result = base.AdjustResultSet(resultSet, table, options);
			return result;
		}

		protected internal override void OpenConnection(bool reopen) {
			base.OpenConnection(reopen);

			// These run after the base open because they need a live connection, and they repeat
			// on every open. journal_mode OFF turns off the rollback journal, and synchronous OFF
			// skips waiting for writes to reach disk. auto_vacuum 1 selects FULL mode, and
			// count_changes 0 stops change counts being returned as rows.
			ExecuteQueryNoResult(new SQLQuery(new SqlParser("PRAGMA journal_mode = OFF;", (SqlStatement)null, StatementType.UNKNOWN), 1), new QueryParameterCollection(), 0);
			ExecuteQueryNoResult(new SQLQuery(new SqlParser("PRAGMA synchronous = OFF;", (SqlStatement)null, StatementType.UNKNOWN), 1), new QueryParameterCollection(), 0);
			ExecuteQueryNoResult(new SQLQuery(new SqlParser("PRAGMA auto_vacuum = 1;", (SqlStatement)null, StatementType.UNKNOWN), 1), new QueryParameterCollection(), 0);
			ExecuteQueryNoResult(new SQLQuery(new SqlParser("PRAGMA count_changes = 0;", (SqlStatement)null, StatementType.UNKNOWN), 1), new QueryParameterCollection(), 0);
		}

		protected internal override string GetProviderName() {
			string result = "SQLite";
			return result;
		}

		protected internal override ProviderTypeInfo CreateDialect(string providerName, string connectionString, ConnectionProperties<string, string> properties) {
			// The provider name, connection string and properties are ignored. The dialect is
			// always built from the C# SQLite client's connection type name, the same name
			// IsSqliteProvider accepts.
			ProviderTypeInfo result = ProviderTypeInfo.E("Community.CsharpSqlite.SQLiteClient.SqliteConnection");
			return result;
		}

		protected internal override string GetCatalogName2(ResultReader reader) {
			// The reader is not consulted; every row gets the same fixed catalog name that
			// GetCatalogs reports.
			string result = "EvdeFen";

			return result;
		}

		protected internal override string GetSchemaName2(ResultReader reader) {
			// Also independent of the row, so every table and column lands in the single schema
			// that GetSchemas reports.
			string result = this.GetProviderName();
			return result;
		}

		protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties) {
			// Try to get the database, or the datasource 
			string dataSource = properties.E("database");
			if ((dataSource == null)) {
				dataSource = properties.E("datasource");
			}

			// Ensure we have a single database provided
			if (dataSource == null || dataSource.Length <= 0) {
				throw new DataAccessException("SQLite", "You must provide a value for the database to connect to.");
			}

			// Check for the database existence, since SQLite will
			// Silently create the database otherwise (and that is
			// probably not what the user wanted)
			DatabaseFile file = new DatabaseFile(dataSource);
			if (!file.O()) {
				throw new DataAccessException("SQLite", "The specified database could not be found: " + dataSource + ".");
			}

			SqlTextBuilder value = new SqlTextBuilder();
			// The result holds only the data source; for example, the property db/app.db gives
			// "Data Source=db/app.db". No other property is copied into it.
			value.sK("Data Source=").sK(dataSource);
			string result = value.ToString();
			return result;
		}

		protected internal ColumnInfo[] ReadColumns2(ResultReader reader, ExpressionList<string> columnFilter, string catalog, string schema, string table) {
			// Get the list of columns
			ExpressionList<ColumnInfo> columns = new ExpressionList<ColumnInfo>();
			// A null reader is allowed and produces an empty array rather than an error.
			if ((reader != null)) {
				while ((reader.S())) {
					string catalogName = this.GetCatalogName2(reader);
					string schemaName = GetSchemaName2(reader);
					string columnName = reader.J("name");
					// Declared column types are not read: every column is reported with type code
					// 16 and length 4000, and the attribute pair records the type name for that
					// code. Only the "name", "cid", "notnull" and "pk" fields are taken from each
					// row.
					int dataType = 16;
					int length = 4000;

					ExpressionList<string> attributes = new ExpressionList<string>();
					attributes.Add("SystemDataType");
					attributes.Add(RealDbDataAccess.GetDataTypeName2(dataType));

					ColumnInfo column = new ColumnInfo(reader.Y("cid"), catalogName, schemaName, table, columnName, dataType, 0, length, 0, 0, false, true, false, reader.x("notnull"), false, reader.x("pk"), false, null, null, attributes);

					if ((column != null)) {
						string message = "GetColumnInfosFromResultSet Name:{0}, Type:{1}, TypeCode:{2}";
						LogMessage(StringUtil.Format(message, column.GetColumnName(), column.GetDataTypeName(), "" + column.GetDataType()), RealDbDataAccess.InfoLevel);
						columns.Add(column);
					}
				}
				reader.P();
			}

			LogMessage("Success getColumns. columnCount:" + columns.Tr(), RealDbDataAccess.InfoLevel);
			ColumnInfo[] result = columns.W(typeof(ColumnInfo));

			return result;
		}


		protected internal override System.Data.DbType MapDbType(System.Data.DbType type) {
			System.Data.DbType result;
			// SQLite has no boolean storage class, so Boolean parameters are sent as Int32; every
			// other DbType passes through unchanged.
			if ((type == System.Data.DbType.Boolean)) {
				result = System.Data.DbType.Int32;
			}
			else {
				result = type;
			}
			return result;
		}

		protected internal override object ConvertValue(object value, int dataType, int targetType) {
			object result;
			// Checks run in order: null stays null, a DataValueWrapper is converted with the GMT
			// setting, and type code 17 becomes its ToString text. A bool under type code 3
			// becomes 1 for true and 0 for false. Anything else is returned as is.
			bool flag = !(value == null);
			if (!flag) {
				result = null;
			}
			else {
				flag = !(value is DataValueWrapper);
				if (!flag) {
					result = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper)value, this.StoreGmtDateTime);
				}
				else {
					flag = !(dataType == 17);
					if (!flag) {
						result = value.ToString();
					}
					else {
						flag = (dataType == 3) && (value is bool);
						if (flag) {
							result = ((bool)value) ? 1 : 0;
						}
						else {
							result = value;
						}
					}
				}
			}
			return result;
		}

		protected internal override object ReadValue(System.Data.IDataReader reader, int index, int dataType) {
			object result;
			// Only a non-null value under type code 6 goes through ReadDateTime with the GMT
			// setting; DBNull values and all other codes use the base reader.
			bool useBase = !((dataType == 6) && !reader.IsDBNull(index));
			if (!useBase) {
				result = RealDbDataAccess.ReadDateTime(reader, index, this.StoreGmtDateTime);
			}
			else {
				result = base.ReadValue(reader, index, dataType);
			}
			return result;
		}

		protected internal override string GetIdentitySql(string column, string catalog, string schema, string table) {
			string format = "SELECT MAX({0}) AS {1} FROM {2}";
			// The column name fills both the MAX argument and the alias. For column id the query
			// reads "SELECT MAX(id) AS id FROM" followed by the built table name, giving the
			// largest value present in that column.
			string result = StringUtil.Format(format, column, column, BuildTableName(new SqlTable(catalog, schema, table)));
			return result;
		}

		protected internal override IQueryCache CreateLogger() {
			string verbosity = dataConnection.GetConnectionProperty("Verbosity");
			// The level starts at ErrorLevel and is replaced only by a value parsed from the
			// Verbosity property. A DataAccessException thrown by the parse is swallowed, leaving
			// ErrorLevel in place.
			int level = RealDbDataAccess.ErrorLevel;
			bool empty = StringUtil.BH(verbosity);
			if (!empty) {
				try {
					level = StringUtil.ToInt(verbosity, level);
				} catch (DataAccessException) {
					//do nothing...
				}
			}

			CacheLogger result = new CacheLogger(this, dataConnection.GetLogger(), level, 2);
			result.I(false);

			return result;
		}

		protected internal override string GetParameterName2(string name) {
			// The prefix is worked out once and reused for every later name, so a later change in
			// the dialect is not picked up. Only the first character of the dialect's string is
			// kept; for example, ":abc" gives ":" and the name p1 becomes ":p1". Otherwise the
			// prefix is an empty string and names come back unchanged.
			bool known = !(parameterPrefix == null);
			if (!known) {
				string prefix = dialect.Qs();
				bool empty = StringUtil.BH(prefix);
				parameterPrefix = !empty ? prefix.Substring(0, 1) : "";
			}

			string result = parameterPrefix + name;
			return result;
		}

		protected internal override ExpressionList<MetaInfo> BuildMetaInfos(System.Data.IDataReader reader, SqlStatement statement) {
			// One schema-table row is read per result field, by position, so the schema table must
			// hold at least FieldCount rows.
			DataTable schemaTable = reader.GetSchemaTable();

			int fieldCount = reader.FieldCount;
			ExpressionList<MetaInfo> result = new ExpressionList<MetaInfo>();

			SqlCollection<SqlColumn> statementColumns = null;
			bool flag = !(statement == null);
			if (flag) {
				statementColumns = statement.GetColumns();
			}

			int index;
			for (index = 0; index < fieldCount; index++) {
				int rowIndex = index;
				SqlColumn column = null;
				// Statement columns are matched to result fields by position. Fields beyond the
				// statement's column count, and wildcard columns, keep the names from the schema
				// row.
				flag = !(statementColumns == null) && (statementColumns.Count > index);
				if (flag) {
					column = statementColumns.Get(index);
				}

				System.Data.DataRow row = schemaTable.Rows[rowIndex];

				System.Type type = (System.Type)row["DataType"];

				string catalogName = row["BaseCatalogName"] as string;
				string schemaName = row["BaseSchemaName"] as string;
				string tableName = null;
				string tableAlias = null;
				string columnName = row["ColumnName"] as string;
				string alias = columnName;

				flag = !(column == null) && !(column is SqlWildcardColumn);
				if (flag) {
					alias = column.GetAlias();
					columnName = column.GetColumnName();
					// For a matched column, the alias and name come from the parsed statement. The
					// table name and alias come from the statement's source table at that position
					// when there is one.
					SqlTable sourceTable = RealDbDataAccess.GetSourceTable(statement, index);

					flag = sourceTable != null;
					if (flag) {
						tableName = sourceTable.GetName();
						tableAlias = sourceTable.GetAlias();
					}
				}

				// Any table name still missing is filled from the schema row's TableName, and a
				// missing table alias falls back to the table name.
				flag = !(tableName == null);
				if (!flag) {
					tableName = row["TableName"] as string;
				}
				flag = !(tableAlias == null);
				if (!flag) {
					tableAlias = tableName;
				}

				// determine key info

				bool isKey = false;

				// Optional schema-table columns such as IsKey are read only when present, so a
				// reader that omits them gets the inline defaults instead of an exception.
				isKey = schemaTable.Columns.IndexOf("IsKey") > -1 ? RealDbDataAccess.ToBoolOrDefault(row["IsKey"], false) : false;

				// The CLR type gives a first type code. When the reader can report declared type
				// names, that name wins with any size part cut off; for example, "VARCHAR(50)" is
				// mapped as "VARCHAR".
				int typeCode = this.MapClrTypeName(type);

				string typeName = SqlTypeMapper.D(typeCode);

				flag = reader is IDataTypeReader;
				if (flag) {
					IDataTypeReader typeReader = (IDataTypeReader)reader;

					string dataTypeName = typeReader.GetDataTypeName(index);
					flag = dataTypeName.IndexOf("(") >= 0;
					if (flag) {
						dataTypeName = dataTypeName.Substring(0, dataTypeName.IndexOf("("));
					}

					typeCode = RealDbDataAccess.MapTypeNameToCode(dataTypeName);

					typeName = SqlTypeMapper.D(typeCode);
				}

				ExpressionList<string> attributes = new ExpressionList<string>();
				attributes.Add("SystemDataType");
				attributes.Add(typeName);

				// A missing Ordinal falls back to the field index, and missing sizes fall back to
				// 0. Nullability defaults to the opposite of the key flag, so a key column is
				// treated as non-nullable unless IsNullable says otherwise.
				result.Add(new MetaInfo((schemaTable.Columns.IndexOf("Ordinal") > -1) ? RealDbDataAccess.ToInt32OrDefault(row["Ordinal"], index) : index, catalogName, schemaName, tableName, tableAlias, columnName, alias, typeCode, 0, (schemaTable.Columns.IndexOf("ColumnSize") > -1) ? RealDbDataAccess.ToInt32OrDefault(row["ColumnSize"], 0) : 0, (schemaTable.Columns.IndexOf("NumericPrecision") > -1) ? RealDbDataAccess.ToInt32OrDefault(row["NumericPrecision"], 0) : 0, (schemaTable.Columns.IndexOf("NumericScale") > -1) ? RealDbDataAccess.ToInt32OrDefault(row["NumericScale"], 0) : 0, false, false, false, (schemaTable.Columns.IndexOf("IsNullable") > -1) ? RealDbDataAccess.ToBoolOrDefault(row["IsNullable"], !isKey) : !isKey, (schemaTable.Columns.IndexOf("IsReadOnly") > -1) ? RealDbDataAccess.ToBoolOrDefault(row["IsReadOnly"], false) : false, isKey, (schemaTable.Columns.IndexOf("IsAutoIncrement") > -1) ? RealDbDataAccess.ToBoolOrDefault(row["IsAutoIncrement"], false) : false, null, null, attributes));
			}
			return result;

		}

		protected internal override DbDataAdapter CreateDataAdapter() {
			DbDataAdapter result = ProviderFactories.o.CreateDataAdapter();
			return result;
		}

		public static bool IsSqliteProvider(string providerName) {
			// Either the short name or the full connection type name that CreateDialect uses
			// selects this provider, compared through NameEquals.
			bool result = !(StringUtil.BH(providerName)) && (StringUtil.NameEquals(providerName, "sqlite") || StringUtil.NameEquals(providerName, "Community.CsharpSqlite.SQLiteClient.SqliteConnection"));
			return result;
		}

		/// <summary>
		///   Converts SQL expressions into the SQLite SQL format.
		/// </summary>
		public sealed class SqliteExpressionVisitor : QueryModifier {
			public SqliteExpressionVisitor(RealDbDataAccess access, bool firstOption, bool secondOption) : base(access, firstOption, secondOption) {
			}

			protected override SqlExpression Visit(SqlExpression expression) {
				SqlFormulaColumn formula;
				SqlFormulaColumn instr;
				SqlExpression result;
				bool flag = expression is SqlFormulaColumn;
				if (flag) {
					formula = (SqlFormulaColumn)expression;
					// instr(pcolumn,substring)-1 where 1 is the starting position.
					flag = StringUtil.EX(formula.GetColumnName(), "INDEXOF");
					if (flag) {
						instr = new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause());
						result = new SqlOperationExpression(SqlOperationType.MINUS, instr, new SqlValueExpression(SqlValueType.NUMBER, "1"));
						return result;
					}
				}
				result = base.Visit(expression);
				return result;
			}

			protected override SqlColumn Visit(SqlColumn column) {
				SqlFormulaColumn formula;
				SqlFormulaColumn instr;
				SqlColumn result;
				bool flag = column is SqlFormulaColumn;
				if (flag) {
					formula = (SqlFormulaColumn)column;
					// instr(pcolumn,substring)-1 where 1 is the starting position.
					flag = StringUtil.EX(formula.GetColumnName(), "INDEXOF");
					if (flag) {
						instr = new SqlFormulaColumn("INSTR", formula.GetAlias(), formula.GetParameters(), formula.HasAlias(), formula.GetOverClause());
						result = new SqlOperationColumn(new SqlOperationExpression(SqlOperationType.MINUS, instr, new SqlValueExpression(SqlValueType.NUMBER, "1")));
						return result;
					}
				}
				result = base.Visit(column);
				return result;
			}

			protected override SqlColumnDefinition Visit(SqlColumnDefinition definition) {
				SqlColumnDefinition visited;
				SqlColumnDefinition result;
				// The base rewrite runs first. When values are not stored case sensitively, the
				// result is cloned before COLLATE is set, so the instance returned by base.Visit
				// keeps its own COLLATE value. NOCASE makes SQLite compare ASCII letters without
				// regard to case.
				visited = base.Visit(definition);
				bool caseSensitive = P.StoreValueAsCaseSensitive;
				if (!caseSensitive) {
					visited = (SqlColumnDefinition)visited.Clone();
					visited.COLLATE = "NOCASE";
				}
				result = visited;
				return result;
			}
		}
	}
}
