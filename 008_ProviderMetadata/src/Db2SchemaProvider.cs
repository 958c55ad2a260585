/*
 * Adapts the shared relational data-access layer to DB2, answering metadata requests by querying
 * the ADO.NET schema collections or the SYSCAT.COLUMNS catalog view and turning each result row
 * into info objects through the Build*Info overrides. OpenConnection records the connected
 * database name, and every catalog value returned later comes from that name rather than from the
 * rows. Most lookups upper-case their identifier arguments first when the rebuild options say the
 * server stores upper-case identifiers. The same class builds the connection string, DB2-specific
 * DDL and MERGE statements, converts values in both directions, lists the types it can create, and
 * rewrites INDEXOF calls into LOCATE.
 */
namespace ProviderMetadata
{
	using System;
	using System.Data;
	using System.Data.Common;
	
	using EvdeFen.Sql;
	
	/// <summary>
	/// DB2 provider built on RealDbDataAccess. The rebuild options made by CreateRebuildOptions
	/// feed the upper-casing checks in nearly every method, and OpenConnection must run before any
	/// method that reads the catalog field.
	/// </summary>
	internal class Db2SchemaProvider : RealDbDataAccess
	{
		/// <summary>
		/// Name of the connected database, set by OpenConnection from Connection.Database and null
		/// before that. It is the only catalog this provider reports, and every schema, column, key
		/// and foreign-key record is stamped with it.
		/// </summary>
		private string catalog;

		public Db2SchemaProvider(IDataConnection conn) : base(conn)
		{
		}
		
		/// <summary>
		/// Extends the base options with two identifier-case flags read from connection properties.
		/// Either flag defaults to false when its property is absent or cannot be turned into a
		/// bool, and the upper-case flag is the one the other methods check.
		/// </summary>
		protected internal override RebuildOptions CreateRebuildOptions()
		{
			RebuildOptions options = base.CreateRebuildOptions();
			
			options.SetStoresLowercaseIdentifiers(StringUtil.ToBool(GetConnectionProperty("storeslowercaseidentifiers"), false));
			options.SetStoresUpperCaseIdentifiers(StringUtil.ToBool(GetConnectionProperty("storesuppercaseidentifiers"), false));
			
			return options;
		}

		/// <summary>
		/// Built on the first call only and cached in statementFilter, so later calls return the
		/// same object and any change made to it carries over.
		/// </summary>
		public override SchemaOptions GetStatementFilter()
		{
            if (statementFilter == null)
            {
                statementFilter = base.GetStatementFilter();
                statementFilter.requiredKeywordList = new string[] {"database", "server"};
                statementFilter.arrayPropertyLink = true;
            }

            return statementFilter;
		}

		/// <summary>
		/// Always returns exactly one catalog, the connected database name; it is null if
		/// OpenConnection has not stored one yet.
		/// </summary>
		public override CatalogInfo[] GetCatalogs()
		{
			EnsureConnected();
			
			LogMessage("Invoking getCatalogs()", InfoLevel);
			LogMessage("Single Catalog:" + catalog, InfoLevel);

			CatalogInfo[] catalogsList = new CatalogInfo[] {
				new CatalogInfo(catalog, null)
			};
			return catalogsList;
		}
		
		public override SchemaInfo[] GetSchemas(string catalogName)
		{
			EnsureConnected();

			// Upper-casing happens before the comparison below, but that comparison ignores case
			// anyway, so the step mainly affects the logged value.
			catalogName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(catalogName) : catalogName;

			LogMessage(StringUtil.Format("Invoking getSchemas({0})", catalogName), InfoLevel);
			
			// A null catalog means "any" and falls through to the lookup. A named catalog must
			// match the connected database ignoring case, otherwise the result is an empty array.
			// Example: connected to SAMPLE, "sample" lists schemas, while "OTHER" returns none.
			if (catalogName != null && !StringUtil.EqualsIgnoreCase(catalogName, this.catalog)) {
				return new SchemaInfo[0];
			}
			
			DataTable dt = Connection.GetSchema("Schemas");
			
			SchemaInfo[] schemaList = new SchemaInfo[dt.Rows.Count];
			
			for (int i = 0; i < dt.Rows.Count; i++) {
				DataRow r = dt.Rows[i];
				
				// Every schema gets the connected database as its catalog, whatever the row holds,
				// because only one catalog is ever reported.
				schemaList[i] = new SchemaInfo(this.catalog, r["TABLE_SCHEMA"] as string, null);
				
				LogMessage(StringUtil.Format("SchemaInfo Catalog:{0}, Schema:{1}", schemaList[i].GetCatalogName(), schemaList[i].GetSchemaName()), InfoLevel);
			}
			
			LogMessage("Success getSchemas. SchemaCount:" + schemaList.Length, InfoLevel);
			return schemaList;
		}
		
