/*
 * Adapts a generic relational data-access base class to SQL Server by overriding metadata queries,
 * type mapping, value conversion, SQL text generation and table locking. Server traits are read
 * once: OpenConnection stores an edition flag in the version field, and GetServerVersion().S picks
 * between query forms for older and newer servers (the ≤ 8, < 10 and ≥ 13 checks). Metadata calls
 * such as GetCatalogs, GetSchemas, GetColumns, GetPrimaryKeys and GetForeignKeys run catalog
 * queries or system procedures and turn each row into info objects through the Build* and Read*
 * helpers. Statements go through BuildSqlText, then RewriteQuery, then BuildPagedQuery, where the
 * nested SqlServerQueryRewriter rewrites INDEXOF, charindex and search calls. LockTables opens a
 * transaction that only UnlockTables commits, so the two must be called as a pair.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Data.SqlTypes;

using EvdeFen.Sql;

namespace ProviderMetadata
{
	
	internal class SqlServerDataAccess : RealDbDataAccess
	{
		/// <summary>
		/// Compared in GetServerEdition with the text returned by serverproperty('Edition'); a
		/// match sets version to 1, which GetColumns uses to add the IS_HIDDEN column.
		/// </summary>
		private const string SqlAzure = "SQL Azure";

		/// <summary>
		/// Edition flag set by OpenConnection through GetServerEdition: 1 when the edition text
		/// matches SqlAzure, otherwise 0, including when the lookup fails.
		/// </summary>
		private int version;
		/// <summary>
		/// Upper bound for date/time values in ConvertValue; values on the wrong side of validTo or
		/// validFrom are nulled or rejected, depending on the compensatory flags.
		/// </summary>
		private static readonly DateTime validTo;
		private static readonly DateTime validFrom;
		
		/// <summary>
		/// Sets the two shared DateTime bounds once for all instances, before any ConvertValue call
		/// can read them.
		/// </summary>
		static SqlServerDataAccess()
		{
			validTo = new DateTime(9999, 12, 31, 23, 59, 59, 0);
			validFrom = new DateTime(1753, 1, 1, 0, 0, 0, 0);
		}

		public SqlServerDataAccess(IDataConnection connection) : base(connection)
		{

		}

		/// <summary>
		/// Fills the inherited statementFilter and returns that same shared object, so later reads
		/// of base.statementFilter see these settings too.
		/// </summary>
		public override SchemaOptions GetStatementFilter()
		{
			base.statementFilter = base.GetStatementFilter();
			SchemaOptions filter = base.statementFilter;
			SchemaOptions result;
			// d gets the four connection-string keys that name the server or database; the four
			// flags below are set to true.
			filter.d = new string[]
			{
				"database",
				"data source",
				"initial catalog",
				"server"
			};
			base.statementFilter.aur = true;
			base.statementFilter.b = true;
			base.statementFilter.x = true;
			base.statementFilter.l = true;
			result = base.statementFilter;
			return result;
		}
		
		/// <summary>
		/// Reads the "DataBases" schema collection and makes one CatalogInfo per row from its
		/// database_name column; an empty table gives an empty array.
		/// </summary>
		public override CatalogInfo[] GetCatalogs()
		{
			
			// The connection must be open before GetSchema is called on it.
			this.EnsureConnected();
			this.LogMessage("Invoking getCatalogs()", RealDbDataAccess.InfoLevel);
			DataTable schema = this.Connection.GetSchema("DataBases");
			CatalogInfo[] array = new CatalogInfo[schema.Rows.Count];
			int num = 0;
			while (num < schema.Rows.Count)
			{
				var schemaRow = schema.Rows[num];
				array[num] = new CatalogInfo(schemaRow["database_name"] as string, null);
				this.LogMessage(StringUtil.Format("CatalogInfo Catalog:{0}", new string[]
				{
					array[num].GetCatalogName()
				}), RealDbDataAccess.InfoLevel);
				num++;
			}
			this.LogMessage("Success getCatalogs. CatalogCount:" + array.Length, RealDbDataAccess.InfoLevel);
			return array;
		}

		/// <summary>
		/// Lists schemas from the catalog query built by BuildSchemaQuery, keeping only rows whose
		/// catalog passes the EX test against the requested catalog, and drops repeated
		/// catalog/schema pairs.
		/// </summary>
		public override SchemaInfo[] GetSchemas(string catalog)
		{
			this.EnsureConnected();
			this.LogMessage(StringUtil.Format("Invoking getSchemas({0})", new string[]
			{
				catalog
			}), RealDbDataAccess.InfoLevel);
			// The catalog is bracket-encoded and quoted before it is used as a name prefix inside
			// BuildSchemaQuery; a null catalog leaves the query unprefixed.
			string text = (catalog == null) ? null : this.QuoteName(catalog);
			var query = this.ExecuteReaderQuery(this.BuildSchemaQuery(text), null);
			ExpressionList<SchemaInfo> collection = new ExpressionList<SchemaInfo>();
			// A null reader skips the loop, so the result is an empty array and not an exception.
			if (query != null)
			{
				while (query.S())
				{
					string @string = query.J("TABLE_CATALOG");
					string string2 = query.J("TABLE_SCHEMA");
					// A null catalog accepts every row; otherwise only rows whose TABLE_CATALOG
					// passes the EX test against it are kept.
					if (catalog == null || StringUtil.EX(catalog, @string))
					{
						SchemaInfo schemaInfo = new SchemaInfo(@string, string2, null);
						bool flag = false;
						int num = 0;
						// Linear scan over the pairs collected so far, so the cost is quadratic in
						// the number of schemas; a row matching an earlier pair on both names is
						// not added again.
						while (num < collection.Tr())
						{
							SchemaInfo schemaInfo2 = collection.jC(num);
							if (StringUtil.EX(schemaInfo.GetCatalogName(), schemaInfo2.GetCatalogName()) && StringUtil.EX(schemaInfo.GetSchemaName(), schemaInfo2.GetSchemaName()))
							{
								// This log call is made when the pair is already in the
								// collection, not when a new pair is added.
								this.LogMessage(StringUtil.Format("SchemaInfo Catalog:{0}, Schema:{1}", new string[]
								{
									schemaInfo.GetCatalogName(),
									schemaInfo.GetSchemaName()
								}), RealDbDataAccess.InfoLevel);
								flag = true;
							}
							num++;
						}
						if (!flag)
						{
							collection.Add(schemaInfo);
						}
					}
				}
				// P() is called once after the loop has run out of rows, only when a reader was
				// returned.
				query.P();
			}
			this.LogMessage("Success getSchemas. SchemaCount:" + collection.Tr(), RealDbDataAccess.InfoLevel);
			var array = collection.W(typeof(SchemaInfo)) as SchemaInfo[];
			return array;
		}

		/// <summary>
		/// Takes the base procedure list and, when the BH test on schema is true, drops procedures
		/// whose schema is sys or INFORMATION_SCHEMA; when it is false every procedure is kept.
		/// </summary>
		public override SpInfo[] GetProcedures(string catalog, string schema, string spName)
		{
			var procedures = base.GetProcedures(catalog, schema, spName);
			CachedList<SpInfo> list = new CachedList<SpInfo>();
			int num = 0;
			while (num < procedures.Length)
			{
				SpInfo sp = procedures[num];
				// Because && binds tighter than ||, this reads: keep when BH(schema) is false, or
				// when the schema is neither sys nor INFORMATION_SCHEMA.
				if (!StringUtil.BH(schema) || !StringUtil.NameEquals("sys", sp.GetSchemaName()) && !StringUtil.NameEquals("INFORMATION_SCHEMA", sp.GetSchemaName()))
				{
					list.Add(sp);
				}
				num++;
			}
			var array = (SpInfo[])list.ToArray(typeof(SpInfo));
			return array;
		}

		/// <summary>
		/// Applies the same sys/INFORMATION_SCHEMA filter as GetProcedures, then rebuilds each kept
		/// parameter with a cleaned procedure name and parameter name while copying every other
		/// field.
		/// </summary>
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string spName)
		{
			var array = base.GetProcedureParameters(catalog, schema, spName);
			CachedList<SpParameterInfo> list = new CachedList<SpParameterInfo>();
			int num = 0;
			while (num < array.Length)
			{
				SpParameterInfo spParameterInfo = array[num];
				if (!StringUtil.BH(schema) || !StringUtil.NameEquals("sys", spParameterInfo.GetSchemaName()) && !StringUtil.NameEquals("INFORMATION_SCHEMA", spParameterInfo.GetSchemaName()))
				{
					// Strips one leading '@': "@OrderId" becomes "OrderId", and a name without '@'
					// is kept as it is.
					string paramName = (!spParameterInfo.GetParameterName().StartsWith("@")) ? spParameterInfo.GetParameterName() : spParameterInfo.GetParameterName().Substring(1);
					// TrimProcedureName cuts the procedure name at ';', so "LoadData;1" gives the
					// text before the semicolon.
					list.Add(SpParameterInfo.CreateFrom(spParameterInfo, spParameterInfo.GetOrdinal(), spParameterInfo.GetId(), spParameterInfo.GetCatalogName(), spParameterInfo.GetSchemaName(), this.TrimProcedureName(spParameterInfo.GetProcedureName()), paramName, spParameterInfo.GetParamType(), spParameterInfo.GetDataType(), spParameterInfo.GetColumnSize(), spParameterInfo.GetPrecision(), spParameterInfo.GetScale(), spParameterInfo.GetIsNullable(), spParameterInfo.GetIsRequired(), spParameterInfo.GetDataTypeName(), spParameterInfo.GetDescription()));
				}
				num++;
			}
			var array2 = (SpParameterInfo[])list.ToArray(typeof(SpParameterInfo));
			return array2;
		}

		/// <summary>
		/// Builds a column query over INFORMATION_SCHEMA.COLUMNS, joined with key and computed
		/// (and, on newer servers, hidden) flags from the system tables, then hands the reader to
		/// ReadColumns, which calls BuildColumnInfo per row.
		/// </summary>
		public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			this.EnsureConnected();
			// Names starting with "##" are looked up in tempdb with no schema filter, which
			// matches the global temp names made by CreateTempTableFrom.
			bool flag = table != null && table.StartsWith("##");
			if (flag)
			{
				catalog = "tempdb";
				schema = null;
			}
			this.LogMessage(StringUtil.Format("Invoking getColumns({0}, {1}, {2})", new string[]
			{
				catalog,
				schema,
				table
			}), RealDbDataAccess.InfoLevel);
			// When the BH test on catalog is false, the quoted catalog and a dot prefix every
			// catalog view, e.g. a catalog Sales gives a prefix made from QuoteName("Sales") plus
			// ".", so the query reads that database's views.
			string text = (!StringUtil.BH(catalog)) ? (this.QuoteName(catalog) + ".") : "";
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			queryParameterCollection.Add(new QueryParameter("", catalog));
			queryParameterCollection.Add(new QueryParameter("", catalog));
			queryParameterCollection.Add(new QueryParameter("", schema));
			queryParameterCollection.Add(new QueryParameter("", schema));
			queryParameterCollection.Add(new QueryParameter("", table));
			queryParameterCollection.Add(new QueryParameter("", table));
			// These three named parameters feed the where clause in arg; a null value makes its
			// "or @X is null" branch true, so that filter is skipped.
			queryParameterCollection.Add(new QueryParameter("TABLE_CATALOG", catalog));
			queryParameterCollection.Add(new QueryParameter("TABLE_SCHEMA", schema));
			queryParameterCollection.Add(new QueryParameter("TABLE_NAME", table));
			string arg = "where (TABLE_CATALOG=@TABLE_CATALOG or @TABLE_CATALOG is null) and (TABLE_SCHEMA=@TABLE_SCHEMA or @TABLE_SCHEMA is null) and (TABLE_NAME=@TABLE_NAME or @TABLE_NAME is null)";
			// The S value picks the query form: 8 or less uses sysconstraints/syscolumns, anything
			// higher uses sys.key_constraints and sys.columns.
			int num = this.GetServerVersion().S;
			SqlTextBuilder sb = new SqlTextBuilder();
			// The key flag comes from a CASE over constraint status bits, and identity from a bit
			// test on syscolumns.status; both joins match columns by name and by the table's
			// OBJECT_ID.
			if (num <= 8)
			{
				sb.sK("SELECT ").sK("c.*, ").sK("pk.IS_IDENTITY AS IS_IDENTITY, ").sK("pk.IS_KEY AS IS_KEY, ").sK("cc.IS_COMPUTED AS IS_COMPUTED ").sK("FROM ").sK(text + "INFORMATION_SCHEMA.COLUMNS c ").sK("WITH (NOLOCK) ").sK("LEFT JOIN ").sK("(SELECT * FROM ").sK("(SELECT c.id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("CASE WHEN c.status & 128 = 128 THEN 1 ").sK("ELSE null ").sK("END AS IS_IDENTITY, ").sK("CASE WHEN cs.status & 5 = 5 THEN 0 ").sK("WHEN cs.status & 4 = 4 THEN 0 ").sK("WHEN cs.status & 3 = 3 THEN 0 ").sK("WHEN cs.status & 2 = 2 THEN 0 ").sK("WHEN cs.status & 1 = 1 THEN 1 ").sK("END AS IS_KEY ").sK("FROM sysconstraints AS cs ").sK("WITH (NOLOCK) ").sK("INNER JOIN sysindexkeys AS ik ").sK("WITH (NOLOCK) ").sK("ON cs.id = ik.id ").sK("INNER JOIN syscolumns AS c ").sK("WITH (NOLOCK) ").sK("ON ik.id = c.id ").sK("AND ik.colid = c.colid) AS ccs ").sK("WHERE ccs.IS_KEY = 1) AS pk ").sK("ON pk.COLUMN_NAME = c.COLUMN_NAME ").sK("AND pk.TABLE_ID = ").sK("OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK("LEFT JOIN ").sK("(SELECT c.id AS TABLE_ID, ")
					.sK("c.name AS COLUMN_NAME, ")
					.sK("c.iscomputed AS IS_COMPUTED ")
					.sK("FROM ")
					.sK("syscolumns AS c ")
					.sK("WITH (NOLOCK) ")
					.sK("WHERE c.iscomputed = 1) AS cc ")
					.sK("ON cc.COLUMN_NAME = c.COLUMN_NAME ")
					.sK("AND cc.TABLE_ID = OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ")
					.sK(arg);
			}
			else
			{
				sb.sK("SELECT ").sK("c.*, ").sK("pk.IS_IDENTITY AS IS_IDENTITY, ").sK("pk.IS_KEY AS IS_KEY, ").sK("cc.IS_COMPUTED AS IS_COMPUTED, ").sK("cc.IS_HIDDEN AS IS_HIDDEN ").sK("FROM ").sK(text + "INFORMATION_SCHEMA.COLUMNS c ").sK("WITH (NOLOCK) ").sK("LEFT JOIN ").sK("(SELECT ").sK("c.object_id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("c.is_identity AS IS_IDENTITY, ").sK("1 AS IS_KEY ").sK("FROM ").sK(text + "sys.key_constraints kc ").sK("WITH (NOLOCK) ").sK("INNER JOIN ").sK(text + "sys.index_columns ic ").sK("WITH (NOLOCK) ").sK("ON ").sK("kc.parent_object_id = ic.object_id ").sK("AND kc.unique_index_id = ic.index_id ").sK("INNER JOIN ").sK(text + "sys.columns AS c ").sK("WITH (NOLOCK) ").sK("ON ").sK("ic.object_id = c.object_id ").sK("AND ic.column_id = c.column_id ")
					.sK("WHERE kc.type = 'PK') AS pk ").sK("ON ").sK("pk.COLUMN_NAME = c.COLUMN_NAME ").sK("AND pk.TABLE_ID = ").sK("OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK("LEFT JOIN ").sK("(SELECT ").sK("c.object_id AS TABLE_ID, ").sK("c.name AS COLUMN_NAME, ").sK("c.is_computed AS IS_COMPUTED, ");
				// is_hidden is read from sys.columns when S is at least 13 or the edition flag is
				// 1; otherwise a constant 0 keeps the IS_HIDDEN column present so BuildColumnInfo
				// can always read it.
				if (num >= 13 || this.version == 1)
				{
					sb.sK("c.is_hidden AS IS_HIDDEN ");
				}
				else
				{
					sb.sK("0 AS IS_HIDDEN ");
				}
				sb.sK("FROM ").sK(text).sK("sys.columns c ").sK("WITH (NOLOCK) ").sK("WHERE IS_COMPUTED = 1 ");
				// Hidden columns join the cc subquery only on servers where is_hidden was selected
				// above, so the same version test is repeated here.
				if (num >= 13 || this.version == 1)
				{
					sb.sK("OR IS_HIDDEN = 1");
				}
				sb.sK(") AS cc ").sK("ON ").sK("cc.COLUMN_NAME = c.COLUMN_NAME ").sK("AND cc.TABLE_ID = ").sK("OBJECT_ID(QUOTENAME(TABLE_CATALOG) + '.' + QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME)) ").sK(arg);
			}
			ResultReader query = this.ExecuteReaderQuery(sb.ToString(), queryParameterCollection);
			// A fresh list is passed in for BuildColumnInfo's seen argument on each call, and the
			// catalog, schema and table values after the tempdb adjustment are passed on.
			var array = this.ReadColumns(query, new ExpressionList<string>(), catalog, schema, table);
			return array;
		}

		/// <summary>
		/// Builds and runs a MERGE between two tables after checking server support, using only the
		/// target columns that also exist in the source and taking key columns as the match
		/// condition.
		/// </summary>
		public override void MergeTables(SqlTable targetTable, SqlTable sourceTable)
		{
			// Unsupported servers get UnsupportedOperationException carrying the provider name
			// before any catalog query runs.
			bool flag = this.IsServerVersionSupported();
			if (!flag)
			{
				throw new UnsupportedOperationException(ErrorFormatter2.E("The merge operation is not supported in {0} data base.", new object[]
				{
					this.GetProviderName()
				}));
			}
			// Both tables are rebuilt with normalized catalog, schema and name so that the
			// GetColumns lookups and the MERGE table name use the same identifier form.
			SqlTable sqlTable = new SqlTable(base.NormalizeIdentifier(sourceTable.GetCatalog()), base.NormalizeIdentifier(sourceTable.GetSchema()), base.NormalizeIdentifier(sourceTable.GetName()));
			SqlTable sqlTable2 = new SqlTable(base.NormalizeIdentifier(targetTable.GetCatalog()), base.NormalizeIdentifier(targetTable.GetSchema()), base.NormalizeIdentifier(targetTable.GetName()));
			ColumnInfo[] columns = this.GetColumns(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
			ColumnInfo[] columns2 = this.GetColumns(sqlTable2.GetCatalog(), sqlTable2.GetSchema(), sqlTable2.GetName());
			ExpressionList<ColumnInfo> matched = new ExpressionList<ColumnInfo>();
			int num = 0;
			while (num < columns2.Length)
			{
				// Keeps a target column only when the lookup by its name in the source columns
				// does not return -1.
				flag = (ColumnMatcher.E(columns, columns2[num].GetColumnName(), true) != -1);
				if (flag)
				{
					matched.Add(columns2[num]);
				}
				num++;
			}
			ExpressionList<string> names = new ExpressionList<string>();
			ExpressionList<int> keyIndexes = new ExpressionList<int>();
			num = 0;
			// Decides per shared column whether it enters the statement: e.g. with Id (key),
			// RowVer (database-generated) and Name on both sides, names becomes [Id, Name] and
			// keyIndexes [0], and RowVer is left out.
			int num2 = matched.Tr();
			while (num < num2)
			{
				ColumnInfo column = matched.jC(num);
				int index = ColumnMatcher.E(columns, column.GetColumnName(), true);
				ColumnInfo columnInfo = columns[index];
				// A column is used when neither side marks it as database-generated or hidden.
				flag = (!column.GetIsDbGenerated() && !column.GetIsHidden() && !columnInfo.GetIsDbGenerated() && !columnInfo.GetIsHidden());
				if (!flag)
				{
					// A generated or hidden column is still used if either side marks it as a key,
					// because it is needed for the ON condition.
					flag = (column.GetIsKey() || columnInfo.GetIsKey());
				}
				if (flag)
				{
					names.Add(column.GetColumnName());
					flag = (!column.GetIsKey() && !columnInfo.GetIsKey());
					if (!flag)
					{
						// Stores the column's position in names, not in matched, since
						// BuildMergeSql compares key indexes against positions in names.
						keyIndexes.Add((names.Tr() - 1));
					}
				}
				num++;
			}
			int[] array = new int[keyIndexes.Tr()];
			num = 0;
			while (num < array.Length)
			{
				array[num] = keyIndexes.jC(num);
				num++;
			}
			// The normalized source table becomes the MERGE's first table (alias A) and the
			// targetTable argument, not normalized, becomes the USING table (alias B).
			string cmd = this.BuildMergeSql(this.BuildTableName(sqlTable), this.BuildTableName(targetTable), names, array);
			this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(cmd, (SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
		}

		/// <summary>
		/// Returns no keyword whatever continueOnError is; temporary naming in this class comes
		/// from the "##" prefix in CreateTempTableFrom.
		/// </summary>
		public override string GetTempTableKeyword(bool continueOnError)
		{
			return "";
		}

		public override void CreateTempTable(SqlTable targetTable, string query, string @params, bool isTemp)
		{
			string fullName = targetTable.GetFullName();
			// query is spliced in as raw text, so it must be a complete SELECT that is valid as a
			// derived table.
			string cmd = "SELECT * INTO " + fullName + " FROM (" + query + ") AS sub";
			try
			{
				this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(cmd, (SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			}
			catch (Exception ex)
			{
				// Any execution error is rethrown as DataAccessException naming the table, with
				// the original exception kept as the inner one.
				throw new DataAccessException("[CDC Destination]", "Failed to create the temp table, table: '" + fullName + "', error: " + StringUtil.ExceptionMessage(ex), ex);
			}
		}

		/// <summary>
		/// Creates an empty copy of table with the same primary key, named either as a global temp
		/// table in tempdb or as the target itself, and returns the table that was created.
		/// </summary>
		public override SqlTable CreateTempTableFrom(SqlTable table, SqlTable target, bool isTemporary, QueryContext policy)
		{
			// By default the copy is "##" plus the target name in tempdb with an empty schema,
			// e.g. target Orders becomes ##Orders.
			string text = "##" + target.GetName();
			string text2 = "tempdb";
			string schema = "";
			// A non-null policy whose cck is false switches to the target's own catalog, schema
			// and name instead of tempdb.
			bool flag = policy != null && !policy.cck;
			if (flag)
			{
				text = target.GetName();
				text2 = base.NormalizeIdentifier(target.GetCatalog());
				schema = base.NormalizeIdentifier(target.GetSchema());
			}
			SqlTable targetTable = new SqlTable(text2, schema, base.NormalizeIdentifier(text));
			// The script drops an existing copy when isTemporary is true, copies the structure,
			// then adds the source's primary key; see BuildTempTableScript.
			SqlTextBuilder sb = this.BuildTempTableScript(table, targetTable, isTemporary);
			this.ExecuteQueryNoResult(new SQLQuery(new SqlParser(sb.ToString(), (SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
			SqlTable result = targetTable;
			return result;
		}

		/// <summary>
		/// Calls sp_pkeys with name, owner and qualifier mapped from tableName, schema and catalog,
		/// and reads one PrimaryKeyInfo per returned row through ReadPrimaryKeyInfo.
		/// </summary>
		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string tableName)
		{
			string cmd = "EXEC sp_pkeys @table_name, @table_owner, @table_qualifier; ";
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			queryParameterCollection.Add(new QueryParameter("table_name", tableName));
			queryParameterCollection.Add(new QueryParameter("table_owner", schema));
			queryParameterCollection.Add(new QueryParameter("table_qualifier", catalog));
			var query = this.ExecuteReaderQuery(cmd, queryParameterCollection);
			ExpressionList<PrimaryKeyInfo> keys = new ExpressionList<PrimaryKeyInfo>();
			// Rows are added in the order sp_pkeys returns them; P() is called on the reader after
			// the last row.
			while (query.S())
			{
				PrimaryKeyInfo value = this.ReadPrimaryKeyInfo(query);
				keys.Add(value);
			}
			query.P();
			PrimaryKeyInfo[] result = keys.W(typeof(PrimaryKeyInfo)) as PrimaryKeyInfo[];
			return result;
		}

		/// <summary>
		/// Runs sp_fkeys in one of two directions: node 1 passes the table as the foreign-key side,
		/// so the result lists keys this table holds to other tables; any other value passes it as
		/// the primary-key side, listing tables that reference it.
		/// </summary>
		public override ForeignKeyInfo[] GetForeignKeys(string pkCatalog, string pkSchema, string pkTable, int node)
		{
			string str = "EXEC sp_fkeys @pktable_name, @pktable_owner, @pktable_qualifier, @fktable_name, @fktable_owner, @fktable_qualifier; ";
			QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
			// The other side's three parameters are sent as null so sp_fkeys does not narrow that
			// side.
			if (node == 1)
			{
				queryParameterCollection.Add(new QueryParameter("pktable_name", null));
				queryParameterCollection.Add(new QueryParameter("pktable_owner", null));
				queryParameterCollection.Add(new QueryParameter("pktable_qualifier", null));
				queryParameterCollection.Add(new QueryParameter("fktable_name", pkTable));
				queryParameterCollection.Add(new QueryParameter("fktable_owner", pkSchema));
				queryParameterCollection.Add(new QueryParameter("fktable_qualifier", pkCatalog));
			}
			else
			{
				queryParameterCollection.Add(new QueryParameter("pktable_name", pkTable));
				queryParameterCollection.Add(new QueryParameter("pktable_owner", pkSchema));
				queryParameterCollection.Add(new QueryParameter("pktable_qualifier", pkCatalog));
				queryParameterCollection.Add(new QueryParameter("fktable_name", null));
				queryParameterCollection.Add(new QueryParameter("fktable_owner", null));
				queryParameterCollection.Add(new QueryParameter("fktable_qualifier", null));
			}
			var query = this.ExecuteReaderQuery(str, queryParameterCollection);
			// pkCatalog and pkSchema go to ReadForeignKeys in both directions; each row becomes a
			// ForeignKeyInfo through BuildForeignKeyInfo.
			var array = this.ReadForeignKeys(query, pkCatalog, pkSchema);
			return array;
		}

		/// <summary>
		/// The base logger must be a CacheLogger; any other type makes this cast throw
		/// InvalidCastException.
		/// </summary>
		protected internal override IQueryCache CreateLogger()
		{
			CacheLogger result = (CacheLogger)base.CreateLogger();
			return result;
		}

		/// <summary>
		/// Passes the table through unchanged when both catalog and schema pass the BH test;
		/// otherwise fills whichever of the two passes it with the connection's current database or
		/// "dbo" before calling the base.
		/// </summary>
		public override CacheResult AdjustResultSet(IResultSet rs, SqlTable table, QueryContext policy)
		{
			string text = table.GetCatalog();
			string text2 = table.GetSchema();
			bool flag = StringUtil.BH(text) && StringUtil.BH(text2);
			CacheResult result;
			if (flag)
			{
				result = base.AdjustResultSet(rs, table, policy);
			}
			else
			{
				flag = StringUtil.BH(text);
				if (flag)
				{
					text = this.Connection.Database;
				}
				flag = StringUtil.BH(text2);
				if (flag)
				{
					text2 = "dbo";
				}
				// Only the parts that passed the BH test are replaced: catalog "" with schema
				// "sales" becomes the current database with "sales", and the table name is kept.
				SqlTable table2 = new SqlTable(text, text2, table.GetName());
				result = base.AdjustResultSet(rs, table2, policy);
			}
			return result;
		}

		/// <summary>
		/// Returns a handler prepared by te.F with this data access and the policy; any exception
		/// during setup is logged as a warning and null is returned, so callers must handle a null
		/// handler.
		/// </summary>
		public override QueryHandler CreateQueryHandler(QueryContext policy)
		{
			te handler = new te();
			QueryHandler result;
			try
			{
				handler.F(this, policy);
				result = handler;
			}
			catch (Exception arg)
			{
				this.LogMessage("Creating the SQLServerBulkCopy is failed. Exception: " + StringUtil.ExceptionMessage(arg), RealDbDataAccess.WarningLevel);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Locks every table in one statement inside an open transaction; nothing is sent for a
		/// null or empty list, and the transaction stays open until UnlockTables commits it.
		/// </summary>
		public override void LockTables(ExpressionList<SqlTable> tables, int lockType)
		{
			bool flag = tables == null || tables.Tr() == 0;
			if (!flag)
			{
				SqlTextBuilder sb = null;
				// BaseFlag is tested first, so a lockType with both bits set gets HOLDLOCK; with
				// neither bit set the call throws before any SQL is built.
				flag = ((lockType & RealDbDataAccess.BaseFlag) != 0);
				string lockHint;
				if (flag)
				{
					lockHint = "HOLDLOCK";
				}
				else
				{
					flag = ((lockType & RealDbDataAccess.ExtendedFlag) != 0);
					if (!flag)
					{
						throw new DataAccessException("SQLServerDataAccess", "The lockType is not supported.");
					}
					lockHint = "TABLOCKX";
				}
				string arg = lockHint;
				int num = 0;
				while (num < tables.Tr())
				{
					// The transaction start and SELECT prefix are written once, before the first
					// table.
					flag = (sb == null);
					if (flag)
					{
						sb = new SqlTextBuilder();
						sb.sK("BEGIN TRAN;").sK("SELECT * FROM ");
					}
					// For tables t1 and t2 with HOLDLOCK the text becomes "BEGIN TRAN;SELECT *
					// FROM t1 WITH (HOLDLOCK),t2 WITH (HOLDLOCK) WHERE 0 = 1", which takes the
					// lock hints but returns no rows.
					sb.sK(this.BuildTableName(tables.jC(num))).sK(" WITH (").sK(arg).sK(")");
					flag = (num != tables.Tr() - 1);
					if (flag)
					{
						sb.sK(",");
					}
					else
					{
						// The always-false filter is added only after the last table, so the
						// comma-joined list stays valid.
						sb.sK(" WHERE 0 = 1");
					}
					num++;
				}
				flag = (sb != null);
				if (flag)
				{
					this.ExecuteQueryNoResult(new SQLQuery(SqlParser.Parse(sb.ToString()), 1), null, 0);
				}
			}
		}

		/// <summary>
		/// Commits the transaction opened by LockTables, which releases the table locks it took; it
		/// runs whether or not LockTables was called first.
		/// </summary>
		public override void UnlockTables()
		{
			SqlParser sqlParser = new SqlParser("COMMIT TRAN;", (SqlStatement)null, StatementType.UNKNOWN);
			this.ExecuteQueryNoResult(new SQLQuery(sqlParser, 1), null, 0);
		}

		/// <summary>
		/// The edition lookup runs a query, so it must come after the base has opened the
		/// connection; GetColumns reads the stored result.
		/// </summary>
		protected internal override void OpenConnection(bool ordinalIgnored)
		{
			base.OpenConnection(ordinalIgnored);
			this.version = this.GetServerEdition();
		}

		protected internal override string GetProviderName()
		{
			string result = "SQLServer";
			return result;
		}

		/// <summary>
		/// Chooses Microsoft.Data.SqlClient type info only when the provider name passes the EX
		/// test against that name; every other name, including null, gets System.Data.SqlClient.
		/// </summary>
		protected internal override ProviderTypeInfo CreateDialect(string providerName, string name, ConnectionProperties<string, string> connectionProps)
		{
			ProviderTypeInfo result;
			if (StringUtil.EX(providerName, "Microsoft.Data.SqlClient"))
			{
				result = ProviderTypeInfo.E("Microsoft.Data.SqlClient");
			}
			else
			{
				result = ProviderTypeInfo.E("System.Data.SqlClient");
			}
			return result;
		}

		protected internal override QueryModifier CreateQueryModifier()
		{
			QueryModifier result = new QueryModifier(this, true, true);
			return result;
		}

		/// <summary>
		/// Builds a TableInfo from the row's catalog, schema, table_name and table_type, but
		/// returns null for sys and INFORMATION_SCHEMA tables when the BH test on schema is true,
		/// so callers must skip null entries.
		/// </summary>
		protected internal override TableInfo BuildTableInfo(ResultReader rs, string catalog, string schema, bool b)
		{
			string text = this.GetCatalogName2(rs);
			string text2 = this.GetSchemaName2(rs);
			TableInfo tableInfo = new TableInfo(text, text2, rs.J("table_name"), rs.J("table_type"), null, null, false, null);
			TableInfo result;
			if (StringUtil.BH(schema) && (StringUtil.NameEquals("sys", tableInfo.GetSchemaName()) || StringUtil.NameEquals("INFORMATION_SCHEMA", tableInfo.GetSchemaName())))
			{
				result = null;
			}
			else
			{
				result = tableInfo;
			}
			return result;
		}

		/// <summary>
		/// Builds a SqlClient connection string from the property map; "server" falls back to
		/// "datasource" and "database" to "initialcatalog" only when the first key returns null.
		/// </summary>
		protected internal override string BuildConnectionString(ConnectionProperties<string, string> props)
		{
			SqlTextBuilder sb = new SqlTextBuilder();
			string text = props.E("server");
			if (text == null)
			{
				text = props.E("datasource");
			}
			if (StringUtil.BH(text))
			{
				// The server value is required; when it passes the BH test the method throws
				// before anything is written.
				throw this.CreateException("You must provide a database to connect.");
			}
			// Each present part ends with ";": server host1, database db1 and user u give "Data
			// Source=host1;Initial Catalog=db1;User Id=u;".
			sb.sK("Data Source=").sK(text).sK(";");
			string text2 = props.E("database");
			if (text2 == null)
			{
				text2 = props.E("initialcatalog");
			}
			if (!StringUtil.BH(text2))
			{
				sb.sK("Initial Catalog=").sK(text2).sK(";");
			}
			string text3 = props.E("integratedsecurity");
			if (!StringUtil.BH(text3))
			{
				sb.sK("Integrated Security=").sK(text3).sK(";");
			}
			string text4 = props.E("user");
			if (text4 == null)
			{
				text4 = props.E("userid");
			}
			if (!StringUtil.BH(text4))
			{
				sb.sK("User Id=").sK(text4).sK(";");
			}
			string text5 = props.E("password");
			if (!StringUtil.BH(text5))
			{
				sb.sK("Password=").sK(text5).sK(";");
			}
			string result = sb.ToString();
			return result;
		}

		/// <summary>
		/// Turns one row of the GetColumns query into a ColumnInfo, with table names falling back
		/// to the arguments and the size and type derived from the INFORMATION_SCHEMA columns.
		/// </summary>
		protected internal override ColumnInfo BuildColumnInfo(ResultReader resultSet, ExpressionList<string> seen, string catalog, string schema, string tableName)
		{
			string text = resultSet.W("table_catalog", catalog);
			string text2 = resultSet.W("table_schema", schema);
			string text3 = resultSet.W("table_name", tableName);
			string text4 = resultSet.J("column_name");
			string text5 = resultSet.J("data_type");
			// Identity, computed and hidden count as true for any value above 0, and the key flag
			// only for exactly 1.
			bool flag = resultSet.V("is_identity", 0) > 0;
			bool flag2 = resultSet.Y("IS_COMPUTED") > 0;
			bool flag3 = resultSet.Y("IS_HIDDEN") > 0;
			// Each V call's default is the next lookup, so the size is datetime_precision, then
			// numeric_precision, then character_maximum_length, then 2000.
			int num = resultSet.V("datetime_precision", resultSet.V("numeric_precision", resultSet.V("character_maximum_length", 2000)));
			int systemDataType = this.GetSqlTypeCode(text5);
			bool flag4 = resultSet.V("IS_KEY", 0) == 1;
			bool readOnly = resultSet.x("ISREADONLY");
			// Identity columns are always marked read-only, whatever ISREADONLY says.
			if (flag)
			{
				readOnly = true;
			}
			// A negative size on a code-16 type is widened to int.MaxValue; e.g. -1 becomes
			// 2147483647.
			if (systemDataType == 16 && num < 0)
			{
				num = 2147483647;
			}
			// -99 as columnSize with the column's data_type; only "xml" is forced to "false" here,
			// any other type comes from the base rule.
			string searchable = this.GetBooleanLiteral(-99, resultSet.J("data_type"));
			// Name/value pairs in order: SystemDataType, DataSourceDataType and isSearchable, each
			// followed by its value.
			ExpressionList<string> props = new ExpressionList<string>();
			props.Add("SystemDataType");
			props.Add(RealDbDataAccess.GetDataTypeName2(systemDataType));
			props.Add("DataSourceDataType");
			props.Add(text5);
			props.Add("isSearchable");
			props.Add(searchable);
			// Code 3 (what "bit" maps to) always gets size 1, overriding the size lookup above.
			if (systemDataType == 3)
			{
				num = 1;
			}
			ColumnInfo result = new ColumnInfo(resultSet.Y("ordinal_position"), text, text2, text3, text4, systemDataType, 0, num, PrecisionMapper.R(systemDataType, num), resultSet.Y("numeric_scale"), flag2, true, flag3, StringUtil.ParseBoolean(resultSet.J("is_nullable"), false), readOnly, flag4, flag, (string)null, (string)null, props);
			return result;
		}

		/// <summary>
		/// Maps one sp_fkeys row into a ForeignKeyInfo; the catalog and schema arguments are not
		/// used.
		/// </summary>
		protected internal override ForeignKeyInfo BuildForeignKeyInfo(ResultReader resultSet, string catalog, string schema)
		{
			ForeignKeyInfo result = new ForeignKeyInfo(resultSet.F("KEY_SEQ"), resultSet.J("PKTABLE_QUALIFIER"), resultSet.J("PKTABLE_OWNER"), resultSet.J("PKTABLE_NAME"), resultSet.J("PKCOLUMN_NAME"), resultSet.J("FKTABLE_QUALIFIER"), resultSet.J("FKTABLE_OWNER"), resultSet.J("FKTABLE_NAME"), resultSet.J("FKCOLUMN_NAME"), resultSet.J("PK_NAME"), resultSet.J("FK_NAME"), resultSet.Y("DEFERRABILITY"), null);
			return result;
		}

		/// <summary>
		/// The procedure name is cut at ';' by TrimProcedureName, the schema falls back to the
		/// argument, and the catalog always comes from the argument.
		/// </summary>
		protected internal override SpInfo BuildSpInfo(ResultReader resultSet, string catalog, string schema)
		{
			string name = resultSet.J("specific_name");
			name = this.TrimProcedureName(name);
			SpInfo result = new SpInfo(catalog, resultSet.W("specific_schema", schema), name, resultSet.J("routine_type"), (string)null, (IList<string>)null);
			return result;
		}

		protected internal override string GetIdentitySql(string tableName, string catalog, string schema, string identityColumn)
		{
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder(this.dialect.dN());
			sqlBuilder.SetBuildOptions(RebuildOptions.SQL);
			sqlBuilder.SetStatement(new SqlSelectStatement(sqlBuilder.GetDialectProcessor()));
			sqlBuilder.SetLimitOrTop(new SqlValueExpression(SqlValueType.NUMBER, "1"), null);
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			SqlConstantColumn item = new SqlConstantColumn(tableName, new SqlValueExpression("@@IDENTITY"));
			sqlCollection.Add(item);
			sqlBuilder.SetColumns(sqlCollection);
			string result = sqlBuilder.Build();
			return result;
		}

		/// <summary>
		/// Only the exact EX match on "xml" returns "false"; every other type defers to the base.
		/// </summary>
		protected internal override string GetBooleanLiteral(int columnSize, string dataType)
		{
			string result;
			bool flag = StringUtil.EX("xml", dataType);
			if (flag)
			{
				result = "false";
			}
			else
			{
				result = base.GetBooleanLiteral(columnSize, dataType);
			}
			return result;
		}

		/// <summary>
		/// Reads a column according to the type code de: code 6 as date/time honoring
		/// StoreGmtDateTime, code 1 as bytes, code 17 returned directly when the provider already
		/// gives a TimeSpan; anything else goes to the base.
		/// </summary>
		protected internal override object ReadValue(IDataReader idr, int ordinal, int de)
		{
			object result;
			object value;
			if (de == 6)
			{
				result = RealDbDataAccess.ReadDateTime(idr, ordinal, this.StoreGmtDateTime);
			}
			else
			{
				if (de == 1 || de == 1 || de == 1)
				{
					result = this.ReadBytes(idr, ordinal);
				}
				else
				{
					// A code-17 value that is not a TimeSpan falls through to the base reader.
					if (de == 17)
					{
						value = idr.GetValue(ordinal);
						if (value is TimeSpan)
						{
							result = value;
							return result;
						}
					}
					result = base.ReadValue(idr, ordinal, de);
				}
			}
			return result;
		}

		/// <summary>
		/// Overrides the type code for specific SQL Server type names and hands any other name to
		/// the base; datetimeoffset, datetime2 and smalldatetime share code 6, money and smallmoney
		/// share 7, and the binary family shares 1.
		/// </summary>
		protected internal override int MapSqlTypeName(string dataTypeName)
		{
			int result;
			if (StringUtil.NameEquals(dataTypeName, "bit"))
			{
				result = 3;
			}
			else
			{
				if (StringUtil.NameEquals(dataTypeName, "datetimeoffset"))
				{
					result = 6;
				}
				else
				{
					if (StringUtil.NameEquals(dataTypeName, "datetime2"))
					{
						result = 6;
					}
					else
					{
						if (StringUtil.NameEquals(dataTypeName, "smalldatetime"))
						{
							result = 6;
						}
						else
						{
							if (StringUtil.NameEquals(dataTypeName, "money"))
							{
								result = 7;
							}
							else
							{
								if (StringUtil.NameEquals(dataTypeName, "smallmoney"))
								{
									result = 7;
								}
								else
								{
									if (StringUtil.NameEquals(dataTypeName, "varbinary"))
									{
										result = 1;
									}
									else
									{
										if (StringUtil.NameEquals(dataTypeName, "binary"))
										{
											result = 1;
										}
										else
										{
											// hierarchyid is matched with em rather than
											// NameEquals, and maps to the same code as the binary
											// types.
											if (StringUtil.em(dataTypeName, "hierarchyid", true))
											{
												result = 1;
											}
											else
											{
												result = base.MapSqlTypeName(dataTypeName);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A CLR type named sqlhierarchyid maps to code 1, matching the hierarchyid case in
		/// MapSqlTypeName; every other type uses the base mapping.
		/// </summary>
		protected internal override int MapClrTypeName(Type type)
		{
			int result;
			if (StringUtil.EX(type.Name, "sqlhierarchyid"))
			{
				result = 1;
			}
			else
			{
				result = base.MapClrTypeName(type);
			}
			return result;
		}

		/// <summary>
		/// Builds an SpParameterInfo from an INFORMATION_SCHEMA parameters row, choosing the size
		/// column by type code.
		/// </summary>
		protected internal override SpParameterInfo BuildSpParameterInfo(ResultReader rs, string catalog, string schema, string proc)
		{
			string procName = rs.J("specific_name");
			string schema2 = rs.W("specific_schema", schema);
			string text = rs.J("parameter_name");
			int num = this.MapSqlTypeName(rs.J("data_type"));
			// 2000 is the default size and also the fallback for the precision lookups below.
			int num2 = rs.V("character_maximum_length", 2000);
			// Codes 17, 6 and 5 take datetime_precision; the numeric codes in the next branch take
			// numeric_precision; other codes keep the character length.
			if (num == 17 || num == 6 || num == 5)
			{
				num2 = rs.V("datetime_precision", num2);
			}
			else
			{
				if (num == 11 || num == 10 || num == 2 || num == 12 || num == 8 || num == 15 || num == 7 || num == 21)
				{
					num2 = rs.V("numeric_precision", num2);
				}
			}
			// Code 3 always has size 1, the same as in BuildColumnInfo.
			if (num == 3)
			{
				num2 = 1;
			}
			int paramType = this.GetParameterDirection(rs.J("parameter_mode"));
			int ordinalPosition = rs.Y("ordinal_position");
			// The id is four bracketed parts with '@' before the parameter: catalog Sales, schema
			// dbo, procedure GetOrders and name x give "[Sales].[dbo].[GetOrders].[@x]".
			SpParameterInfo result = new SpParameterInfo(ordinalPosition, StringUtil.Format("[{0}].[{1}].[{2}].[@{3}]", new string[]
			{
				catalog,
				schema2,
				procName,
				text
			}), catalog, schema2, procName, text, paramType, num, num2, PrecisionMapper.R(num, num2), rs.Y("numeric_scale"), false, false, RealDbDataAccess.GetDataTypeName2(num), null, null);
			return result;
		}

		/// <summary>
		/// Maps a data_type name to the type code used by BuildColumnInfo; unlike MapSqlTypeName it
		/// covers datetime, date, time, decimal, numeric and the integer and float names directly,
		/// and never defers to a base. For example "money" gives 7 and "tinyint" gives 2.
		/// </summary>
		protected internal int GetSqlTypeCode(string dataType)
		{
			int result;
			if (StringUtil.NameEquals(dataType, "bit"))
			{
				result = 3;
			}
			else
			{
				if (StringUtil.NameEquals(dataType, "datetimeoffset") || StringUtil.NameEquals(dataType, "datetime2") || StringUtil.NameEquals(dataType, "datetime") || StringUtil.NameEquals(dataType, "smalldatetime"))
				{
					result = 6;
				}
				else
				{
					if (StringUtil.NameEquals(dataType, "date"))
					{
						result = 5;
					}
					else
					{
						if (StringUtil.NameEquals(dataType, "time"))
						{
							result = 17;
						}
						else
						{
							if (StringUtil.NameEquals(dataType, "decimal") || StringUtil.NameEquals(dataType, "money") || StringUtil.NameEquals(dataType, "smallmoney") || StringUtil.NameEquals(dataType, "numeric"))
							{
								result = 7;
							}
							else
							{
								if (StringUtil.NameEquals(dataType, "varbinary") || StringUtil.NameEquals(dataType, "binary") || StringUtil.NameEquals(dataType, "hierarchyid") || StringUtil.NameEquals(dataType, "image") || StringUtil.NameEquals(dataType, "geography") || StringUtil.NameEquals(dataType, "timestamp"))
								{
									result = 1;
								}
								else
								{
									if (StringUtil.NameEquals(dataType, "bigint"))
									{
										result = 12;
									}
									else
									{
										if (StringUtil.NameEquals(dataType, "int"))
										{
											result = 11;
										}
										else
										{
											if (StringUtil.NameEquals(dataType, "smallint"))
											{
												result = 10;
											}
											else
											{
												if (StringUtil.NameEquals(dataType, "tinyint"))
												{
													result = 2;
												}
												else
												{
													if (StringUtil.NameEquals(dataType, "real"))
													{
														result = 15;
													}
													else
													{
														if (StringUtil.NameEquals(dataType, "float"))
														{
															result = 8;
														}
														else
														{
															if (StringUtil.NameEquals(dataType, "uniqueidentifier"))
															{
																result = 9;
															}
															else
															{
																if (StringUtil.NameEquals(dataType, "char") || StringUtil.NameEquals(dataType, "nchar") || StringUtil.NameEquals(dataType, "varchar") || StringUtil.NameEquals(dataType, "nvarchar") || StringUtil.NameEquals(dataType, "text") || StringUtil.NameEquals(dataType, "ntext"))
																{
																	result = 16;
																}
																else
																{
																	// Any name not listed above, such as xml or
																	// sql_variant, ends with code 16, the same as the
																	// character types.
																	result = 16;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Only Boolean is changed, to Int32; every other DbType is returned as it is.
		/// </summary>
		protected internal override DbType MapDbType(DbType systemTypeDbType)
		{
			DbType result;
			if (systemTypeDbType != DbType.Boolean)
			{
				result = systemTypeDbType;
			}
			else
			{
				result = DbType.Int32;
			}
			return result;
		}

		/// <summary>
		/// Converts a value for the target type code: it unwraps DataValueWrapper, enforces the
		/// date range, turns bool into 0/1 and null binary into SqlBinary.Null, then turns any
		/// resulting TimeSpan into text or a DateTime.
		/// </summary>
		protected internal override object ConvertValue(object value, int targetType, int compensatory)
		{
			object value2 = value;
			// Wrapped values are converted first, honoring StoreGmtDateTime, and the switch below
			// works on that result.
			if (value is DataValueWrapper)
			{
				value2 = RealDbDataAccess.ConvertTimeSpan((DataValueWrapper)value, this.StoreGmtDateTime);
			}
			int num = targetType;
			switch (num)
			{
			case 5:
			case 6:
			case 27:
				// Only real DateTime values are range-checked; any other value for codes 5, 6 and
				// 27 passes through unchanged.
				if (value2 is System.DateTime)
				{
					System.DateTime dateTime = (System.DateTime)value2;
					if (StringUtil.Wi(dateTime, validTo) || StringUtil.Wt(dateTime, validFrom))
					{
						// With the InvalidDateReplacement bit set, an out-of-range date becomes
						// null instead of an error.
						if ((compensatory & RealDbDataAccess.InvalidDateReplacement) > 0)
						{
							value2 = null;
						}
						else
						{
							// The message shows the caller's original value, not the unwrapped
							// one.
							throw ErrorFormatter2.S("RealDbException", "Data time [{0}] does not fall within the expected range.", new object[]
							{
								value.ToString()
							});
						}
					}
				}
				break;
			case 3:
				// Tests the original value: true becomes 1 and false 0, and a non-bool value keeps
				// its unwrapped form.
				if (value is bool)
				{
					value2 = ((bool)value ? 1 : 0);
				}
				break;
			case 1:
				// A null becomes SqlBinary.Null; non-null values are left as unwrapped.
				if (value == null)
				{
					value2 = System.Data.SqlTypes.SqlBinary.Null;
				}
				break;
			default:
				// The default branch passes the original value to the base, not the unwrapped one.
				value2 = base.ConvertValue(value, targetType, compensatory);
				break;
			}
			// This step runs after every branch, so a TimeSpan from any of them is reshaped.
			if (value2 is TimeSpan)
			{
				TimeSpan timeSpan = (TimeSpan)value2;
				// With TruncateMode set, the time part becomes text: 13:45:10.25 gives
				// "13:45:10.250", and whole days are dropped.
				if ((compensatory & RealDbDataAccess.TruncateMode) > 0)
				{
					value2 = timeSpan.ToString("hh':'mm':'ss'.'fff");
				}
				else
				{
					// Otherwise the span becomes a DateTime in validFrom's year and month with day
					// Days + 1, e.g. 2 days 01:30 gives the third day at 01:30.
					value2 = new System.DateTime(1753, 1, timeSpan.Days + 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
				}
			}
			object result = value2;
			return result;
		}

		/// <summary>
		/// Delegates to the base unchanged.
		/// </summary>
		protected internal override TableInfo[] GetTablesOfType(string catalog, string schemaName, bool phony)
		{
			TableInfo[] array = base.GetTablesOfType(catalog, schemaName, phony);
			return array;
		}

		/// <summary>
		/// Turns a statement into SQL Server text: table and column renames become sp_rename calls,
		/// and everything else is run through the query modifier, built with limit and offset
		/// enabled, then rewritten and paged.
		/// </summary>
		public override string BuildSqlText(SqlStatement statement)
		{
			string text;
			if (statement != null && statement is SqlAlterTableStatement)
			{
				SqlAlterTableStatement sqlAlterTableStatement = (SqlAlterTableStatement)statement;
				// Produces EXEC sp_rename N'old', N'new', with single quotes doubled in both names
				// so they stay inside the N'' literals.
				if (sqlAlterTableStatement.GetAlterTableAction() is ReNameTableAction)
				{
					ReNameTableAction reNameTableAction = (ReNameTableAction)sqlAlterTableStatement.GetAlterTableAction();
					text = StringUtil.Format("EXEC sp_rename N'{0}', N'{1}'", new string[]
					{
						this.EscapeQuotes(this.BuildTableName(sqlAlterTableStatement.GetTable())),
						this.EscapeQuotes(base.NormalizeIdentifier(reNameTableAction.GetNameToTable().GetName()))
					});
					return text;
				}
				if (sqlAlterTableStatement.GetAlterTableAction() is ReNameColumnAction)
				{
					ReNameColumnAction reNameColumnAction = (ReNameColumnAction)sqlAlterTableStatement.GetAlterTableAction();
					// The source column is qualified with the full table name and escaped as a
					// whole, and the third sp_rename argument 'COLUMN' names the kind of object.
					string text2 = this.EscapeQuotes(this.BuildTableName(sqlAlterTableStatement.GetTable()) + "." + this.rebuildOptions.QuoteIdentifierWithDot(this.EncodeIdentifier(reNameColumnAction.GetSrcColumn().GetColumnName())));
					text = StringUtil.Format("EXEC sp_rename N'{0}', N'{1}', 'COLUMN'", new string[]
					{
						text2,
						this.EscapeQuotes(base.NormalizeIdentifier(reNameColumnAction.GetNameToColumn().GetColumnName()))
					});
					return text;
				}
			}
			else if (statement != null && statement is SqlSelectStatement && ((SqlSelectStatement)statement).GetOffset() > 0 && this.GetServerVersion().S < 10)
			{
				// Selects with an offset are rejected on servers whose S is below 10.
				throw this.CreateException("The SQLServer 2005 and below does not support OFFSET keyword.");
			}
			SqlParser sqlParser = new SqlParser(statement);
			if (this.queryModifier != null)
			{
				this.queryModifier.Modify(sqlParser);
			}
			SqlBuilder sb = SqlBuilder.CreateBuilder(tt.g);
			// The clone keeps the shared rebuildOptions from being changed by the two settings
			// below.
			RebuildOptions rebuildOptions = this.rebuildOptions.Clone();
			rebuildOptions.SetUseLimit(true);
			rebuildOptions.SetUseOffset(true);
			sb.SetBuildOptions(rebuildOptions);
			sb.SetStatement(sqlParser.GetStatement());
			string sqlCommand = sb.Build();
			// The built text is parsed again so that RewriteQuery works on a fresh statement tree.
			text = this.RewriteQuery(SqlParser.Parse(sqlCommand));
			return text;
		}

		/// <summary>
		/// Renders a table reference with the dialect and the shared rebuildOptions, so MERGE, lock
		/// and temp-table text all quote names the same way.
		/// </summary>
		protected internal override string BuildTableName(SqlTable table)
		{
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder(this.dialect.dN());
			sqlBuilder.SetBuildOptions(this.rebuildOptions);
			string result = sqlBuilder.BuildTable(table);
			return result;
		}

		/// <summary>
		/// Adds the parameter through the base, then, for type 16 when UseUnicodeString is false,
		/// sets SqlDbType on the parameter just added to 22.
		/// </summary>
		protected internal override void AddParameter(DbCommand cmd, int index, string paramName, int type, object value, int compensatory)
		{
			base.AddParameter(cmd, index, paramName, type, value, compensatory);
			if (type == 16 && !this.UseUnicodeString)
			{
				DbParameter dbParameter = cmd.Parameters[cmd.Parameters.Count - 1];
				// Reflection sets SqlDbType on whichever provider's parameter class CreateDialect
				// chose, without naming that class; it relies on the base having appended the
				// parameter last.
				dbParameter.GetType().GetProperty("SqlDbType").SetValue(dbParameter, 22, null);
			}
		}

		/// <summary>
		/// Lists the SQL Server types offered for each type code: 16 entries when the version's S
		/// is above 8, and 14 when it is 8 or less, which also happens when the version lookup
		/// fails.
		/// </summary>
		protected internal override ColumnItem BuildTypeInfoList()
		{
			ColumnItem list = new ColumnItem();
			int num = 0;
			try
			{
				// A failure here is logged and leaves num at 0, which gives the list for older
				// servers.
				num = this.GetServerVersion().S;
			}
			catch (Exception arg)
			{
				this.LogError(RealDbDataAccess.WarningLevel, "[Sql Server] Retrieveing server version is failed. Error:{0}", new string[]
				{
					StringUtil.ExceptionMessage(arg)
				});
			}
			// nvarchar with a {0} length placeholder, and accepted names covering all four
			// character types.
			list.Add(new TypeInfo
			{
				M = "nvarchar",
				C = 16,
				O = 4000,
				r = "nvarchar({0})",
				i = "length",
				u = "VARCHAR",
				c = false,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"nvarchar",
					"varchar",
					"char",
					"nchar"
				}
			});
			// The max-length nvarchar, varbinary, date and time entries are added only when S is
			// above 8.
			if (num > 8)
			{
				list.Add(new TypeInfo
				{
					M = "nvarchar",
					C = 16,
					O = 2147483647,
					r = "nvarchar",
					i = "max length",
					u = "VARCHAR",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"nvarchar",
						"varchar",
						"char",
						"nchar"
					}
				});
			}
			list.Add(new TypeInfo
			{
				M = "bit",
				C = 3,
				O = 1,
				r = "bit",
				i = null,
				u = "BIT",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"bit"
				}
			});
			// The two varbinary entries are added on newer servers; older ones get a single image
			// entry for code 1.
			if (num > 8)
			{
				list.Add(new TypeInfo
				{
					M = "varbinary",
					C = 1,
					O = 1000,
					r = "varbinary({0})",
					i = "length",
					u = "BINARY",
					c = false,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"image",
						"varbinary",
						"binary"
					}
				});
				list.Add(new TypeInfo
				{
					M = "varbinary",
					C = 1,
					O = 2147483647,
					r = "varbinary",
					i = "max length",
					u = "BINARY",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"image",
						"varbinary",
						"binary"
					}
				});
			}
			else
			{
				// Older servers have no varbinary entries, so image serves code 1.
				list.Add(new TypeInfo
				{
					M = "image",
					C = 1,
					O = 2147483647,
					r = "image",
					i = null,
					u = "BINARY",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"image",
						"varbinary",
						"binary"
					}
				});
			}
			list.Add(new TypeInfo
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
				Q = null,
				aun = new string[]
				{
					"bigint"
				}
			});
			list.Add(new TypeInfo
			{
				M = "int",
				C = 11,
				O = 10,
				r = "int",
				i = null,
				u = "INTEGER",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"int"
				}
			});
			list.Add(new TypeInfo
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
				Q = null,
				aun = new string[]
				{
					"smallint"
				}
			});
			list.Add(new TypeInfo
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
				Q = null,
				aun = new string[]
				{
					"float"
				}
			});
			list.Add(new TypeInfo
			{
				M = "float",
				C = 8,
				O = 53,
				r = "float({0})",
				i = "precision",
				u = "DOUBLE",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"double"
				}
			});
			list.Add(new TypeInfo
			{
				M = "decimal",
				C = 7,
				O = 38,
				r = "decimal({0},{1})",
				i = "precision, scale",
				u = "DECIMAL",
				c = true,
				X = false,
				e = "38",
				Q = "0",
				aun = new string[]
				{
					"decimal",
					"money",
					"numeric"
				}
			});
			// On newer servers codes 5 and 17 map to date and time; on older ones both map to
			// datetime.
			if (num > 8)
			{
				list.Add(new TypeInfo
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
					Q = null,
					aun = new string[]
					{
						"date"
					}
				});
				list.Add(new TypeInfo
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
					Q = null,
					aun = new string[]
					{
						"time"
					}
				});
			}
			else
			{
				// datetime stands in for code 5 here, still accepting only the name "date".
				list.Add(new TypeInfo
				{
					M = "datetime",
					C = 5,
					O = 3,
					r = "datetime",
					i = null,
					u = "DATE",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"date"
					}
				});
				list.Add(new TypeInfo
				{
					M = "datetime",
					C = 17,
					O = 5,
					r = "datetime",
					i = null,
					u = "TIME",
					c = true,
					X = true,
					e = null,
					Q = null,
					aun = new string[]
					{
						"time"
					}
				});
			}
			list.Add(new TypeInfo
			{
				M = "datetime",
				C = 6,
				O = 8,
				r = "datetime",
				i = null,
				u = "TIMESTAMP",
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"datetime",
					"datetime2",
					"smalldatetime"
				}
			});
			// The -99 code entry with its fixed datetimeoffset(7) name is added for every server
			// version.
			list.Add(new TypeInfo
			{
				M = "datetimeoffset(7)",
				C = -99,
				O = 7,
				r = "datetimeoffset(7)",
				i = null,
				u = null,
				c = true,
				X = true,
				e = null,
				Q = null,
				aun = new string[]
				{
					"datetimeoffset"
				}
			});
			list.Add(new TypeInfo
			{
				M = "uniqueidentifier",
				C = 9,
				O = 16,
				r = "uniqueidentifier",
				i = null,
				u = "UUID",
				c = false,
				X = false,
				e = null,
				Q = null,
				aun = new string[]
				{
					"uniqueidentifier"
				}
			});
			// The order of additions is kept in the returned list.
			ColumnItem result = list;
			return result;
		}

		/// <summary>
		/// Encodes the name with brackets and then quotes it the way the shared rebuildOptions do;
		/// used for every identifier written into MERGE text and schema queries.
		/// </summary>
		protected internal string QuoteName(string name)
		{
			string text = this.EncodeIdentifier(name);
			string result = this.rebuildOptions.QuoteIdentifierWithDot(text);
			return result;
		}

		/// <summary>
		/// Accepts exactly three provider names, compared with NameEquals; a name that passes the
		/// BH test is never accepted.
		/// </summary>
		public static bool IsSqlServerProvider(string providerName)
		{
			bool result = !StringUtil.BH(providerName) && (StringUtil.NameEquals(providerName, "microsoft sql server") || StringUtil.NameEquals(providerName, "System.Data.SqlClient") || StringUtil.NameEquals(providerName, "Microsoft.Data.SqlClient"));
			return result;
		}

		/// <summary>
		/// Returns 1 when the Edition server property matches SqlAzure, otherwise 0; query failures
		/// are logged as a warning and also give 0.
		/// </summary>
		private int GetServerEdition()
		{
			ResultReader reader = null;
			try
			{
				reader = this.ExecuteReaderQuery("select convert(varchar(200), serverproperty('Edition')) as [edition];", null);
				reader.S();
				var text = reader.J("edition");
				// Only this EX match returns 1; any other edition text returns 0.
				if (StringUtil.EX(text, SqlAzure))
				{
					return 1;
				}
				return 0;
			}
			catch (Exception)
			{
				this.LogMessage("Unable to get SQLServer edition.", RealDbDataAccess.WarningLevel);
			}
			finally
			{
				// P() is called in finally on any reader that was opened, and errors from that
				// call are ignored so they cannot replace the result.
				if (reader != null)
				{
					try
					{
						reader.P();
					}
					catch (Exception)
					{
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Builds the schema-listing SQL; the schema argument is the quoted catalog from
		/// GetSchemas, used as a name prefix and for the TABLE_CATALOG value.
		/// </summary>
		private string BuildSchemaQuery(string schema)
		{
			string text;
			string text2;
			string text3;
			// Servers with S at 8 or less read schema names from sysusers, and their excluded-name
			// list also contains 'public'; newer servers read sys.schemas.
			if (this.GetServerVersion().S <= 8)
			{
				text = " ('guest','INFORMATION_SCHEMA','sys','db_owner', 'db_accessadmin', 'db_securityadmin', 'db_ddladmin'  ,'db_backupoperator','db_datareader','db_datawriter','db_denydatareader','db_denydatawriter','public') ";
				text2 = "sysusers";
				text3 = "sysusers.name";
			}
			else
			{
				text = " ('guest','INFORMATION_SCHEMA','sys','db_owner', 'db_accessadmin', 'db_securityadmin', 'db_ddladmin'  ,'db_backupoperator','db_datareader','db_datawriter','db_denydatareader','db_denydatawriter') ";
				text2 = "sys.schemas";
				text3 = "sys.schemas.name";
				// On newer servers a catalog prefixes sys.schemas so that the listing comes from
				// that database.
				if (!StringUtil.BH(schema))
				{
					text2 = schema + "." + text2;
					text3 = schema + "." + text3;
				}
			}
			// The first column is always the schema name as TABLE_SCHEMA; only the TABLE_CATALOG
			// expression changes below.
			string text4 = "select " + text3 + " 'TABLE_SCHEMA',";
			string result;
			// When the EX test against "" holds, TABLE_CATALOG is null and the where clause added
			// below keeps only the listed names.
			if (StringUtil.EX(schema, ""))
			{
				text4 += "null 'TABLE_CATALOG' ";
			}
			else
			{
				string text5 = text4;
				text4 = string.Concat(new string[]
				{
					text5,
					" CASE WHEN ",
					text3,
					"  IN ",
					text,
					" THEN null ELSE "
				});
				// Listed system names get a null catalog; others get PARSENAME of the quoted
				// catalog, which strips the brackets, or DB_NAME() on older servers or when no
				// catalog was given.
				if (!StringUtil.BH(schema) && this.GetServerVersion().S > 8)
				{
					text4 = text4 + "PARSENAME('" + this.EscapeQuotes(schema) + "', 1) ";
				}
				else
				{
					text4 += " DB_NAME() ";
				}
				text4 += " END 'TABLE_CATALOG' ";
			}
			text4 = text4 + "   from " + text2;
			if (StringUtil.EX(schema, ""))
			{
				string text5 = text4;
				text4 = string.Concat(new string[]
				{
					text5,
					" where ",
					text3,
					" in ",
					text
				});
			}
			// Sorted by TABLE_CATALOG first and then by TABLE_SCHEMA.
			text4 += " order by 2, 1";
			result = text4;
			return result;
		}

		/// <summary>
		/// Builds MERGE text from two table names, the column names and the positions of the key
		/// columns in that list: keys go into ON, the other columns into UPDATE SET, and every
		/// column into INSERT.
		/// </summary>
		private string BuildMergeSql(string param1, string param2, ExpressionList<string> param3, int[] param4)
		{
			SqlTextBuilder sb = new SqlTextBuilder();
			SqlTextBuilder sb2 = new SqlTextBuilder();
			SqlTextBuilder sb3 = new SqlTextBuilder();
			SqlTextBuilder sb4 = new SqlTextBuilder();
			int num = 0;
			// One pass per column writes to up to four lists: the ON keys, the SET list, the
			// insert columns and the values.
			while (num < param3.Tr())
			{
				string @string = param3.jC(num);
				if (sb3.I() > 0)
				{
					sb3.sK(",");
				}
				sb3.sK(this.QuoteName(@string));
				bool flag = false;
				int num2 = 0;
				// Compares against the positions in param3, so [Id, Name] with keys [0] gives
				// "A.Id=B.Id" in ON and "A.Name=B.Name" in SET, with each name passed through
				// QuoteName.
				while (num2 < param4.Length)
				{
					if (param4[num2] == num)
					{
						flag = true;
						if (sb.I() > 0)
						{
							sb.sK(" AND ");
						}
						sb.sK("A.").sK(this.QuoteName(@string)).sK("=B.").sK(this.QuoteName(@string));
					}
					num2++;
				}
				// Key columns are never updated; they only appear in the match condition and the
				// insert lists.
				if (!flag)
				{
					if (sb2.I() > 0)
					{
						sb2.sK(",");
					}
					sb2.sK("A.").sK(this.QuoteName(@string)).sK("=B.").sK(this.QuoteName(@string));
				}
				// Inserted values always come from alias B, param2.
				if (sb4.I() > 0)
				{
					sb4.sK(",");
				}
				sb4.sK("B.").sK(this.QuoteName(@string));
				num++;
			}
			string text = "MERGE ";
			string arg = param1;
			string str = " AS A USING ";
			string arg2 = param2;
			string str2 = " AS B ON (";
			string arg3 = sb.ToString();
			string str3 = ")";
			// When every column is a key, the WHEN MATCHED UPDATE clause is left out entirely.
			string str4 = (sb2.I() > 0) ? (" WHEN MATCHED THEN UPDATE SET " + sb2.ToString()) : "";
			string str5 = " WHEN NOT MATCHED THEN INSERT (";
			string arg4 = sb3.ToString();
			string str6 = ") VALUES (";
			string arg5 = sb4.ToString();
			string str7 = ");";
			// For the example: "MERGE p1 AS A USING p2 AS B ON (A.Id=B.Id) WHEN MATCHED THEN
			// UPDATE SET A.Name=B.Name WHEN NOT MATCHED THEN INSERT (Id,Name) VALUES
			// (B.Id,B.Name);".
			return string.Concat(new string[]
			{
				text,
				arg,
				str,
				arg2,
				str2,
				arg3,
				str3,
				str4,
				str5,
				arg4,
				str6,
				arg5,
				str7
			});
		}

		/// <summary>
		/// Asks the dialect to encode the name with "[" and "]"; if that throws, the failure is
		/// logged as a warning and the name is returned unencoded.
		/// </summary>
		private string EncodeIdentifier(string name)
		{
			try
			{
				return this.dialect.dN().EncodeIdentifier(name, "[", "]");
			}
			catch (Exception ex)
			{
				this.LogError(RealDbDataAccess.WarningLevel, "Unable to encode identity '{0}' string. Error: {1}", new string[]
				{
					name,
					ex.Message
				});
			}
			return name;
		}

		/// <summary>
		/// Doubles each single quote so the text can sit inside an N'...' literal: "it's" becomes
		/// "it''s"; input that passes the BH test is returned as it is.
		/// </summary>
		private string EscapeQuotes(string path)
		{
			string result;
			if (StringUtil.BH(path))
			{
				result = path;
			}
			else
			{
				SqlTextBuilder sb = new SqlTextBuilder();
				int num = 0;
				while (num < path.Length)
				{
					char c = path[num];
					if (c == '\'')
					{
						sb.sK(c);
					}
					sb.sK(c);
					num++;
				}
				result = sb.ToString();
			}
			return result;
		}

		/// <summary>
		/// Cuts procedure names at the first ';' with SubstringBetween(text, 0, index); names
		/// without ';', and input that passes the BH test, come back unchanged.
		/// </summary>
		private string TrimProcedureName(string text)
		{
			if (!StringUtil.BH(text))
			{
				int num = text.IndexOf(';');
				if (num >= 0)
				{
					text = StringCutter.SubstringBetween(text, 0, num);
				}
			}
			string result = text;
			return result;
		}

		/// <summary>
		/// For SELECT statements, first applies the PredictTrue normalization and then the SQL
		/// Server rewriter; every statement then goes through BuildPagedQuery.
		/// </summary>
		private string RewriteQuery(SqlParser baseSql)
		{
			if (baseSql.GetStatement() != null && baseSql.GetStatement() is SqlSelectStatement)
			{
				NormalizationOptionBuilder normalizationOptionBuilder = new NormalizationOptionBuilder();
				normalizationOptionBuilder.Config(NormalizationOptions.PredictTrue, true);
				baseSql.Normalize(normalizationOptionBuilder.Build(), (IDataMetadata)null);
				SqlServerDataAccess.SqlServerQueryRewriter sb = new SqlServerDataAccess.SqlServerQueryRewriter(this, true, true);
				sb.Modify(baseSql);
			}
			string result = this.BuildPagedQuery(baseSql, this.rebuildOptions, this.dialect.dN());
			return result;
		}

		/// <summary>
		/// Turns a select that has both a limit and an offset into a ROW_NUMBER() window query;
		/// anything else is built directly.
		/// </summary>
		private string BuildPagedQuery(SqlParser parser, RebuildOptions options, Dialect dialect)
		{
			SqlQueryStatement sqlQueryStatement = parser.GetSelect();
			SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder(dialect);
			sqlBuilder.SetBuildOptions(options);
			// Both values must be above 0 for the window form, so an offset without a limit, or a
			// limit without an offset, is built unchanged.
			if (sqlQueryStatement != null && sqlQueryStatement.GetLimit() > 0 && sqlQueryStatement.GetOffset() > 0)
			{
				// ROW_NUMBER() needs an ordering, so a paged select without ORDER BY throws.
				if (sqlQueryStatement.GetOrderBy().Size() <= 0)
				{
					throw new System.Exception("SQL Server requires OrderBy clause to be set when Limit is used.");
				}
				int offset = sqlQueryStatement.GetOffset();
				int limit = sqlQueryStatement.GetLimit();
				sqlQueryStatement.SetLimitExpr(new SqlValueExpression(SqlValueType.NUMBER, (sqlQueryStatement.GetLimit() + offset).ToString()));
				sqlQueryStatement.SetLimitExpr(new SqlValueExpression(SqlValueType.NUMBER, limit.ToString()));
				SqlTextBuilder sb = new SqlTextBuilder();
				SqlCollection<SqlColumn> columns = sqlQueryStatement.GetColumns();
				// The outer and inner select lists use column aliases qualified by the
				// derived-table names, so both levels refer to the same result columns.
				sb.sK("SELECT ").sK(this.BuildColumnList(columns, "RowConstrainedResult", options)).sK(" FROM (SELECT ROW_NUMBER() OVER (").sK(this.BuildOrderByClause(sqlQueryStatement, options)).sK(") AS RowNum, ");
				sb.sK(this.BuildColumnList(columns, "InnerQueryResult", options)).sK(" FROM ");
				// The inner copy drops ORDER BY, limit and offset; the ordering lives only in the
				// OVER clause and the final ORDER BY RowNum.
				SqlQueryStatement sqlQueryStatement2 = (SqlQueryStatement)sqlQueryStatement.Clone();
				sqlQueryStatement2.SetOrderBy(null);
				sqlQueryStatement2.SetLimitExpr(null);
				sqlQueryStatement2.SetOffsetExpr(null);
				sb.sK("(").sK(sqlBuilder.Build(sqlQueryStatement2)).sK(") AS InnerQueryResult");
				// Offset 20 and limit 10 give "RowNum >= 21 AND RowNum < 31", which is rows 21 to
				// 30.
				sb.sK(") AS RowConstrainedResult WHERE RowNum >= ").sK(offset + 1).sK(" AND RowNum < ").sK(limit + offset + 1).sK(" ORDER BY RowNum");
				return sb.ToString();
			}
			return sqlBuilder.Build(parser.GetStatement());
		}

		/// <summary>
		/// Writes each sort spec as its quoted resolved column name plus ASC or DESC,
		/// comma-separated: a ascending and b descending give "ORDER BY a ASC ,b DESC ", with names
		/// quoted.
		/// </summary>
		private string BuildOrderByClause(SqlQueryStatement stmt, RebuildOptions options)
		{
			string text = "ORDER BY ";
			int num = 0;
			while (num < stmt.GetOrderBy().Size())
			{
				string text2 = ",";
				SqlOrderSpec sqlOrderSpec = stmt.GetOrderBy().Get(num);
				string text3 = options.QuoteIdentifier(sqlOrderSpec.GetResolvedColumnName());
				// Any order other than Asc is written as DESC.
				bool flag = sqlOrderSpec.GetOrder() == SortOrder.Asc;
				if (num == 0)
				{
					text2 = "";
				}
				text = text + text2 + text3 + (flag ? " ASC " : " DESC ");
				num++;
			}
			return text;
		}

		/// <summary>
		/// Lists each column as viewName.alias joined by ", "; it uses only aliases, so every
		/// column is expected to have one.
		/// </summary>
		private string BuildColumnList(SqlCollection<SqlColumn> columns, string viewName, RebuildOptions options)
		{
			SqlTextBuilder sb = new SqlTextBuilder();
			SqlCollectionEnum<SqlColumn> enumerator = columns.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SqlColumn current = enumerator.Current;
					if (sb.I() > 0)
					{
						sb.sK(", ");
					}
					// Both the derived-table name and the alias go through QuoteIdentifier.
					sb.sK(options.QuoteIdentifier(viewName)).sK(".").sK(options.QuoteIdentifier(current.GetAlias()));
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			string result = sb.ToString();
			return result;
		}

		/// <summary>
		/// Maps one sp_pkeys row: KEY_SEQ, PK_NAME and the table qualifier, owner, name and column.
		/// </summary>
		private PrimaryKeyInfo ReadPrimaryKeyInfo(ResultReader resultSet)
		{
			PrimaryKeyInfo result = new PrimaryKeyInfo(resultSet.F("KEY_SEQ"), resultSet.J("PK_NAME"), resultSet.J("TABLE_QUALIFIER"), resultSet.J("TABLE_OWNER"), resultSet.J("TABLE_NAME"), resultSet.J("COLUMN_NAME"), null);
			return result;
		}

		/// <summary>
		/// Builds a T-SQL batch that, when the temporary flag is set, drops an existing target,
		/// copies the source's structure with no rows, collects the source's primary-key columns
		/// with a cursor and adds them as the target's primary key.
		/// </summary>
		private SqlTextBuilder BuildTempTableScript(SqlTable srcTable, SqlTable targetTable, bool temporary)
		{
			string arg = this.BuildTableName(targetTable);
			SqlTextBuilder result = new SqlTextBuilder();
			// Older servers (S at 8 or less) declare the query and key-list variables as
			// nvarchar(4000); newer ones use nvarchar(max).
			if (this.GetServerVersion().S <= 8)
			{
				result.sK("DECLARE @column_name nvarchar(255), @query nvarchar(4000), @table_name nvarchar(255), @temp_table_name nvarchar(255), @primarykeys nvarchar(4000), @force_new BIT\n");
			}
			else
			{
				result.sK("DECLARE @column_name nvarchar(255), @query nvarchar(max), @table_name nvarchar(255), @temp_table_name nvarchar(255), @primarykeys nvarchar(max), @force_new BIT\n");
			}
			// Table names go in as N'' literals with quotes doubled, so both names can hold any
			// identifier text.
			result.sK("SET @table_name = N'").sK(this.EscapeQuotes(this.BuildTableName(srcTable))).sK("'\n");
			result.sK("SET @temp_table_name = N'").sK(this.EscapeQuotes(arg)).sK("'\n");
			result.sK("SET @force_new = ").sK(temporary ? "1" : "0").sK("\n");
			result.sK("\n");
			// The target is dropped only when @force_new is 1 and OBJECT_ID finds a user table of
			// that name.
			result.sK("IF (@force_new = 1) AND (OBJECT_ID(@temp_table_name, 'U') IS NOT NULL)\n");
			result.sK("BEGIN\n");
			result.sK("   SET @query = N'DROP TABLE ' + @temp_table_name\n");
			result.sK("   EXEC sp_executesql @query;\n");
			result.sK("END\n");
			result.sK("\n");
			// WHERE 1=0 copies the columns and types but no rows.
			result.sK("SET @query = N'SELECT * INTO ' + @temp_table_name + ' FROM ' + @table_name + ' WHERE 1=0'\n");
			result.sK("EXEC sp_executesql @query;\n");
			result.sK("\n");
			// The key-column query takes the same two forms as GetColumns: status bits from
			// sysconstraints on older servers and sys.key_constraints of type 'PK' on newer ones.
			result.sK("DECLARE contact_cursor CURSOR FOR\n");
			if (this.GetServerVersion().S <= 8)
			{
				result.sK("SELECT ccs.COLUMN_NAME FROM\n");
				result.sK("(SELECT c.name as COLUMN_NAME,\n");
				result.sK("CASE WHEN cs.status & 5 = 5 THEN 0\n");
				result.sK("WHEN cs.status & 4 = 4 THEN 0\n");
				result.sK("WHEN cs.status & 3 = 3 THEN 0\n");
				result.sK("WHEN cs.status & 2 = 2 THEN 0\n");
				result.sK("WHEN cs.status & 1 = 1 THEN 1\n");
				result.sK("END AS IS_KEY\n");
				result.sK("FROM sysconstraints cs\n");
				result.sK("INNER JOIN sysindexkeys ik ON cs.id = ik.id\n");
				result.sK("INNER JOIN syscolumns c ON ik.id = c.id AND ik.colid = c.colid\n");
				result.sK("WHERE c.id = OBJECT_ID(@table_name)) AS ccs\n");
				result.sK("WHERE ccs.is_KEY = 1;\n");
			}
			else
			{
				result.sK("SELECT c.name as COLUMN_NAME FROM sys.key_constraints kc\n");
				result.sK("  INNER JOIN sys.index_columns ic ON kc.parent_object_id = ic.object_id  and kc.unique_index_id = ic.index_id\n");
				result.sK("  INNER JOIN sys.columns c ON ic.object_id = c.object_id AND ic.column_id = c.column_id WHERE kc.type = 'PK' and c.object_id = OBJECT_ID(@table_name);\n");
			}
			result.sK("\n");
			result.sK("OPEN contact_cursor;\n");
			result.sK("FETCH NEXT FROM contact_cursor\n");
			result.sK("INTO @column_name;\n");
			result.sK("\n");
			// Builds a comma list of QUOTENAME'd column names, e.g. Id and Code give
			// "[Id],[Code]"; these lines have no newline, which T-SQL accepts.
			result.sK("SET @primarykeys = NULL\n");
			result.sK("WHILE @@FETCH_STATUS = 0\n");
			result.sK("BEGIN\n");
			result.sK("  IF @primarykeys IS NULL");
			result.sK("  BEGIN");
			result.sK("    SET @primarykeys = QUOTENAME(@column_name)");
			result.sK("  END");
			result.sK("  ELSE");
			result.sK("  BEGIN");
			result.sK("    SET @primarykeys = @primarykeys + ',' + QUOTENAME(@column_name)");
			result.sK("  END");
			result.sK("  FETCH NEXT FROM contact_cursor\n");
			result.sK("    INTO @column_name;\n");
			result.sK("END\n");
			result.sK("\n");
			result.sK("CLOSE contact_cursor;\n");
			result.sK("DEALLOCATE contact_cursor;");
			// The collected list becomes the target's primary key through a dynamic ALTER TABLE.
			result.sK("SET @query = N'ALTER TABLE ' + @temp_table_name + ' ADD PRIMARY KEY (' + @primarykeys + ')'\n");
			result.sK("EXEC sp_executesql @query;\n");
			return result;
		}

		/// <summary>
		/// A query modifier for SQL Server: it rewrites INDEXOF into CHARINDEX minus 1, swaps
		/// charindex arguments, and turns search calls in conditions into CONTAINS predicates.
		/// </summary>
		internal sealed class SqlServerQueryRewriter : QueryModifier
		{
			public SqlServerQueryRewriter(RealDbDataAccess dataAccess, bool processSelectStatement, bool processWhereCondition) : base(dataAccess, processSelectStatement, processWhereCondition)
			{

			}

			/// <summary>
			/// Rewrites two formula columns and returns every other column unchanged.
			/// </summary>
			protected override SqlColumn Visit(SqlColumn column)
			{
				SqlColumn result;
				if (column is SqlFormulaColumn)
				{
					SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)column;
					// A charindex column is rebuilt with its first two parameters swapped, keeping
					// its alias.
					if (StringUtil.NameEquals(sqlFormulaColumn.GetColumnName(), "charindex"))
					{
						SqlCollection<SqlExpression> parameters = sqlFormulaColumn.GetParameters();
						SqlExpression first = parameters.Get(0);
						SqlExpression sqlExpression = parameters.Get(1);
						parameters.Set(0, sqlExpression);
						parameters.Set(1, first);
						result = new SqlFormulaColumn(sqlFormulaColumn.GetColumnName(), sqlFormulaColumn.GetAlias(), parameters);
						return result;
					}
					// INDEXOF(s, 'x') becomes CHARINDEX('x', s) - 1, so a match at the first
					// character gives 0 and no match gives -1, since CHARINDEX returns 0 when
					// nothing is found.
					if (StringUtil.EX(sqlFormulaColumn.GetColumnName(), "INDEXOF"))
					{
						SqlCollection<SqlExpression> parameters2 = sqlFormulaColumn.GetParameters();
						SqlExpression first2 = parameters2.Get(0);
						SqlExpression sqlExpression2 = parameters2.Get(1);
						parameters2.Set(0, sqlExpression2);
						parameters2.Set(1, first2);
						SqlFormulaColumn left = new SqlFormulaColumn("CHARINDEX", sqlFormulaColumn.GetAlias(), parameters2, sqlFormulaColumn.HasAlias(), sqlFormulaColumn.GetOverClause());
						result = new SqlOperationColumn(new SqlOperationExpression(SqlOperationType.MINUS, left, new SqlValueExpression(SqlValueType.NUMBER, "1")));
						return result;
					}
				}
				result = column;
				return result;
			}

			/// <summary>
			/// Turns a search formula into CONTAINS with grouped parameters, keeping the alias when
			/// there is one; any other formula gives null, which RewriteCriteria treats as no
			/// rewrite.
			/// </summary>
			private SqlFormulaColumn ToContainsFormula(SqlFormulaColumn formula)
			{
				if (StringUtil.NameEquals(formula.GetColumnName(), "search"))
				{
					SqlFormulaColumn result;
					if (formula.HasAlias())
					{
						result = new SqlFormulaColumn("CONTAINS", formula.GetAlias(), this.GroupSearchParameters(formula.GetParameters()), formula.GetOverClause());
						return result;
					}
					result = new SqlFormulaColumn("CONTAINS", this.GroupSearchParameters(formula.GetParameters()), formula.GetOverClause());
					return result;
				}
				return null;
			}

			/// <summary>
			/// With more than two parameters, all but the last are wrapped into one expression
			/// list: search(c1, c2, 'term') becomes CONTAINS((c1, c2), 'term'); two or fewer, or
			/// null, are returned unchanged.
			/// </summary>
			private SqlCollection<SqlExpression> GroupSearchParameters(SqlCollection<SqlExpression> parameters)
			{
				SqlCollection<SqlExpression> result;
				if (parameters != null && parameters.Size() > 2)
				{
					int num = parameters.Size();
					SqlExpression[] array = new SqlExpression[num - 1];
					for (int i = 0; i < num - 1; i++)
					{
						array[i] = parameters.Get(i);
					}
					SqlCollection<SqlExpression> sqlCollection = new SqlCollection<SqlExpression>();
					sqlCollection.Add(new SqlExpressionList(array));
					sqlCollection.Add(parameters.Get(num - 1));
					result = sqlCollection;
					return result;
				}
				result = parameters;
				return result;
			}

			/// <summary>
			/// Rewrites a comparison that has a search call on either side; when the other side is
			/// a boolean literal, the custom operator becomes "PREDICT TRUE", and a false literal
			/// wraps the result in NOT.
			/// </summary>
			private SqlConditionNode RewriteCriteria(SqlCriteria criteria)
			{
				SqlCriteria sqlCriteria = criteria;
				SqlExpression sqlExpression = criteria.GetRight();
				SqlExpression left = criteria.GetLeft();
				bool flag = false;
				bool flag2 = false;
				bool flag3 = false;
				string text = sqlCriteria.GetCustomOp();
				// Right side first: if it is a search call and the left is a boolean literal, that
				// literal picks the operator and the negation.
				if (sqlExpression is SqlFormulaColumn)
				{
					sqlExpression = this.ToContainsFormula((SqlFormulaColumn)sqlExpression);
					flag = (sqlExpression != null);
					if (flag && left is SqlValueExpression)
					{
						SqlValue sqlValue = left.Evaluate();
						if (sqlValue.GetValueType() == SqlValueType.BOOLEAN)
						{
							text = "PREDICT TRUE";
							flag3 = !sqlValue.GetValueAsBool(false);
						}
					}
				}
				// The same check with the sides swapped; when both sides pass, this check runs
				// last and sets the operator and negation.
				if (left is SqlFormulaColumn)
				{
					left = this.ToContainsFormula((SqlFormulaColumn)left);
					flag2 = (left != null);
					if (flag2 && sqlExpression is SqlValueExpression)
					{
						SqlValue sqlValue2 = sqlExpression.Evaluate();
						if (sqlValue2.GetValueType() == SqlValueType.BOOLEAN)
						{
							text = "PREDICT TRUE";
							flag3 = !sqlValue2.GetValueAsBool(false);
						}
					}
				}
				SqlConditionNode result = null;
				// Unchanged sides are taken from the original criteria, so only the search side is
				// replaced, e.g. search(col,'x') = true keeps the literal and gets
				// CONTAINS(col,'x').
				if (flag && flag2)
				{
					result = new SqlCriteria(left, sqlCriteria.GetOperator(), text, sqlExpression, sqlCriteria.GetEscape());
				}
				else
				{
					if (flag)
					{
						result = new SqlCriteria(sqlCriteria.GetLeft(), sqlCriteria.GetOperator(), text, sqlExpression, sqlCriteria.GetEscape());
					}
					else
					{
						if (flag2)
						{
							result = new SqlCriteria(left, sqlCriteria.GetOperator(), text, sqlCriteria.GetRight(), sqlCriteria.GetEscape());
						}
					}
				}
				SqlConditionNode result2;
				// search(col,'x') = false gives NOT over the rewritten criteria.
				if (flag3 && result != null)
				{
					result2 = new SqlConditionNot(result);
					return result2;
				}
				// Negation without a rewrite cannot happen here, since the flag is set only after
				// a successful conversion, but the branch would wrap the original.
				if (flag3)
				{
					result2 = new SqlConditionNot(criteria);
					return result2;
				}
				if (result != null)
				{
					result2 = result;
					return result2;
				}
				result2 = criteria;
				return result2;
			}

			/// <summary>
			/// A rewritten criteria replaces the node; everything else, including criteria left
			/// unchanged, goes to the base visitor.
			/// </summary>
			protected override SqlConditionNode Visit(SqlConditionNode condition)
			{
				SqlConditionNode sqlConditionNode = null;
				if (condition is SqlCriteria)
				{
					sqlConditionNode = this.RewriteCriteria((SqlCriteria)condition);
				}
				SqlConditionNode result;
				// The reference check tells a real rewrite from RewriteCriteria handing back the
				// same criteria.
				if (sqlConditionNode != null && sqlConditionNode != condition)
				{
					result = sqlConditionNode;
				}
				else
				{
					result = base.Visit(condition);
				}
				return result;
			}

			/// <summary>
			/// Rewrites literal values whose mapped DbType is Int32 and whose type code is 3 into
			/// converted literals, and rewrites INDEXOF in expressions the same way as
			/// Visit(SqlColumn); everything else goes to the base.
			/// </summary>
			protected override SqlExpression Visit(SqlExpression expr)
			{
				if (expr is SqlValueExpression)
				{
					SqlValueExpression sqlValueExpression = (SqlValueExpression)expr;
					// Parameters and values that cannot be evaluated are left for the base
					// visitor.
					if (sqlValueExpression.IsEvaluatable() && !sqlValueExpression.IsParameter())
					{
						object obj = null;
						SqlValue sqlValue = sqlValueExpression.Evaluate();
						DbType dbType = P.MapDbType(DataHelper.TypeCodeToDbType(sqlValue.GetDataType()));
						// The value passes through P's MapDbType first; it is then read as bool
						// and run through P's ConvertValue, which on this class turns true into 1
						// and false into 0.
						if (dbType == DataHelper.TypeCodeToDbType(11) && sqlValue.GetDataType() == 3)
						{
							obj = sqlValue.GetValueAsBool(false);
							int compensatory = 0;
							// The connection property "replaceinvaliddateswithnull" turns on the
							// InvalidDateReplacement bit for this conversion.
							if (StringUtil.ParseBoolean(P.GetConnectionProperty("replaceinvaliddateswithnull"), false))
							{
								compensatory = RealDbDataAccess.InvalidDateReplacement;
							}
							object value = P.ConvertValue(obj, (int)DataHelper.TypeCodeToDbType(sqlValue.GetDataType()), compensatory);
							return new SqlValueExpression(new SqlValue((int)dbType, value, (SourceDataTimeFormats)null));
						}
					}
				}
				else if (expr is SqlFormulaColumn)
				{
					SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn)expr;
					// This expression-level form also subtracts 1 from CHARINDEX with swapped
					// arguments, so INDEXOF means the same in conditions as in select columns.
					if (StringUtil.EX(sqlFormulaColumn.GetColumnName(), "INDEXOF"))
					{
						SqlCollection<SqlExpression> parameters = sqlFormulaColumn.GetParameters();
						SqlExpression first = parameters.Get(0);
						SqlExpression sqlExpression = parameters.Get(1);
						parameters.Set(0, sqlExpression);
						parameters.Set(1, first);
						SqlFormulaColumn left = new SqlFormulaColumn("CHARINDEX", sqlFormulaColumn.GetAlias(), sqlFormulaColumn.GetParameters(), sqlFormulaColumn.HasAlias(), sqlFormulaColumn.GetOverClause());
						return new SqlOperationExpression(SqlOperationType.MINUS, left, new SqlValueExpression(SqlValueType.NUMBER, "1"));
					}
				}
				return base.Visit(expr);
			}
		}
	}
}
