/*
 * Implements the PostgreSQL side of a metadata and data-access driver built on RealDbDataAccess.
 * It builds the connection string and opens the connection, recording the database name and
 * whether the one-statement merge is available. It answers catalog, schema, procedure, parameter,
 * column and key requests by querying information_schema and pg_catalog, then passes each reader
 * to the matching base Read* method. GetColumns asks GetColumnNames for primary-key column names
 * before it reads the column schema. MergeTables and CreateTempTableFrom write data, and the type
 * mapping, value conversion and type table link PostgreSQL type names to the numeric type codes
 * used here.
 */
using EvdeFen.Sql;
using EvdeFen.Cache;
using ProviderMetadata;
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace ProviderMetadata
{
	/// <summary>
	/// Overrides RealDbDataAccess members. Its only state is B and O, and OpenConnection is the
	/// only method here that assigns them, so the catalog-returning methods depend on that call
	/// having run.
	/// </summary>
	internal class PostgreSqlCatalogDriver : RealDbDataAccess
	{
		/// <summary>The database (the catalog) of the open connection.</summary>
		private string B;

		/// <summary>Whether the server takes the one-statement merge (INSERT ... ON CONFLICT).</summary>
		private bool O;

		public PostgreSqlCatalogDriver(IDataConnection connection) : base(connection)
		{
		}

		/// <summary>
		/// Takes the base filter, stores it in statementFilter, assigns the array of the two words
		/// "database" and "server" to d, sets aur, and returns statementFilter.
		/// </summary>
		public override SchemaOptions GetStatementFilter()
		{
			this.statementFilter = base.GetStatementFilter();
			SchemaOptions result=this.statementFilter;
			result.d = new string[]
			{
				"database",
				"server"
			};
			this.statementFilter.aur = true;
			return this.statementFilter;
		}

		/// <summary>
		/// No query runs here. The result is always a single catalog built from B with a null
		/// second argument.
		/// </summary>
		public override CatalogInfo[] GetCatalogs()
		{
			this.EnsureConnected();
			this.LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);
			this.LogMessage("Single Catalog:" + this.B, RealDbDataAccess.InfoLevel);
			return new CatalogInfo[]
			{
				new CatalogInfo(this.B, null)
			};
		}

		public override SchemaInfo[] GetSchemas(string catalog)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getSchemas({0})", new string[]
			{
				catalog
			}), RealDbDataAccess.InfoLevel);
			// The catalog argument is not part of the SQL. It is handed to ReadSchemas together
			// with rows whose columns are aliased TABLE_CATALOG and TABLE_SCHEMA.
			return this.ReadSchemas(this.ExecuteReaderQuery("select catalog_name as TABLE_CATALOG, schema_name as TABLE_SCHEMA from information_schema.schemata", null), catalog);
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getProcedures({0}, {1})", new string[]
			{
				catalog,
				schema
			}), RealDbDataAccess.InfoLevel);
			// Lists every function in pg_proc together with its namespace. Remarks come from
			// pg_description through left joins, so a function without a description still appears
			// with a null REMARKS. The catalog is the literal NULL and routine_type is always
			// 'Function'.
			string text = "SELECT NULL AS specific_catalog, n.nspname AS specific_schema, p.proname AS specific_name, d.description AS REMARKS, 'Function' AS routine_type  FROM pg_catalog.pg_namespace n, pg_catalog.pg_proc p  LEFT JOIN pg_catalog.pg_description d ON (p.oid=d.objoid)  LEFT JOIN pg_catalog.pg_class c ON (d.classoid=c.oid AND c.relname='pg_proc')  LEFT JOIN pg_catalog.pg_namespace pn ON (c.relnamespace=pn.oid AND pn.nspname='pg_catalog')  WHERE p.pronamespace=n.oid ";
			if (!string.IsNullOrEmpty(schema))
			{
				// The escaped schema is compared with LIKE, not =. The procedure argument never
				// reaches the SQL and goes only to ReadProcedures.
				text = text + " AND n.nspname LIKE '" + this.EscapeSqlString(schema) + "' ";
			}
			text += " ORDER BY specific_schema, specific_name ";
			return this.ReadProcedures(this.ExecuteReaderQuery(text, null), catalog, schema, procedure);
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getProcedureParameters({0}, {1}, {2})", new string[]
			{
				catalog,
				schema,
				procedure
			}), RealDbDataAccess.InfoLevel);
			// Joins parameters to routines on specific_name and reports routine_name under the
			// alias specific_name. The rows therefore carry the routine's plain name for matching.
			string text = "select information_schema.PARAMETERS.ordinal_position as ordinal_position, information_schema.PARAMETERS.specific_catalog as specific_catalog, information_schema.PARAMETERS.specific_schema as specific_schema, information_schema.PARAMETERS.parameter_mode as parameter_mode, information_schema.PARAMETERS.parameter_name as parameter_name, information_schema.PARAMETERS.data_type as data_type, information_schema.routines.routine_name as specific_name from information_schema.PARAMETERS LEFT OUTER JOIN information_schema.routines ON information_schema.PARAMETERS.specific_name = information_schema.routines.specific_name Where information_schema.PARAMETERS.specific_catalog = @catalog";
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			// The @catalog parameter is bound to B, the connection's database, whatever catalog
			// the caller passed in.
			queryParameterCollection.Add(new QueryParameter("catalog", this.B));
			bool flag = !StringUtil.BH(schema);
			if (flag)
			{
				// Both the schema filter and the procedure filter use bound parameters with LIKE.
				// Each one is added only when StringUtil.BH returns false for its argument.
				text += " AND information_schema.PARAMETERS.specific_schema LIKE @schema ";
				queryParameterCollection.Add(new QueryParameter("schema", schema));
			}
			flag = !StringUtil.BH(procedure);
			if (flag)
			{
				text += " AND information_schema.routines.routine_name LIKE @procedure ";
				queryParameterCollection.Add(new QueryParameter("procedure", procedure));
			}
			return this.ReadProcedureParameters(this.ExecuteReaderQuery(text, queryParameterCollection), catalog, schema, procedure);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", new string[]
			{
				catalog,
				schema,
				table
			}), RealDbDataAccess.InfoLevel);
			// Fetches the primary-key column names before the column schema and passes them to
			// ReadColumns alongside the column rows.
			ExpressionList<string> result = this.GetColumnNames(catalog, schema, table);
			return this.ReadColumns(new ResultReader(this.Connection.GetSchema("Columns", new string[]
			{
				catalog,
				schema,
				table
			})), result, catalog, schema, table);
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", new string[]
			{
				catalog,
				schema,
				table
			}), RealDbDataAccess.InfoLevel);
			// Builds the optional filter. The first condition added is prefixed with " WHERE " and
			// a later one with " AND ". For example, schema public and table orders give " WHERE
			// n.nspname='public' AND ct.relname='orders'".
			SqlTextBuilder filter = new SqlTextBuilder();
			bool flag = !StringUtil.BH(schema);
			if (flag)
			{
				bool flag2 = filter.I() > 0;
				if (flag2)
				{
					filter.sK(" AND ");
				}
				else
				{
					filter.sK(" WHERE ");
				}
				filter.sK("n.nspname='").sK(this.EscapeSqlString(schema)).sK("'");
			}
			flag = !StringUtil.BH(table);
			if (flag)
			{
				bool flag2 = filter.I() > 0;
				if (flag2)
				{
					filter.sK(" AND ");
				}
				else
				{
					filter.sK(" WHERE ");
				}
				filter.sK("ct.relname='").sK(this.EscapeSqlString(table)).sK("'");
			}
			SqlTextBuilder query = new SqlTextBuilder();
			query.sK("SELECT ");
			query.sK("       result.TABLE_CAT, ");
			query.sK("       result.TABLE_SCHEM, ");
			query.sK("       result.TABLE_NAME, ");
			query.sK("       result.COLUMN_NAME, ");
			query.sK("       result.KEY_SEQ, ");
			query.sK("       result.PK_NAME ");
			query.sK("FROM ");
			query.sK(" (");
			// The catalog column is written into the SQL as the escaped literal B, because the
			// pg_catalog tables queried here supply no catalog value.
			query.sK("SELECT '").sK(this.EscapeSqlString(this.B)).sK("' AS TABLE_CAT, n.nspname AS TABLE_SCHEM, ");
			query.sK("  ct.relname AS TABLE_NAME, a.attname AS COLUMN_NAME, ");
			// information_schema._pg_expandarray turns the index key vector into rows of (x, n),
			// where x is a column number and n is its 1-based position. The inner select therefore
			// yields one row per attribute and key position.
			query.sK("  (information_schema._pg_expandarray(i.indkey)).n AS KEY_SEQ, ci.relname AS PK_NAME, ");
			query.sK("  information_schema._pg_expandarray(i.indkey) AS KEYS, a.attnum AS A_ATTNUM ");
			query.sK("FROM pg_catalog.pg_class ct ");
			query.sK("  JOIN pg_catalog.pg_attribute a ON (ct.oid = a.attrelid) ");
			query.sK("  JOIN pg_catalog.pg_namespace n ON (ct.relnamespace = n.oid) ");
			query.sK("  JOIN pg_catalog.pg_index i ON ( a.attrelid = i.indrelid) ");
			query.sK("  JOIN pg_catalog.pg_class ci ON (ci.oid = i.indexrelid) ");
			query.sK(filter);
			query.sK(" AND i.indisprimary ");
			query.sK(" ) result ");
			query.sK(" where ");
			// Keeps only the rows where the attribute is the key column at that position. This
			// leaves one row per primary-key column, with KEY_SEQ giving its order.
			query.sK(" result.A_ATTNUM = (result.KEYS).x ");
			query.sK(" ORDER BY result.table_name, result.pk_name, result.key_seq");
			return this.ReadPrimaryKeys(this.ExecuteReaderQuery(query.ToString(), new QueryParameterCollection()), catalog, schema);
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int mode)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getForeignKeys({0}, {1}, {2}, {3})", new string[]
			{
				catalog,
				schema,
				table,
				string.Concat(mode)
			}), RealDbDataAccess.InfoLevel);
			SqlTextBuilder query = new SqlTextBuilder();
			// 32 is the value used for the series length when the max_index_keys setting returns
			// no row.
			int num = 32;
			ResultReader reader = this.ExecuteReaderQuery("SELECT setting FROM pg_catalog.pg_settings WHERE name='max_index_keys'", new QueryParameterCollection());
			bool flag = reader.S();
			if (flag)
			{
				num = reader.Y("setting");
			}
			reader.P();
			// generate_series(1, num) pairs con.confkey[pos.n] with con.conkey[pos.n] for each
			// position up to num. Positions past a key's length find no matching attnum, so each
			// referencing and referenced column pair gives one row with KEY_SEQ set to its
			// position. The CASE expressions map the stored update and delete action letters to
			// numbers. DEFERRABILITY is 5 for deferrable and initially deferred, 6 for deferrable
			// only, and 7 otherwise.
			query.sK("SELECT NULL::text AS PKTABLE_CAT, pkn.nspname AS PKTABLE_SCHEM, pkc.relname AS PKTABLE_NAME, pka.attname AS PKCOLUMN_NAME, NULL::text AS FKTABLE_CAT, fkn.nspname AS FKTABLE_SCHEM, fkc.relname AS FKTABLE_NAME, fka.attname AS FKCOLUMN_NAME, pos.n AS KEY_SEQ, CASE con.confupdtype  WHEN 'c' THEN 0 WHEN 'n' THEN 2 WHEN 'd' THEN 4 WHEN 'r' THEN 1 WHEN 'p' THEN 1 WHEN 'a' THEN 3 ELSE NULL END AS UPDATE_RULE, CASE con.confdeltype  WHEN 'c' THEN 0 WHEN 'n' THEN 2 WHEN 'd' THEN 4 WHEN 'r' THEN 1 WHEN 'p' THEN 1 WHEN 'a' THEN 3 ELSE NULL END AS DELETE_RULE, con.conname AS FK_NAME, pkic.relname AS PK_NAME, CASE  WHEN con.condeferrable AND con.condeferred THEN 5 WHEN con.condeferrable THEN 6 ELSE 7 END AS DEFERRABILITY  FROM  pg_catalog.pg_namespace pkn, pg_catalog.pg_class pkc, pg_catalog.pg_attribute pka,  pg_catalog.pg_namespace fkn, pg_catalog.pg_class fkc, pg_catalog.pg_attribute fka,  pg_catalog.pg_constraint con,  pg_catalog.generate_series(1, ").sK(num).sK(") pos(n),  pg_catalog.pg_class pkic");
			// When GetServerVersion().S is below 9, pg_depend is added to the FROM list. The
			// branch at the later check then uses it to link the constraint to its referenced
			// index.
			flag = this.GetServerVersion().S < 9;
			if (flag)
			{
				query.sK(", pg_catalog.pg_depend dep ");
			}
			query.sK(" WHERE pkn.oid = pkc.relnamespace AND pkc.oid = pka.attrelid AND pka.attnum = con.confkey[pos.n] AND con.confrelid = pkc.oid  AND fkn.oid = fkc.relnamespace AND fkc.oid = fka.attrelid AND fka.attnum = con.conkey[pos.n] AND con.conrelid = fkc.oid  AND con.contype = 'f' ");
			// From S 11 on, relkind 'I' is accepted alongside 'i', so partitioned indexes also
			// count as the referenced key index.
			flag = this.GetServerVersion().S >= 11;
			if (flag)
			{
				query.sK("AND (pkic.relkind = 'i' OR pkic.relkind = 'I')");
			}
			else
			{
				query.sK("AND pkic.relkind = 'i' ");
			}
			// For S 9 and above, con.conindid names the referenced index directly. Below 9, the
			// pg_depend join links the constraint to the index instead.
			flag = this.GetServerVersion().S >= 9;
			if (flag)
			{
				query.sK(" AND pkic.oid = con.conindid ");
			}
			else
			{
				query.sK(" AND con.oid = dep.objid AND pkic.oid = dep.refobjid AND dep.classid = 'pg_constraint'::regclass::oid AND dep.refclassid = 'pg_class'::regclass::oid ");
			}
			// With mode 2, the schema and table filter the referenced (primary key) side and rows
			// are ordered by the referencing side. Any other mode filters the referencing (foreign
			// key) side and orders by the referenced side.
			flag = mode == 2;
			if (flag)
			{
				flag = !StringUtil.BH(schema);
				if (flag)
				{
					query.sK(" AND pkn.nspname = '").sK(this.EscapeSqlString(schema)).sK("'");
				}
				flag = !StringUtil.BH(table);
				if (flag)
				{
					query.sK(" AND pkc.relname = '").sK(this.EscapeSqlString(table)).sK("'");
				}
				query.sK(" ORDER BY fkn.nspname,fkc.relname,con.conname,pos.n");
			}
			else
			{
				flag = !StringUtil.BH(schema);
				if (flag)
				{
					query.sK(" AND fkn.nspname = '").sK(this.EscapeSqlString(schema)).sK("'");
				}
				flag = !StringUtil.BH(table);
				if (flag)
				{
					query.sK(" AND fkc.relname = '").sK(this.EscapeSqlString(table)).sK("'");
				}
				query.sK(" ORDER BY pkn.nspname,pkc.relname, con.conname,pos.n");
			}
			// The UPDATE_RULE and DELETE_RULE columns are selected, but BuildForeignKeyInfo does
			// not read them.
			return this.ReadForeignKeys(this.ExecuteReaderQuery(query.ToString(), new QueryParameterCollection()), catalog, schema);
		}

		/// <summary>
		/// Returns an empty list without connecting when StringUtil.BH(table) is true. Otherwise it
		/// queries the primary-key columns of that table, in key order.
		/// </summary>
		internal override ExpressionList<string> GetColumnNames(string catalog, string schema, string table)
		{
			this.LogMessage(StringUtil.Format("Invoking getPrimaryKeys({0}, {1}, {2})", new string[]
			{
				catalog,
				schema,
				table
			}), RealDbDataAccess.InfoLevel);
			ExpressionList<string> result = new ExpressionList<string>();
			bool flag = StringUtil.BH(table);
			ExpressionList<string> result2;
			if (flag)
			{
				result2 = result;
			}
			else
			{
				this.EnsureConnected();
				// The condition "(n.nspname=@schema or @schema is null)" lets a null schema match
				// any schema. The table name must match exactly.
				string pquery = "SELECT n.nspname AS TABLE_SCHEM,   ct.relname AS TABLE_NAME, a.attname AS COLUMN_NAME,   (i.keys).n AS KEY_SEQ, ci.relname AS PK_NAME FROM pg_catalog.pg_class ct   JOIN pg_catalog.pg_attribute a ON (ct.oid = a.attrelid)   JOIN pg_catalog.pg_namespace n ON (ct.relnamespace = n.oid)   JOIN (SELECT i.indexrelid, i.indrelid, i.indisprimary,              information_schema._pg_expandarray(i.indkey) AS keys         FROM pg_catalog.pg_index i) i     ON (a.attnum = (i.keys).x AND a.attrelid = i.indrelid)   JOIN pg_catalog.pg_class ci ON (ci.oid = i.indexrelid) WHERE true  AND (n.nspname=@schema or @schema is null)  AND ct.relname = @table  AND i.indisprimary  ORDER BY table_name, pk_name, key_seq";
				ResultReader reader = null;
				QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
				queryParameterCollection.Add(new QueryParameter("schema", schema));
				queryParameterCollection.Add(new QueryParameter("table", table));
				try
				{
					reader = this.ExecuteReaderQuery(pquery, queryParameterCollection);
				}
				catch (Exception ex)
				{
					// Only the execution step is wrapped. A failure while executing becomes a
					// DataAccessException tagged "GetPrimaryKeysMetaData" that carries the
					// formatted message of the original exception.
					throw new DataAccessException("GetPrimaryKeysMetaData", ExceptionFormatter.GetMessage(ex));
				}
				// ReadPrimaryKeyNames reads the rows and then closes the reader.
				result2 = this.ReadPrimaryKeyNames(reader, catalog, schema, table);
			}
			return result2;
		}

		public override CacheResult AdjustResultSet(IResultSet prev, SqlTable table, QueryContext mode)
		{
			// All later checks and the base call use context, the value returned by mode.h(),
			// rather than mode itself.
			QueryContext context = mode.h();
			bool flag = context.m(1);
			if (flag)
			{
				flag = context.k(32);
				if (flag)
				{
					// -33 is ~32, so only the bit with value 32 is cleared. For example, y = 33
					// becomes 1.
					context.y &= -33;
					this.LogWithLogger(RealDbDataAccess.WarningLevel, "[" + this.GetUserConnectionId() + "|Q-Id]\t[SQL |Cache ] ", "The column data type alteration is disabled.", null);
				}
			}
			return base.AdjustResultSet(prev, table, context);
		}

		/// <summary>
		/// Normalizes the target's catalog, schema and name, then uses O to choose between the
		/// dialect merge and the two-statement fallback. Either result runs as one SQL string of
		/// StatementType.UNKNOWN.
		/// </summary>
		public override void MergeTables(SqlTable sourceTable, SqlTable targetTable)
		{
			SqlTable sqlTable = new SqlTable(this.NormalizeIdentifier(targetTable.GetCatalog()), this.NormalizeIdentifier(targetTable.GetSchema()), this.NormalizeIdentifier(targetTable.GetName()));
			string query;
			bool o = this.O;
			if (o)
			{
				query = this.BuildMergeSql(sourceTable, sqlTable);
			}
			else
			{
				// In the fallback the UPDATE comes before the INSERT. The UPDATE therefore never
				// matches the rows the INSERT is about to add.
				query = this.BuildUpdateInsertSql(sourceTable, sqlTable);
			}
			this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(query, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
		}

		/// <summary>
		/// Creates a table named after the normalized table argument, with the structure of
		/// targetTable copied through CREATE TABLE ... (LIKE ... INCLUDING ALL).
		/// </summary>
		public override SqlTable CreateTempTableFrom(SqlTable targetTable, SqlTable table, bool overwrite, QueryContext mode)
		{
			SqlTable sqlTable = new SqlTable(this.NormalizeIdentifier(table.GetCatalog()), this.NormalizeIdentifier(table.GetSchema()), this.NormalizeIdentifier(table.GetName()));
			string tableRef = this.BuildTableName(sqlTable);
			string tableRef2 = this.BuildTableName(targetTable);
			// With overwrite, any existing table of that name is dropped first; IF EXISTS makes
			// the drop succeed when there is none. Without overwrite, an existing table makes the
			// CREATE fail.
			bool flag = overwrite;
			if (flag)
			{
				string query = StringUtil.Format("DROP TABLE IF EXISTS {0};\n", new string[]
				{
					tableRef
				});
				this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(query, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			}
			string query2 = StringUtil.Format("CREATE TABLE {0} ( LIKE {1} INCLUDING ALL);", new string[]
			{
				tableRef,
				tableRef2
			});
			this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(query2, null, EvdeFen.Sql.StatementType.UNKNOWN), 1), null, 0);
			return sqlTable;
		}

		protected internal override string GetProviderName()
		{
			return "OfficialPostgreSQL";
		}

		protected internal override ProviderTypeInfo CreateDialect(string text, string db, ConnectionProperties<string, string> settings)
		{
			// Returns the same value for any arguments.
			return ProviderTypeInfo.E("Npgsql");
		}

		protected internal override void OpenConnection(bool execution)
		{
			base.OpenConnection(execution);
			// B is taken from the opened connection, so the catalog is the database the connection
			// actually reached. An empty name stops the open with an exception before O is set.
			this.B = this.Connection.Database;
			bool flag = StringUtil.BH(this.B);
			if (flag)
			{
				throw this.CreateException("The database name is empty.");
			}
			this.O = this.IsServerVersionSupported();
		}

		protected internal override QueryModifier CreateQueryModifier()
		{
			return new QueryModifier(this, true, true);
		}

		/// <summary>
		/// Every row gets B as its catalog, whatever the row contains. The same holds for
		/// GetProcedureCatalog below.
		/// </summary>
		protected internal override string GetCatalogName2(ResultReader currentRow)
		{
			return this.B;
		}

		protected internal override string GetProcedureCatalog(ResultReader currentRow)
		{
			return this.B;
		}

		protected internal override void SetCommandTimeout(System.Data.Common.DbCommand dbCommand, int timeout)
		{
			dbCommand.CommandTimeout = timeout;
		}

		/// <summary>
		/// Host and port are required, and a null or empty value throws a DataAccessException.
		/// Database, userid and password are written only when they are non-empty. For example,
		/// host db1, port 5432 and database sales with no user give
		/// "Host=db1;Port=5432;Database=sales;".
		/// </summary>
		protected internal override string BuildConnectionString(ConnectionProperties<string, string> properties)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			string text = properties.E("host");
			bool flag = text == null || text.Length <= 0;
			if (flag)
			{
				throw new DataAccessException("PostgreSQL", "You must provide a server to connect.");
			}
			builder.sK("Host=").sK(text).sK(";");
			string text2 = properties.E("port");
			flag = (text2 == null || text2.Length <= 0);
			if (flag)
			{
				throw new DataAccessException("PostgreSQL", "To connect please provide a value for port.");
			}
			builder.sK("Port=").sK(text2).sK(";");
			string text3 = properties.E("database");
			flag = (text3 != null && text3.Length > 0);
			if (flag)
			{
				builder.sK("Database=").sK(text3).sK(";");
			}
			string text4 = properties.E("userid");
			flag = (text4 != null && text4.Length > 0);
			if (flag)
			{
				builder.sK("UserName=").sK(text4).sK(";");
			}
			string text5 = properties.E("password");
			flag = (text5 != null && text5.Length > 0);
			if (flag)
			{
				builder.sK("Password=").sK(text5).sK(";");
			}
			return builder.ToString();
		}

		protected internal override ColumnInfo BuildColumnInfo(ResultReader row, ExpressionList<string> primaryKeys, string catalog, string schema, string table)
		{
			ColumnInfo columnInfo = base.BuildColumnInfo(row, primaryKeys, catalog, schema, table);
			// Two cases rebuild the column: a numeric data_type, and a column_default that
			// StringUtil.em matches against "nextval(". Other columns are returned unchanged.
			bool flag = StringUtil.EX(row.J("data_type"), "numeric");
			bool flag2 = StringUtil.em(row.J("column_default"), "nextval(", true);
			bool flag3 = flag || flag2;
			ColumnInfo result;
			if (flag3)
			{
				// A numeric column is reported as "decimal" with type code 7, the code of the
				// decimal entry in BuildTypeInfoList. A column matched only by its default keeps
				// its original type.
				string dataTypeName = flag ? "decimal" : columnInfo.GetDataTypeName();
				int dataType = flag ? 7 : columnInfo.GetDataType();
				ExpressionList<string> annotations = new ExpressionList<string>();
				annotations.Add("SystemDataType");
				annotations.Add(dataTypeName);
				// Copies every field of the base result, except that the type code is replaced, 0
				// goes in the seventh argument, flag2 goes in the seventeenth, and the annotations
				// hold "SystemDataType" followed by the type name. For example, a numeric column
				// with a nextval default yields "decimal", code 7 and flag2 true.
				result = new ColumnInfo(columnInfo.GetOrdinal(), columnInfo.GetCatalogName(), columnInfo.GetSchemaName(), columnInfo.GetTableName(), columnInfo.GetColumnName(), dataType, 0, columnInfo.GetColumnSize(), columnInfo.GetPrecision(), columnInfo.GetScale(), columnInfo.GetIsDbGenerated(), columnInfo.GetIsOwnedByDB(), columnInfo.GetIsHidden(), columnInfo.GetIsNullable(), columnInfo.GetIsReadonly(), columnInfo.GetIsKey(), flag2, columnInfo.GetDescription(), columnInfo.GetReference(), annotations);
			}
			else
			{
				result = columnInfo;
			}
			return result;
		}

		protected internal override ForeignKeyInfo BuildForeignKeyInfo(ResultReader row, string pkCatalog, string fkCatalog)
		{
			// B is used as the catalog of both the referenced side and the referencing side. The
			// pkCatalog and fkCatalog arguments are not used.
			return new ForeignKeyInfo(row.F("KEY_SEQ"), this.B, row.J("PKTABLE_SCHEM"), row.J("PKTABLE_NAME"), row.J("PKCOLUMN_NAME"), this.B, row.J("FKTABLE_SCHEM"), row.J("FKTABLE_NAME"), row.J("FKCOLUMN_NAME"), row.J("PK_NAME"), row.J("FK_NAME"), row.Y("DEFERRABILITY"), null);
		}

		protected internal override string GetIdentitySql(string column, string catalog, string schema, string table)
		{
			// The column name is double-quoted inside MAX but used unquoted as the alias. For
			// column id this gives SELECT MAX("id") AS id FROM followed by the BuildTableName
			// text.
			string pattern = "SELECT MAX(\"{0}\") AS {1} FROM {2}";
			string[] args = new string[]
			{
				column,
				column,
				this.BuildTableName(new SqlTable(catalog, schema, table))
			};
			return StringUtil.Format(pattern, args);
		}

		protected internal override IQueryCache CreateLogger()
		{
			// The cast throws InvalidCastException if the base logger is not a CacheLogger.
			// I(false) is then called on the result before it is returned.
			CacheLogger logger = (CacheLogger)base.CreateLogger();
			logger.I(false);
			return logger;
		}

		protected internal override object ConvertValue(object value, int mtype, int ctype)
		{
			bool flag = value is DataValueWrapper;
			object result;
			if (flag)
			{
				result = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper)value, this.StoreGmtDateTime);
			}
			else
			{
				// Type code 3 is the boolean entry in the type table. value.Equals(1) compares
				// with a boxed Int32 1, so a boxed int 1 gives true and, for example, a boxed long
				// 1 gives false.
				flag = (mtype == 3 && !(value is bool));
				if (flag)
				{
					result = value.Equals(1);
				}
				else
				{
					result = base.ConvertValue(value, mtype, ctype);
				}
			}
			return result;
		}

		protected internal override object ReadValue(IDataReader dataReader, int ordinal, int type)
		{
			// Type code 6 is the timestamp entry in the type table. Those values are read through
			// ReadDateTime using StoreGmtDateTime, and all other types go to the base reader.
			bool flag = type == 6;
			object result;
			if (flag)
			{
				result = RealDbDataAccess.ReadDateTime(dataReader, ordinal, this.StoreGmtDateTime);
			}
			else
			{
				result = base.ReadValue(dataReader, ordinal, type);
			}
			return result;
		}

		/// <summary>
		/// Maps PostgreSQL internal type names to the C codes of the type table: int2 to 10
		/// (smallint), int4 to 11 (integer), int8 to 12 (bigint), float4 to 15, float8 to 8 and
		/// bytea to 1. Any other name goes to the base mapping.
		/// </summary>
		protected internal override int MapSqlTypeName(string text)
		{
			bool flag = StringUtil.NameEquals(text, "int2");
			int result;
			if (flag)
			{
				result = 10;
			}
			else
			{
				flag = StringUtil.NameEquals(text, "int4");
				if (flag)
				{
					result = 11;
				}
				else
				{
					flag = StringUtil.NameEquals(text, "int8");
					if (flag)
					{
						result = 12;
					}
					else
					{
						flag = StringUtil.NameEquals(text, "float4");
						if (flag)
						{
							result = 15;
						}
						else
						{
							flag = StringUtil.NameEquals(text, "float8");
							if (flag)
							{
								result = 8;
							}
							else
							{
								flag = StringUtil.NameEquals(text, "bytea");
								if (flag)
								{
									result = 1;
								}
								else
								{
									result = base.MapSqlTypeName(text);
								}
							}
						}
					}
				}
			}
			return result;
		}

		protected internal override ColumnItem BuildTypeInfoList()
		{
			// Each entry's C matches a code used elsewhere in this file. Two entries are named
			// "float", one with C 15 and O 24 and one with C 8 and O 53. Only varchar has c false,
			// and only decimal has X false together with e "31" and Q "0".
			return new ColumnItem
			{
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
					M = "text",
					C = 16,
					O = 2147483647,
					r = "text",
					i = null,
					u = "VARCHAR",
					c = true,
					X = true,
					e = null,
					Q = null
				},
				new TypeInfo
				{
					M = "boolean",
					C = 3,
					O = 5,
					r = "boolean",
					i = null,
					u = "BIT",
					c = true,
					X = true,
					e = null,
					Q = null
				},
				new TypeInfo
				{
					M = "bytea",
					C = 1,
					O = 2147483647,
					r = "bytea",
					i = null,
					u = "BINARY",
					c = true,
					X = true,
					e = null,
					Q = null
				},
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
					M = "integer",
					C = 11,
					O = 10,
					r = "integer",
					i = null,
					u = "INTEGER",
					c = true,
					X = true,
					e = null,
					Q = null
				},
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
					M = "float",
					C = 8,
					O = 53,
					r = "float",
					i = null,
					u = "DOUBLE",
					c = true,
					X = true,
					e = null,
					Q = null
				},
				new TypeInfo
				{
					M = "decimal",
					C = 7,
					O = 31,
					r = "decimal({0}, {1})",
					i = "precision, scale",
					u = "DECIMAL",
					c = true,
					X = false,
					e = "31",
					Q = "0"
				},
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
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
				},
				new TypeInfo
				{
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
				}
			};
		}

		private string BuildMergeSql(SqlTable sourceTable, SqlTable targetTable)
		{
			// Collects the target's column names in order, along with the positions of its key
			// columns. For example, columns id (key), name and qty give names [id, name, qty] and
			// positions [0].
			ColumnInfo[] columns = this.GetColumns(targetTable.GetCatalog(), targetTable.GetSchema(), targetTable.GetName());
			ExpressionList<string> columnNames = new ExpressionList<string>();
			ExpressionList<int> keyIndexes = new ExpressionList<int>();
			for (int i = 0; i < columns.Length; i++)
			{
				ColumnInfo columnInfo = columns[i];
				columnNames.Add(columnInfo.GetColumnName());
				bool flag = columnInfo.GetIsKey();
				if (flag)
				{
					keyIndexes.Add(i);
				}
			}
			int[] array = new int[keyIndexes.Tr()];
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = keyIndexes.jC(j);
			}
			// The quoted target and source names, the column names and the key positions are all
			// passed to dialect.v, which produces the statement text.
			return this.dialect.v(this.BuildTableName(targetTable), this.BuildTableName(sourceTable), columnNames, array);
		}

		private string BuildUpdateInsertSql(SqlTable sourceTable, SqlTable targetTable)
		{
			// The column list is read once and shared by both builders, so the UPDATE and the
			// INSERT use the same columns.
			ColumnInfo[] columns = this.GetColumns(targetTable.GetCatalog(), targetTable.GetSchema(), targetTable.GetName());
			string text = this.BuildUpdateFromSql(columns, sourceTable, targetTable);
			string text2 = this.BuildInsertMissingSql(columns, sourceTable, targetTable);
			return text + text2;
		}

		private string BuildUpdateFromSql(ColumnInfo[] columns, SqlTable sourceTable, SqlTable targetTable)
		{
			SqlTextBuilder update = new SqlTextBuilder();
			SqlTextBuilder condition = new SqlTextBuilder();
			// Produces, with each name passed through QuoteIdentifier, UPDATE target AS A SET
			// id=B.id,name=B.name FROM source AS B WHERE A.id=B.id; for key id and column name.
			// Key columns are also assigned from B.
			update.sK("UPDATE ").sK(this.BuildTableName(targetTable)).sK(" AS A");
			update.sK(" SET ");
			int num = columns.Length;
			for (int i = 0; i < num; i++)
			{
				ColumnInfo columnInfo = columns[i];
				string columnName = columnInfo.GetColumnName();
				bool flag = i != 0;
				if (flag)
				{
					update.sK(",");
				}
				update.sK(this.QuoteIdentifier(columnName)).sK("=").sK("B.").sK(this.QuoteIdentifier(columnName));
				bool flag2 = columnInfo.GetIsKey();
				if (flag2)
				{
					bool flag3 = condition.I() > 0;
					if (flag3)
					{
						// With several key columns, their equalities are joined with AND, so a row
						// must match on every key column.
						condition.sK(" AND ");
					}
					condition.sK("A.").sK(this.QuoteIdentifier(columnName)).sK("=");
					condition.sK("B.").sK(this.QuoteIdentifier(columnName));
				}
			}
			update.sK(" FROM ").sK(this.BuildTableName(sourceTable)).sK(" AS B");
			update.sK(" WHERE ").sK(condition.ToString()).sK(";");
			return update.ToString();
		}

		private string BuildInsertMissingSql(ColumnInfo[] columns, SqlTable sourceTable, SqlTable targetTable)
		{
			SqlTextBuilder insert = new SqlTextBuilder();
			SqlTextBuilder select = new SqlTextBuilder();
			SqlTextBuilder condition = new SqlTextBuilder();
			// Produces, with each name passed through QuoteIdentifier, INSERT INTO target
			// (id,name) SELECT id,name FROM source WHERE id NOT IN (SELECT id FROM target), with
			// no trailing semicolon.
			insert.sK("INSERT INTO ").sK(this.BuildTableName(targetTable));
			insert.sK(" (");
			select.sK("SELECT ");
			int num = columns.Length;
			for (int i = 0; i < num; i++)
			{
				ColumnInfo columnInfo = columns[i];
				string columnName = columnInfo.GetColumnName();
				bool flag = i != 0;
				if (flag)
				{
					insert.sK(",");
					select.sK(",");
				}
				insert.sK(this.QuoteIdentifier(columnName));
				select.sK(this.QuoteIdentifier(columnName));
				bool flag2 = columnInfo.GetIsKey();
				if (flag2)
				{
					bool flag3 = condition.I() > 0;
					if (flag3)
					{
						condition.sK(" AND ");
					}
					// Each key column gets its own NOT IN subquery against the target, and these
					// are joined with AND.
					condition.sK(this.QuoteIdentifier(columnName)).sK(" NOT IN ");
					condition.sK(" (SELECT ").sK(this.QuoteIdentifier(columnName)).sK(" FROM ").sK(this.BuildTableName(targetTable)).sK(")");
				}
			}
			select.sK(" FROM ").sK(this.BuildTableName(sourceTable));
			select.sK(" WHERE ").sK(condition.ToString());
			insert.sK(") ");
			insert.sK(select.ToString());
			return insert.ToString();
		}
	}
}