		/// <summary>
		/// Reads primary-key column names through the PrimaryKeys schema collection. Only the table
		/// name goes through ToValidIdentifier, so a mixed-case name is sent quoted while catalog
		/// and schema are passed as given.
		/// </summary>
		internal override ExpressionList<string> GetColumnNames(string catalog, string schema, string table)
		{
			return ReadPrimaryKeyNames(new ResultReader(Connection.GetSchema("PrimaryKeys", new string[] { catalog, schema, ToValidIdentifier(table) })), catalog, schema, table);
		}

		protected internal override TableInfo[] GetTablesOfType(string catalog, string schema, bool isTable)
		{
			// Restriction slots are catalog, schema, table name and table type; the null table
			// slot matches every table, and the type is "TABLE" or "VIEW" depending on isTable.
			ResultReader table = new ResultReader(Connection.GetSchema("Tables", new string[] { catalog, schema, null, isTable ? "TABLE" : "VIEW" }));
			return ReadTables(table, catalog, schema, isTable);
		}
		
		public override ColumnInfo[] GetColumns(string catalogName, string schemaName, string tableName)
		{
			EnsureConnected();
			
			catalogName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(catalogName) : catalogName;
			schemaName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(schemaName) : schemaName;
			tableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(tableName) : tableName;

			LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", catalogName, schemaName, tableName), InfoLevel);
			QueryParameterCollection parameters = new QueryParameterCollection();
			
			// Queries SYSCAT.COLUMNS directly and aliases TABSCHEMA to TABLE_SCHEMA.
			// BuildColumnInfo reads the returned columns by name, so the selected names and this
			// alias have to stay in step with it.
			SqlTextBuilder sb = new SqlTextBuilder("SELECT TABSCHEMA AS ")
							.Append("TABLE_SCHEMA")
							.Append(", TABNAME, COLNAME, TYPENAME, KEYSEQ, LENGTH, COLNO, SCALE, NULLS, IDENTITY FROM SYSCAT.COLUMNS WHERE ");
					
			// The schema filter is added only for a non-empty schema, so with no schema the query
			// matches the table name in every schema. Example with schema APP and table T: WHERE
			// TABSCHEMA=@TABLE_SCHEMA AND TABNAME=@TABLE_NAME ORDER BY COLNO. The catalog never
			// reaches the WHERE clause.
			if (!StringUtil.EmptyString(schemaName)) {
				parameters.Add(new QueryParameter("TABLE_SCHEMA", schemaName));
				sb.Append("TABSCHEMA=").Append("@TABLE_SCHEMA").Append(" AND ");
			}
			
			// The table name is always bound as a parameter, never concatenated, and ordering by
			// COLNO returns columns in table order.
			parameters.Add(new QueryParameter("TABLE_NAME", tableName));
			sb.Append("TABNAME=").Append("@TABLE_NAME").Append(" ORDER BY COLNO");
			
			ResultReader columnsTable = ExecuteReaderQuery(sb.ToString(), parameters);
			
			// No primary-key list is passed; BuildColumnInfo instead marks a column as a key from
			// the KEYSEQ value in its own row.
			ColumnInfo[] columns = ReadColumns(columnsTable, null, catalogName, schemaName, tableName);
			
			return columns;
		}
		
		public override ForeignKeyInfo[] GetForeignKeys(string parentCatalogName, string parentSchemaName, string parentTableName, int direction)
		{
			EnsureConnected();
			
			parentCatalogName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(parentCatalogName) : parentCatalogName;
			parentSchemaName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(parentSchemaName) : parentSchemaName;
			parentTableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(parentTableName) : parentTableName;

			LogMessage(StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", parentCatalogName, parentSchemaName, parentTableName, direction.ToString()), InfoLevel);
			
			ResultReader dt;
			// When direction is 1 the given table fills the last three of the six restriction
			// slots; for any other value it fills the first three. The remaining slots stay null
			// so they match anything.
			if (direction == 1) {
				dt = new ResultReader(Connection.GetSchema("ForeignKeys", new string[] {null, null, null, parentCatalogName, parentSchemaName, parentTableName}));
			}
			else {
				dt = new ResultReader(Connection.GetSchema("ForeignKeys", new string[] {parentCatalogName, parentSchemaName, parentTableName, null, null, null}));
			}
			
			ForeignKeyInfo[] relations = ReadForeignKeys(dt, parentSchemaName, parentTableName);
			return relations;
		}
		
		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalogName, string schemaName, string tableName)
		{
			catalogName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(catalogName) : catalogName;
			schemaName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(schemaName) : schemaName;
			tableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(tableName) : tableName;

			LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", catalogName, schemaName, tableName), InfoLevel);
			
			// Same three identifiers, after optional upper-casing, are the restrictions for the
			// PrimaryKeys collection; rows are turned into records by BuildPrimaryKeyInfo.
			ResultReader dt = new ResultReader(Connection.GetSchema("PrimaryKeys", new string[] {catalogName, schemaName, tableName}));
			
			PrimaryKeyInfo[] pk = ReadPrimaryKeys(dt, schemaName, tableName);
			return pk;
		}

		public override string BuildSqlText(SqlStatement stmt)
		{
			// Only an ALTER TABLE whose action is a rename gets DB2 syntax here, e.g. RENAME TABLE
			// old TO new with both names produced by BuildTableName. Every other statement,
			// including null, goes to the base builder.
			if (stmt != null && stmt is SqlAlterTableStatement) {
				SqlAlterTableStatement alterStatement = (SqlAlterTableStatement)stmt;
				if (alterStatement.GetAlterTableAction() is ReNameTableAction) {
					ReNameTableAction action = (ReNameTableAction)alterStatement.GetAlterTableAction();
					return StringUtil.Format("RENAME TABLE {0} TO {1}", BuildTableName(alterStatement.GetTable()), BuildTableName(action.GetNameToTable()));
				}
			}
			
			return base.BuildSqlText(stmt);
		}

		public override CacheResult AdjustResultSet(IResultSet rowset, SqlTable table, QueryContext option)
		{
			// Works on a clone so the caller's QueryContext keeps its flags when one is cleared
			// below.
			QueryContext query_option = option.Clone();

			// When option 1 is set together with flag 0x20, that flag is cleared on the copy and a
			// warning is logged instead of failing the request.
			if (query_option.HasOption(1) && query_option.HasFlag(0x20)) {
				query_option.Flags &= ~0x20;
				LogWithLogger(WarningLevel, "[" + GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
			}

			return base.AdjustResultSet(rowset, table, query_option);
		}
		
		public override void MergeTables(SqlTable table1, SqlTable table2)
		{
			// Refuses the merge with UnsupportedOperationException when IsServerVersionSupported
			// reports false, before any metadata is read.
			if (!IsServerVersionSupported()) {
				throw new UnsupportedOperationException(ErrorFormatter2.Format("The merge operation is not supported in {0} data base.", new object[] { GetProviderName() }));
			}
			
			// Column metadata is read from table2 after normalizing its name parts, so table2
			// supplies both the column list and the key columns.
			SqlTable t2 = new SqlTable(NormalizeIdentifier(table2.GetCatalog()), NormalizeIdentifier(table2.GetSchema()), NormalizeIdentifier(table2.GetName()));

			ColumnInfo[] columns = GetColumns(t2.GetCatalog(), t2.GetSchema(), t2.GetName());
			
			ExpressionList<string> colNames = new ExpressionList<string>();
			ExpressionList<int> keyIndexes = new ExpressionList<int>();
			
			for (int i = 0, len = columns.Length; i < len; i++) {
				ColumnInfo colInfo = columns[i];
				
				colNames.Add(colInfo.GetColumnName());
				
				// Key positions are indexes into the same column order, which BuildMergeIntoQuery
				// uses to decide which columns form the ON condition.
				if (colInfo.GetIsKey()) {
					keyIndexes.Add(i);
				}
			}
			
			int[] keyIdxs = new int[keyIndexes.Size()];
			for (int i = 0; i < keyIdxs.Length; i++) {
				keyIdxs[i] = keyIndexes.Get(i);
			}
			
			// table2 becomes the MERGE target (alias A) and table1 the source (alias B), so rows
			// flow from table1 into table2.
			string mergeQuery = BuildMergeIntoQuery(BuildTableName(t2), BuildTableName(table1), colNames, keyIdxs);
			
			ExecuteQueryNoResult(new SQLQuery(new SqlParser(mergeQuery, null, StatementType.UNKNOWN), 1), null, 0);
		}

		public override SqlTable CreateTempTableFrom(SqlTable tbl, SqlTable baseTbl, bool drop_if_exists, QueryContext option)
		{
			// The new table takes its name from baseTbl, normalized, while tbl is the table whose
			// definition is copied, so the two roles cross over from the parameter names.
			SqlTable t = new SqlTable(NormalizeIdentifier(baseTbl.GetCatalog()), NormalizeIdentifier(baseTbl.GetSchema()), NormalizeIdentifier(baseTbl.GetName()));
			
			string targetTableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(BuildTableName(t)) : BuildTableName(t);
			string baseTableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(BuildTableName(tbl)) : BuildTableName(tbl);
			
			// Dropping first lets the CREATE below succeed when the target name is already taken.
			if (drop_if_exists) {
				DeleteMetaElement(t);
			}
			
			// LIKE copies the column layout of the source, and INCLUDING IDENTITY COLUMN
			// ATTRIBUTES also carries over its identity column settings. The returned SqlTable
			// names the new table.
			string createMetaTemplate = "CREATE TABLE {0} LIKE {1} INCLUDING IDENTITY COLUMN ATTRIBUTES";
			ExecuteQueryNoResult(new SQLQuery(new SqlParser(StringUtil.Format(createMetaTemplate, targetTableName, baseTableName), null, StatementType.UNKNOWN), 1), null, 0);
			
			return t;
		}
		
		protected internal override void OpenConnection(bool reload)
		{
			// The base call has to come first, since Connection.Database is read only after the
			// connection is opened.
			base.OpenConnection(reload);
			
			catalog = Connection.Database;
		}
		
		protected internal override string GetProviderName()
		{
			string dbType = "DB2";
			return dbType;
		}
		
		protected internal override ProviderTypeInfo CreateDialect(string adoAssemblyName, string adoPath, ConnectionProperties<string, string> bridgeOptions)
		{
			// Parameters are not consulted; the provider type is always the IBM.Data.DB2 one.
			ProviderTypeInfo bri = ProviderTypeInfo.Create("IBM.Data.DB2");
			
			return bri;
		}
		
		protected internal override QueryModifier CreateQueryModifier()
		{
			// Both flags are passed as true, and LocateRewriter is handed this provider as its
			// parent.
			QueryModifier evtHandler = new LocateRewriter(this, true, true);
			
			return evtHandler;
		}
		
		protected internal override string BuildConnectionString(ConnectionProperties<string, string> props)
		{
			SqlTextBuilder sb = new SqlTextBuilder();
			
			string server = props.Get("server");
			// Server and port are mandatory and throw DataAccessException when null or empty;
			// database, user and password are appended only when present. Example: server dbhost,
			// port 5000, database SAMPLE gives "Server=dbhost:5000;Database=SAMPLE;". Values are
			// appended exactly as given.
			if (server == null || server.Length == 0) {
				throw new DataAccessException("DB2", "You must provide a server to connect.");
			}
			sb.Append("Server=").Append(server).Append(":");
			
			string port = props.Get("port");
			if (port == null || port.Length == 0) {
				throw new DataAccessException("DB2", "To connect please provide a value for port.");
			}
			sb.Append(port).Append(";");
			
			string database = props.Get("database");
			if (database != null && database.Length > 0) {
				sb.Append("Database=").Append(database).Append(";");
			}
			
			string user = props.Get("user");
			if (user != null && user.Length > 0) {
				sb.Append("UID=").Append(user).Append(";");
			}
			
			string password = props.Get("password");
			if (password != null && password.Length > 0) {
				sb.Append("PWD=").Append(password).Append(";");
			}
			
			return sb.ToString();
		}
		
		protected internal override ColumnInfo BuildColumnInfo(ResultReader r, ExpressionList<string> primaryKeys, string catalogName, string schemaName, string tableName)
		{
			// Column names match the SYSCAT.COLUMNS query in GetColumns. Schema and table fall
			// back to the arguments when the cell is missing.
			string schema = r.GetCellString("tabschema", schemaName);
			string table = r.GetCellString("tabname", tableName);
			string columnName = r.GetCellString("colname");
			string typeName = r.GetCellString("typename");
			string searchable = GetBooleanLiteral(-99, typeName);
			
			// Attributes are stored as alternating name and value entries: isSearchable with its
			// literal, then SystemDataType with the raw DB2 type name.
			ExpressionList<string> attributes = new ExpressionList<string>();
			attributes.Add("isSearchable");
			attributes.Add(searchable);
			attributes.Add("SystemDataType");
			attributes.Add(typeName);
			
			int dataType = MapSqlTypeToCode(typeName);
			bool isIdentity = StringUtil.ToBool(r.GetCellString("identity"), false);
			// A column counts as a key when KEYSEQ is above zero, a missing value reading as 0.
			// Length defaults to 2000 when absent.
			bool isKey = r.GetCellInt("keyseq", 0) > 0;
			int length = r.GetCellInt("length", 2000);
			
			// Catalog comes from the connected database field, not from catalogName. Nullability
			// is the NULLS cell passed through StringUtil.ToBool with false as default.
			ColumnInfo columnInfo = new ColumnInfo(r.GetCellInt("COLNO"), catalog, schema, table, columnName, dataType, 0, length, PrecisionMapper.GetPrecision(dataType, length), r.GetCellInt("scale"), false, true, false, StringUtil.ToBool(r.GetCellString("nulls"), false), false, isKey, isIdentity, null, null, attributes);
			return columnInfo;
		}
		
		protected internal override object ConvertValue(object value, int dataType, int flags)
		{
			// Wrapped values go to ConvertTimeSpan with the StoreGmtDateTime setting before any
			// type-code check.
			if (value is DataValueWrapper) {
				return ConvertTimeSpan((DataValueWrapper)value, StoreGmtDateTime);
			}
			
			// Code 3 is the code the type list gives its SMALLINT-stored BIT entry; a bool becomes
			// 1 or 0, and any non-bool value of that code drops through to the base conversion.
			if (dataType == 3) {
				if (value is bool) {
					return (bool)value ? 1 : 0;
				}
			}
			else if (dataType == 9 && value != null) {
				return value.ToString();
			}
			else if (value == null && dataType == 1) {
				return GetNullValue();
			}
			
			return base.ConvertValue(value, dataType, flags);
		}
		
		protected internal override object ReadValue(IDataReader reader, int index, int dataType)
		{
			// Code 6 is TIMESTAMP in MapSqlTypeToCode and is read with the GMT storage setting;
			// code 1, BLOB, is read as raw bytes.
			if (dataType == 6) {
				return ReadDateTime(reader, index, StoreGmtDateTime);
			}
			
			if (dataType == 1) {
				return ReadBytes(reader, index);
			}
			
			return base.ReadValue(reader, index, dataType);
		}
		
		/// <summary>
		/// Matches DB2 type names by case-insensitive prefix, so length or precision suffixes are
		/// tolerated; "DECIMAL(10,2)" gives 7 and "TIMESTAMP(6)" gives 6. Anything unmatched, such
		/// as "GRAPHIC" or "CHAR", falls to 16, the same code as character types.
		/// </summary>
		protected internal int MapSqlTypeToCode(string typeName)
		{
			if (StringUtil.StartsWithIgnoreCase(typeName, "SMALLINT")) {
				return 10;
			}
			// The "INT" prefix already covers "INTEGER"; BIGINT and SMALLINT do not start with
			// INT, so their separate checks stay correct.
			if (StringUtil.StartsWithIgnoreCase(typeName, "INT") || StringUtil.StartsWithIgnoreCase(typeName, "INTEGER")) {
				return 11;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "BIGINT")) {
				return 12;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "DECIMAL") || StringUtil.StartsWithIgnoreCase(typeName, "NUMERIC")) {
				return 7;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "DOUBLE")) {
				return 8;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "REAL") || StringUtil.StartsWithIgnoreCase(typeName, "FLOAT") || StringUtil.StartsWithIgnoreCase(typeName, "DECFLOAT")) {
				return 15;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "DATE")) {
				return 5;
			}
			// TIMESTAMP has to be tested before TIME, because "TIMESTAMP" also starts with "TIME"
			// and would otherwise map to 17.
			if (StringUtil.StartsWithIgnoreCase(typeName, "TIMESTAMP")) {
				return 6;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "TIME")) {
				return 17;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "CHARACTER") || StringUtil.StartsWithIgnoreCase(typeName, "VARCHAR") || StringUtil.StartsWithIgnoreCase(typeName, "LONG VARCHAR") || StringUtil.StartsWithIgnoreCase(typeName, "CLOB")) {
				return 16;
			}
			if (StringUtil.StartsWithIgnoreCase(typeName, "BLOB")) {
				return 1;
			}
			return 16;
		}
		
		protected internal override SpInfo BuildSpInfo(ResultReader r, string catalogName, string schemaName)
		{
			// Catalog and schema fall back to the arguments when the cells are empty; the
			// procedure type name is taken as reported.
			SpInfo spInfo = new SpInfo(r.GetCellString("procedure_catalog", catalogName), r.GetCellString("procedure_schema", schemaName), r.GetCellString("procedure_name"), r.GetCellString("procedure_type_name"), null, null);
			return spInfo;
		}
		
		protected internal override SpParameterInfo BuildSpParameterInfo(ResultReader r, string catalogName, string schemaName, string procedureName)
		{
			string procedureCatalog = r.GetCellString("procedure_catalog", catalogName);
			string procedureSchema = r.GetCellString("procedure_schema", schemaName);
			string procedure = r.GetCellString("procedure_name", procedureName);
			string columnName = r.GetCellString("column_name");
			string typeName = r.GetCellString("sql_type_name");
			// Uses MapSqlTypeName, not MapSqlTypeToCode, so parameter type codes follow a
			// different mapping from the column codes above.
			int dataType = MapSqlTypeName(typeName);
			int size = r.GetCellInt("column_size", 2000);
			int columnType = r.GetCellInt("column_type", 0);
			int position = r.GetCellInt("ordinal_position");
			
			// The display name is bracketed and prefixed with @ on the column, e.g.
			// [SAMPLE].[APP].[P1].[@ID]. Size defaults to 2000 and column type to 0 when missing.
			SpParameterInfo parameterInfo = new SpParameterInfo(position, StringUtil.Format("[{0}].[{1}].[{2}].[@{3}]", procedureCatalog, procedureSchema, procedure, columnName), procedureCatalog, procedureSchema, procedure, columnName, columnType, dataType, size, PrecisionMapper.GetPrecision(dataType, size), r.GetCellInt("numeric_scale"), false, false, GetDataTypeName2(dataType), null, null);
			return parameterInfo;
		}
		
		/// <summary>
		/// Static, so the driver's BLOB null object found by GetNullValue is cached once for every
		/// instance in the process.
		/// </summary>
		private static object nullObj = null;

		/// <summary>
		/// Wraps a name in double quotes only when it is neither empty, already quoted, nor all
		/// upper-case. Example: "Orders" becomes "\"Orders\"", while "ORDERS" and an empty or null
		/// name are returned unchanged.
		/// </summary>
		private string ToValidIdentifier(string s)
		{
			if (StringUtil.EmptyString(s) || s.StartsWith("\"") || s.ToUpper().Equals(s)) {
				return s;
			}
			
			s = "\"" + s + "\"";
			return s;
		}
		
		protected internal override string GetIdentitySql(string columnName, string catalog, string schema, string table)
		{
			string tableName = BuildTableName(new SqlTable(catalog, schema, table));
			tableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(tableName) : tableName;
			columnName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(columnName) : columnName;
			
			// Builds a MAX query with the column as its own alias, e.g. SELECT MAX(ID) AS ID FROM
			// APP.T, with names upper-cased first when the option is on.
			string query = StringUtil.Format("SELECT MAX({0}) AS {1} FROM {2}", columnName, columnName, tableName);

			return query;
		}

		public static bool IsDb2ProviderName(string connStr)
		{
			// Both prefixes are needed because "IBM.Data.DB2" does not start with "db2"; empty or
			// null input never matches.
			bool isMatch = !StringUtil.EmptyString(connStr) && (StringUtil.StartsWithIgnoreCase(connStr, "db2") || StringUtil.StartsWithIgnoreCase(connStr, "IBM.Data.DB2"));
			return isMatch;
		}

		/// <summary>
		/// Entries are added in a fixed order. CLOB and BLOB each appear twice: a bare form with
		/// precision 1024 * 1024 = 1,048,576 and no size parameter, and a sized form up to
		/// int.MaxValue with a length placeholder. SMALLINT also appears twice, under codes 3 and
		/// 10 with different native types.
		/// </summary>
		protected internal override ColumnItem BuildTypeInfoList()
		{
			ColumnItem extendedTypes = new ColumnItem();

			TypeInfo edt = new TypeInfo();

			edt.Name ="VARCHAR";
			edt.SqlDataType = 16;
			edt.Precision = 4000;
			edt.CreateParameters = "VARCHAR({0})";
			edt.CreateParameterNames = "length";

			edt.NativeType = "VARCHAR";
			edt.IsLength = false;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "CLOB";
			edt.SqlDataType = 16;
			edt.Precision = 1024 * 1024;
			edt.CreateParameters = "CLOB";
			edt.CreateParameterNames = null;
			edt.NativeType = "VARCHAR";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "CLOB";
			edt.SqlDataType = 16;
			edt.Precision = int.MaxValue;
			edt.CreateParameters = "CLOB({0})";
			edt.CreateParameterNames = "length";
			edt.NativeType = "VARCHAR";
			edt.IsLength = false;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "SMALLINT";
			edt.SqlDataType = 3;
			edt.Precision = 5;
			edt.CreateParameters = "SMALLINT";
			edt.CreateParameterNames = null;
			edt.NativeType = "BIT";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "BLOB";
			edt.SqlDataType = 1;
			edt.Precision = 1024 * 1024;
			edt.CreateParameters = "BLOB";
			edt.CreateParameterNames = null;
			
			edt.NativeType = "BINARY";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "BLOB";
			edt.SqlDataType = 1;
			edt.Precision = int.MaxValue;
			edt.CreateParameters = "BLOB({0})";
			edt.CreateParameterNames = "length";
			edt.NativeType = "BINARY";
			edt.IsLength = false;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "BIGINT";
			edt.SqlDataType = 12;
			edt.Precision = 20;
			edt.CreateParameters = "BIGINT";
			edt.CreateParameterNames = null;
			edt.NativeType = "BIGINT";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "INT";
			edt.SqlDataType = 11;
			edt.Precision = 10;
			edt.CreateParameters = "INT";
			edt.CreateParameterNames = null;
			edt.NativeType = "INTEGER";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "SMALLINT";
			edt.SqlDataType = 10;
			edt.Precision = 5;
			edt.CreateParameters = "SMALLINT";
			edt.CreateParameterNames = null;
			edt.NativeType = "SMALLINT";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "REAL";
			edt.SqlDataType = 15;
			edt.Precision = 24;
			edt.CreateParameters = "REAL";
			edt.CreateParameterNames = null;
			edt.NativeType = "FLOAT";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "DOUBLE";
			edt.SqlDataType = 8;
			edt.Precision = 53;
			edt.CreateParameters = "DOUBLE";
			edt.CreateParameterNames = null;
			edt.NativeType = "DOUBLE";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "DECIMAL";
			edt.SqlDataType = 7;
			edt.Precision = 31;
			// DECIMAL is the only entry with two create parameters, precision and scale, and with
			// MinPrecision and Scale set, to "31" and "0".
			edt.CreateParameters = "DECIMAL({0}, {1})";
			edt.CreateParameterNames = "precision, scale";
			edt.NativeType = "DECIMAL";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = false;
			edt.MinPrecision = "31";
			edt.Scale = "0";

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "DATE";
			edt.SqlDataType = 5;
			edt.Precision = 10;
			edt.CreateParameters = "DATE";
			edt.CreateParameterNames = null;
			edt.NativeType = "DATE";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "TIME";
			edt.SqlDataType = 17;
			edt.Precision = 8;
			edt.CreateParameters = "TIME";
			edt.CreateParameterNames = null;
			edt.NativeType = "TIME";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			edt.Name = "TIMESTAMP";
			edt.SqlDataType = 6;
			edt.Precision = 32;
			edt.CreateParameters = "TIMESTAMP";
			edt.CreateParameterNames = null;
			edt.NativeType = "TIMESTAMP";
			edt.IsLength = true;
			edt.IsTypeRequiresSize = true;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			edt = new TypeInfo();
			// Code 9 is stored as a 36-character VARCHAR; its create template has a placeholder
			// but no parameter names.
			edt.Name = "VARCHAR(36)";
			edt.SqlDataType = 9;
			edt.Precision = 36;
			edt.CreateParameters = "VARCHAR({0})";
			edt.CreateParameterNames = null;
			edt.NativeType = "UUID";
			edt.IsLength = false;
			edt.IsTypeRequiresSize = false;
			edt.MinPrecision = null;
			edt.Scale = null;

			extendedTypes.Add(edt);

			return extendedTypes;
		}
		
		protected internal override ForeignKeyInfo BuildForeignKeyInfo(ResultReader r, string parentSchemaName, string parentTableName)
		{
			// Both the primary and the foreign side get the connected database as catalog; every
			// other value comes from the row, and the parent arguments are not read.
			ForeignKeyInfo fkInfo = new ForeignKeyInfo(r.NumericCellValue("KEY_SEQ"), 
			                                           this.catalog,
			                                           r.GetCellString("PKTABLE_SCHEMA"),
			                                           r.GetCellString("PKTABLE_NAME"),
			                                           r.GetCellString("PKCOLUMN_NAME"),
			                                           this.catalog,
			                                           r.GetCellString("FKTABLE_SCHEMA"),
			                                           r.GetCellString("FKTABLE_NAME"),
			                                           r.GetCellString("FKCOLUMN_NAME"),
			                                           r.GetCellString("PK_NAME"),
			                                           r.GetCellString("FK_NAME"),
			                                           r.GetCellInt("DEFERRABILITY"),
			                                           null);
			return fkInfo;
		}
		
		protected internal override PrimaryKeyInfo BuildPrimaryKeyInfo(ResultReader r, string parentSchemaName, string parentTableName)
		{			
			// Catalog again comes from the connected database; the parent schema and table
			// arguments are not used, only the row's own cells.
			PrimaryKeyInfo primaryKeyInfo = new PrimaryKeyInfo(r.NumericCellValue("KEY_SEQ"), 
			                                                   r.GetCellString("PK_NAME"), 
			                                                   this.catalog,
			                                                   r.GetCellString("TABLE_SCHEMA"),
			                                                   r.GetCellString("TABLE_NAME"),
			                                                   r.GetCellString("COLUMN_NAME"),
			                                                   null);
			return primaryKeyInfo;
		}
		
		private void DeleteMetaElement(SqlTable table)
		{
			string transformedTableName = BuildTableName(table);
			transformedTableName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(transformedTableName) : transformedTableName;
			
			SqlTextBuilder query = new SqlTextBuilder();
			
			// The DROP runs inside a compound block whose CONTINUE handler has an empty body, so a
			// condition raised with SQLSTATE 42704 lets the block finish instead of failing. {0}
			// sits inside the quoted EXECUTE IMMEDIATE text and is filled by StringUtil.Format
			// below.
			query.Append("BEGIN\n");
			query.Append("  DECLARE CONTINUE HANDLER FOR SQLSTATE '42704'\n");
			query.Append("  BEGIN END;\n");
			query.Append("  EXECUTE IMMEDIATE 'DROP TABLE {0}';\n");
			query.Append("END\n");
			
			string blockWrappedQuery = StringUtil.Format(query.ToString(), transformedTableName);
			
			SQLQuery q = new SQLQuery(new SqlParser(blockWrappedQuery, null, StatementType.UNKNOWN), 1);
			ExecuteQueryNoResult(q, new QueryParameterCollection(), 0);
		}
		
		private string BuildMergeIntoQuery(string table1, string table2, ExpressionList<string> colNames, int[] keyIdxs)
		{
			// table1 is the MERGE target and table2 the source; every column name is upper-cased
			// the same way before quoting so both sides agree.
			table1 = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(table1) : table1;
			table2 = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(table2) : table2;
			
			SqlTextBuilder condition = new SqlTextBuilder();
			SqlTextBuilder updateStr = new SqlTextBuilder();
			SqlTextBuilder columns = new SqlTextBuilder();
			SqlTextBuilder values = new SqlTextBuilder();

			for (int i = 0; i < colNames.Size(); i++) {
				
				string colName = colNames.Get(i);
				colName = rebuildOptions.GetStoresUpperCaseIdentifiers() ? StringUtil.ToUpper(colName) : colName;
				
				if (columns.Length() > 0) {
					columns.Append(",");
				}
				
				columns.Append(QuoteIdentifier(colName));
				
				bool keyColumn = false;
				
				// A column whose index appears in keyIdxs joins the ON condition and is left out
				// of the UPDATE SET list, so key values are never rewritten on a match.
				for (int j = 0; j < keyIdxs.Length; j++) {
					if (keyIdxs[j] == i) {
						keyColumn = true;
						
						if (condition.Length() > 0) {
							condition.Append(" AND ");
						}
						
						condition.Append("A.").Append(QuoteIdentifier(colName)).Append("=B.").Append(QuoteIdentifier(colName));
						break;
					}
				}
				
				if (!keyColumn) {
					if (updateStr.Length() > 0) {
						updateStr.Append(",");
					}
					updateStr.Append("A.").Append(QuoteIdentifier(colName)).Append("=B.").Append(QuoteIdentifier(colName));
				}
				
				if (values.Length() > 0) {
					values.Append(",");
				}
				
				values.Append("B.").Append(QuoteIdentifier(colName));
			}
			
			// Example with key ID and column NAME: MERGE INTO T A USING S B ON (A.ID=B.ID) WHEN
			// MATCHED THEN UPDATE SET A.NAME=B.NAME WHEN NOT MATCHED THEN INSERT (ID,NAME) VALUES
			// (B.ID,B.NAME), each name passed through QuoteIdentifier. When every column is a key
			// the UPDATE clause is omitted.
			string[] arguments = new string[] {
				"MERGE INTO ",
				table1,
				" A USING ",
				table2,
				" B ON (",
				condition.ToString(),
				")",
				(updateStr.Length() > 0 ? " WHEN MATCHED THEN UPDATE SET " + updateStr.ToString() : ""),
				" WHEN NOT MATCHED THEN INSERT (",
				columns.ToString(),
				") VALUES (",
				values.ToString(),
				")"
			};
			
			string query = string.Concat(arguments);
			return query;
		}
		
		private object GetNullValue()
		{
			// Looked up only while the cache is empty and a connection exists; the DB2Blob type is
			// taken from the connection's own assembly by reflection. Any failure is logged and
			// rethrown as a plain Exception.
			if (nullObj == null && Connection != null) {
				try {
					nullObj = Connection.GetType().Assembly.GetType("IBM.Data.DB2Types.DB2Blob").GetField("Null").GetValue(null);
				} catch (System.Exception) {
					LogMessage("Getting the DB2 Binrary Null object is failed.", ErrorLevel);
					throw new System.Exception("Getting the DB2 Binrary Null object is failed.");
				}
			}
			
			return nullObj;
		}
		
		/// <summary>
		/// Rewrites INDEXOF(a, b) into LOCATE(b, a) - 1, wherever it appears. The swap makes the
		/// searched-for value LOCATE's first argument, and subtracting 1 turns LOCATE's 1-based
		/// position into a 0-based one.
		/// </summary>
		private sealed class LocateRewriter : QueryModifier {
			
			public LocateRewriter(RealDbDataAccess parent, bool whenSyncMeta, bool whenSyncDML) : base(parent, whenSyncMeta, whenSyncDML) {
				
			}
			
			protected override SqlExpression Visit(SqlExpression @object) {
				if (@object is SqlFormulaColumn) {
					SqlFormulaColumn formulaColumn = (SqlFormulaColumn) @object;
					
					if (StringUtil.EqualsIgnoreCase(formulaColumn.GetColumnName(), "INDEXOF")) {
						SqlCollection<SqlExpression> prms = formulaColumn.GetParameters();
						
						SqlExpression prm1 = prms.Get(0);
						SqlExpression prm2 = prms.Get(1);
						
						// The two arguments are swapped in place in the original parameter
						// collection, which the new LOCATE column then reuses; the alias and OVER
						// clause are carried over.
						prms.Set(0, prm2);
						prms.Set(1, prm1);
						
						SqlFormulaColumn functionColumn = new SqlFormulaColumn("LOCATE", formulaColumn.GetAlias(), prms, formulaColumn.HasAlias(), formulaColumn.GetOverClause());
						SqlExpression ex = new SqlOperationExpression(SqlOperationType.MINUS, functionColumn, new SqlValueExpression(SqlValueType.NUMBER, "1"));
						
						return ex;
					}
				}
				
				return base.Visit(@object);
			}
			
			/// <summary>
			/// Same rewrite for formulas in column position; the subtraction is wrapped in an
			/// SqlOperationColumn because this overload must return a column, not an expression.
			/// </summary>
			protected override SqlColumn Visit(SqlColumn column) {				
				if (column is SqlFormulaColumn) {
					SqlFormulaColumn formulaColumn = (SqlFormulaColumn) column;
					
					if (StringUtil.EqualsIgnoreCase(formulaColumn.GetColumnName(), "INDEXOF")) {
						SqlCollection<SqlExpression> prms = formulaColumn.GetParameters();
						
						SqlExpression prm1 = prms.Get(0);
						SqlExpression prm2 = prms.Get(1);
						
						prms.Set(0, prm2);
						prms.Set(1, prm1);
						
						SqlFormulaColumn functionColumn = new SqlFormulaColumn("LOCATE", formulaColumn.GetAlias(), prms, formulaColumn.HasAlias(), formulaColumn.GetOverClause());
						SqlColumn returnColumn = new SqlOperationColumn(new SqlOperationExpression(SqlOperationType.MINUS, functionColumn, new SqlValueExpression(SqlValueType.NUMBER, "1")));
						
						return returnColumn;
					}
				}
				
				return base.Visit(column);
			}
		}
	}
}
