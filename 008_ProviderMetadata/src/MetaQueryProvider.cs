/*
 * Answers SQL metadata queries either directly against the connection or through a local cache
 * made of seven metadata tables. Prepare checks that the meta query parses to a SELECT, picks a
 * translator by whether the connection supports meta queries, and stores the translated text.
 * OpenResultSet makes the same capability choice and runs that text. On the cache path the tables
 * are built only when the tables and table-columns tables are missing: all seven are dropped and
 * recreated, then filled with rows for tables, views, their columns and primary keys, procedures
 * and their parameters, and foreign keys read from sys_keycolumns. Each insert binds @p0, @p1 and
 * so on by the position of the column definitions set up in the static constructor.
 */
using System;

namespace ProviderMetadata
{
	internal class MetaQueryProvider : CommandBase
	{
		/// <summary>
		/// Created lazily by BuildTableName and then reused for every DROP TABLE name it renders.
		/// </summary>
		private static EvdeFen.Sql.SqlBuilder tableBuilder;

		/// <summary>
		/// Cache table names, assigned once in the static constructor.
		/// </summary>
		private static string TablesTableName;

		private static string TableColumnsTableName;

		private static string ConstraintsTableName;

		private static string ConstraintColumnsTableName;

		private static string ProceduresTableName;

		private static string ProcedureParametersTableName;

		private static string ForeignKeysTableName;

		/// <summary>
		/// Lists all seven cache tables so the failure cleanup in QueryCache drops each one.
		/// </summary>
		protected internal static string[] MetadataTableNames;

		private static EvdeFen.Sql.SqlColumnDefinition[] ConstraintColumnsColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] ConstraintsColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] ProcedureParametersColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] ProceduresColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] TableColumnsColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] TablesColumns;

		private static EvdeFen.Sql.SqlColumnDefinition[] ForeignKeysColumns;

		/// <summary>
		/// Made on the first Prepare and kept for later Prepare calls on this command.
		/// </summary>
		private MetaQueryTranslator translator;

		/// <summary>
		/// Set by Prepare and read by both query paths, so Prepare must run before OpenResultSet.
		/// </summary>
		private string translatedQuery;

		/// <summary>
		/// Remembers which foreign key and table pairs already have a constraint row during one
		/// cache population.
		/// </summary>
		private System.Collections.Generic.HashSet<string> insertedForeignKeys;

		protected internal override void Prepare()
		{
			base.Prepare();
			string query = this.Statement.GetMetaQuery().GetQuery();
			EvdeFen.Sql.SqlParser parsed = EvdeFen.Sql.SqlParser.Parse(query);
			// When the parsed text has no SELECT, Prepare throws, using the raw query text as the
			// message argument.
			if (parsed.GetSelect() == null)
			{
				throw ProcedureException.Create("MetaQueryStatement", "The '{0}' is invalid meta query.", new object[] { this.Statement.GetMetaQuery().GetQuery() });
			}
			if (this.translator == null)
			{
				if (this.Connection.GetCapabilities().SupportsMetaQueries())
				{
					this.translator = new DirectQueryTranslator(this.Connection);
				}
				else
				{
					this.translator = new CacheQueryTranslator(this.Connection);
				}
			}
			// The translated text, not the original, is what both query paths execute.
			this.translatedQuery = this.translator.Translate(query);
		}

		protected internal override EvdeFen.Sql.IResultSet OpenResultSet()
		{
			// Repeats the capability test used in Prepare, so each translator's output goes to the
			// path that pairs with it.
			if (this.Connection.GetCapabilities().SupportsMetaQueries())
			{
				return this.QueryDirect();
			}
			return this.QueryCache();
		}

		private EvdeFen.Sql.IResultSet QueryCache()
		{
			// Opens a connection to the cache store; the metadata tables and the final query both
			// run through it.
			IConnectionSource cache = this.Connection.GetCacheManager().GetProvider().OpenConnection();
			try
			{
				// Fills the cache tables before the translated query runs on the same cache
				// connection.
				this.PopulateCache(cache);
				if (cache != null)
				{
					// The translated text is wrapped as a SELECT statement and executed with this
					// command's parameters.
					this.DataStatement = cache.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(this.translatedQuery, null, EvdeFen.Sql.StatementType.SELECT), 1, null));
					return cache.ExecuteQuery(this.DataStatement, this.Parameters, 0);
				}
			}
			catch (Exception exception)
			{
				// Any failure, whether in populating or in the query, drops all seven cache
				// tables. CacheExists checks only two of them, so a partly built cache would
				// otherwise be taken as complete by the next call.
				for (int num = 0; num < MetadataTableNames.Length; num++)
				{
					EvdeFen.Sql.IDataStatement dataStatement = null;
					EvdeFen.Sql.IResultSet resultSet = null;
					try
					{
						// Drop errors are swallowed per table, so one missing table does not stop
						// the others from being dropped.
						try
						{
							EvdeFen.Sql.SqlParser dropStatement = new EvdeFen.Sql.SqlParser("DROP TABLE " + BuildTableName(new EvdeFen.Sql.SqlTable(MetadataTableNames[num])), null, EvdeFen.Sql.StatementType.DROP);
							dataStatement = cache.CreateStatement(new EvdeFen.Sql.SQLQuery(dropStatement, 1));
							resultSet = cache.ExecuteQuery(dataStatement, null, 0);
						}
						catch (Exception)
						{
						}
					}
					finally
					{
						if (resultSet != null)
						{
							resultSet.Close();
						}
						if (dataStatement != null)
						{
							dataStatement.Close();
						}
					}
				}
				// The cache connection is closed only on this failure path, then the original
				// exception is rethrown wrapped.
				cache.Disconnect();
				throw ExceptionHelper.Wrap(exception);
			}
			// Reached only when cache is null and PopulateCache returns: the result has no columns
			// and no rows.
			return new ResultSetBuilder(this.Connection, null).Define(new EvdeFen.Sql.ColumnInfo[0], new CachedList<ColumnItem>()).Build();
		}

		private EvdeFen.Sql.IResultSet QueryDirect()
		{
			// The translated text is parsed again and run against the source connection itself,
			// with no cache involved.
			EvdeFen.Sql.SqlParser parsed = EvdeFen.Sql.SqlParser.Parse(this.translatedQuery);
			StatementCommand command = new StatementCommand();
			command.Initialize(this.Connection);
			command.Statement = parsed;
			command.Mode = 1;
			return command.Execute(this.Parameters);
		}

		private void PopulateCache(IConnectionSource cache)
		{
			// Population is all or nothing per call: once the two checked tables exist, nothing is
			// refreshed.
			if (this.CacheExists(cache))
			{
				return;
			}
			// Drops and recreates all seven tables, so rows left by an earlier run are gone before
			// inserting.
			this.CreateCacheTables(cache);
			TableQueryOptions tableOptions = new TableQueryOptions();
			// System tables are excluded; catalog expansion and sorting follow the connection's
			// options, defaulting to true.
			tableOptions.IncludeSystemTables = false;
			tableOptions.ExpandCatalogSchemas = this.Connection.GetOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
			tableOptions.SortTables = this.Connection.GetOption(EvdeFen.Sql.DbOptions.SortTables, true);
			EvdeFen.Sql.TableInfo[] tableInfoArray1 = this.Connection.GetTables(null, null, null, tableOptions);
			// The PseudoColumns property is passed to every column filter below, for tables and
			// views alike.
			string pseudoColumns = this.Connection.GetConnectionProperty("PseudoColumns");
			string catalogName;
			string schemaName;
			string tableType;
			ColumnQueryOptions columnOptions;
			ColumnCatalog columns;
			for (int num = 0; num < tableInfoArray1.Length; num++)
			{
				string name = tableInfoArray1[num].GetTableName();
				catalogName = tableInfoArray1[num].GetCatalogName();
				schemaName = tableInfoArray1[num].GetSchemaName();
				tableType = tableInfoArray1[num].GetTableType();
				columnOptions = new ColumnQueryOptions();
				columnOptions.IncludeKeys = true;
				columnOptions.IncludeHidden = false;
				columnOptions.IncludeReadOnly = true;
				columnOptions.ShowApiCallColumn = this.Connection.GetBoolProperty("ShowAPICallColumn", false);
				// Columns come from the source connection and are filtered with the table name and
				// the PseudoColumns value before any row is written.
				columns = new ColumnCatalog(this.Connection.GetColumns(catalogName, schemaName, name, columnOptions)).Filter(name, false, pseudoColumns);
				// Writes the table row, then its column rows, then one primary-key constraint for
				// each key column.
				this.InsertTable(cache, catalogName, schemaName, name, tableType, columns);
			}
			TableQueryOptions viewOptions = new TableQueryOptions();
			viewOptions.IncludeSystemTables = false;
			viewOptions.ExpandCatalogSchemas = this.Connection.GetOption(EvdeFen.Sql.DbOptions.ExpandCatalogSchemas, true);
			viewOptions.SortTables = this.Connection.GetOption(EvdeFen.Sql.DbOptions.SortTables, true);
			// Views go through the same steps and land in the same tables table, told apart only
			// by the type string GetTableType returns.
			EvdeFen.Sql.TableInfo[] views = this.Connection.GetViews(null, null, null, viewOptions);
			for (int num = 0; num < views.Length; num++)
			{
				string name1 = views[num].GetTableName();
				catalogName = views[num].GetCatalogName();
				schemaName = views[num].GetSchemaName();
				tableType = views[num].GetTableType();
				columnOptions = new ColumnQueryOptions();
				columnOptions.IncludeKeys = true;
				columnOptions.IncludeHidden = false;
				columnOptions.IncludeReadOnly = true;
				columnOptions.ShowApiCallColumn = this.Connection.GetBoolProperty("ShowAPICallColumn", false);
				columns = new ColumnCatalog(this.Connection.GetColumns(catalogName, schemaName, name1, columnOptions)).Filter(name1, false, pseudoColumns);
				this.InsertTable(cache, catalogName, schemaName, name1, tableType, columns);
			}
			// Procedures are fetched without filters; each is written with its parameters looked
			// up by catalog, schema and name.
			ProcedureList procedures = this.Connection.GetProcedures(null, null, null);
			for (int num = 0; num < procedures.Count(); num++)
			{
				string str = procedures.GetName(num);
				catalogName = procedures.GetCatalogName(num);
				schemaName = procedures.GetSchemaName(num);
				ParameterInfoList procedureParameters = this.Connection.GetProcedureParameters(catalogName, schemaName, str);
				this.InsertProcedure(cache, catalogName, schemaName, str, procedureParameters);
			}
			// Foreign keys come last and are read from the source connection's sys_keycolumns, not
			// from the per-table column data.
			this.InsertForeignKeys(cache);
		}

		private bool CacheExists(IConnectionSource cache)
		{
			// Only the tables and table-columns tables are checked; the other five are not looked
			// at.
			return CacheSchema.TableExists(cache, new EvdeFen.Sql.SqlTable(TablesTableName)) && CacheSchema.TableExists(cache, new EvdeFen.Sql.SqlTable(TableColumnsTableName));
		}

		private void CreateCacheTables(IConnectionSource cache)
		{
			this.CreateTable(cache, this.ToTable(TablesTableName), TablesColumns);
			this.CreateTable(cache, this.ToTable(TableColumnsTableName), TableColumnsColumns);
			this.CreateTable(cache, this.ToTable(ProceduresTableName), ProceduresColumns);
			this.CreateTable(cache, this.ToTable(ProcedureParametersTableName), ProcedureParametersColumns);
			this.CreateTable(cache, this.ToTable(ConstraintsTableName), ConstraintsColumns);
			this.CreateTable(cache, this.ToTable(ConstraintColumnsTableName), ConstraintColumnsColumns);
			this.CreateTable(cache, this.ToTable(ForeignKeysTableName), ForeignKeysColumns);
		}

		private void CreateTable(IConnectionSource cache, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlColumnDefinition[] definitions)
		{
			// An existing table is dropped rather than emptied, so its layout always follows the
			// current column definitions.
			if (CacheSchema.TableExists(cache, table))
			{
				this.RunStatement(cache, "DROP TABLE " + BuildTableName(table), null);
			}
			EvdeFen.Sql.SqlCreateTableStatement createStatement = new EvdeFen.Sql.SqlCreateTableStatement(null);
			createStatement.SetTable(table);
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> columnDefinitions = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition>();
			// Definitions are copied in array order, the same order BuildInsertColumns uses to
			// number its placeholders.
			for (int num = 0; num < definitions.Length; num++)
			{
				columnDefinitions.Add(definitions[num]);
			}
			createStatement.SetColumnDefinition(columnDefinitions);
			EvdeFen.Sql.SqlBuilder sqlBuilder1 = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			sqlBuilder1.SetStatement(createStatement);
			this.RunStatement(cache, sqlBuilder1.Build(), null);
		}

		private void InsertTable(IConnectionSource cache, string catalogName, string schemaName, string tableName, string tableType, ColumnCatalog columns)
		{
			this.InsertTableRow(cache, catalogName, schemaName, tableName, tableType);
			for (int num = 0; num < columns.Count(); num++)
			{
				this.InsertColumn(cache, tableName, columns, num);
			}
			this.InsertPrimaryKeys(cache, tableName, columns);
		}

		private void InsertPrimaryKeys(IConnectionSource cache, string tableName, ColumnCatalog columns)
		{
			// One builder is reused for every key column; SetLength(0) clears it before each name
			// is built.
			SqlTextBuilder keyBuilder = new SqlTextBuilder();
			for (int num = 0; num < columns.Count(); num++)
			{
				// Each key column yields its own constraint, so a two-column key gives two PRIMARY
				// KEY rows, one per column.
				if (!columns.IsKey(num))
				{
					continue;
				}
				string strs = BuildInsert(this.ToTable(ConstraintsTableName), BuildInsertColumns(ConstraintsColumns));
				EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
				keyBuilder.SetLength(0);
				// Example: catalog c, schema s, table t and column id give the constraint id
				// pk_c_s_t_id, used as Id, ConstraintName and ConstraintId.
				keyBuilder.Append("pk_").Append(columns.GetCatalogName(num)).Append("_").Append(columns.GetSchemaName(num)).Append("_").Append(columns.GetTableName(num)).Append("_").Append(columns.GetColumnName(num));
				string key = keyBuilder.ToString();
				parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, key));
				// TableName holds the bracketed table id, e.g. [c][s][t], matching the Id written
				// by InsertTableRow.
				parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, BuildId(new string[] { columns.GetCatalogName(num), columns.GetSchemaName(num), columns.GetTableName(num) })));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, key));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, "PRIMARY KEY"));
				this.RunStatement(cache, strs, parameters);
				// Clearing lets the same collection carry the three constraint-column values, p0
				// to p2.
				parameters.Clear();
				strs = BuildInsert(this.ToTable(ConstraintColumnsTableName), BuildInsertColumns(ConstraintColumnsColumns));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, key));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, key));
				// ColumnId uses the four-part id, e.g. [c][s][t][id], matching the Id of that
				// column's row in the table-columns table.
				parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, BuildId(new string[] { columns.GetCatalogName(num), columns.GetSchemaName(num), columns.GetTableName(num), columns.GetColumnName(num) })));
				this.RunStatement(cache, strs, parameters);
			}
		}

		private void InsertColumn(IConnectionSource cache, string tableName, ColumnCatalog columns, int index)
		{
			string str = BuildInsert(this.ToTable(TableColumnsTableName), BuildInsertColumns(TableColumnsColumns));
			int dataType = columns.GetDataType(index);
			EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
			// p0 to p10 follow TableColumnsColumns in order: Id, ParentId, CatalogName,
			// SchemaName, ColumnName, Ordinal, IsNullable, DataType, IsDbGenerated, IsOwnedByDB,
			// Scale; ParentId points at the table row.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, BuildId(new string[] { columns.GetCatalogName(index), columns.GetSchemaName(index), columns.GetTableName(index), columns.GetColumnName(index) })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, BuildId(new string[] { columns.GetCatalogName(index), columns.GetSchemaName(index), columns.GetTableName(index) })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, columns.GetCatalogName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, columns.GetSchemaName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p4", 16, columns.GetColumnName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p5", 11, columns.GetOrdinal(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p6", 11, columns.IsNullable(index)));
			// Type codes GetTypeName does not list fall back to varchar.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p7", 16, GetTypeName(columns.GetDataType(index), "varchar")));
			// A column counts as generated when it is auto-increment or computed.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p8", 11, IsDbGenerated(index, columns)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p9", 11, columns.IsOwnedByDb(index)));
			// Scale is derived from the type code alone, not from anything else about the column.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p10", 11, SqlTypeMapper.GetScale(dataType)));
			this.RunStatement(cache, str, parameters);
		}

		private void InsertTableRow(IConnectionSource cache, string catalogName, string schemaName, string tableName, string tableType)
		{
			string sql = BuildInsert(this.ToTable(TablesTableName), BuildInsertColumns(TablesColumns));
			EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
			// This bracketed id is the ParentId that column rows use and the TableName that
			// primary-key constraint rows use.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, BuildId(new string[] { catalogName, schemaName, tableName })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, tableName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, tableType));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, catalogName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p4", 16, schemaName));
			this.RunStatement(cache, sql, parameters);
		}

		public void InsertProcedure(IConnectionSource cache, string catalogName, string schemaName, string procedureName, ParameterInfoList procedureParameters)
		{
			// Every procedure is written with the fixed type PROCEDURE.
			this.InsertProcedureRow(cache, catalogName, schemaName, procedureName, "PROCEDURE");
			// Maps the upper-cased parameter id to the index kept for it, so ids differing only in
			// case are written once.
			ConnectionProperties<string, int> indexByName = new ConnectionProperties<string, int>();
			for (int num = 0; num < procedureParameters.Count(); num++)
			{
				string key = procedureParameters.GetParameterId(num).ToUpper();
				if (!indexByName.ContainsKey(key))
				{
					indexByName.Put(key, num);
				}
				else if (procedureParameters.GetDirection(indexByName.Get(key)) == 1 && procedureParameters.GetDirection(num) != 1)
				{
					// A later duplicate replaces the kept entry only when the kept one has
					// direction 1 and the newer does not. Example: @X with direction 1 at index 0
					// and @x with direction 2 at index 3 keep index 3.
					indexByName.Put(key, num);
				}
			}
			// Only the kept indexes are written; the write order follows the map's key
			// enumeration, not the parameter list.
			JsonEnumerator keys = indexByName.Keys();
			while (keys.MoveNext())
			{
				string name = (string)keys.Current();
				int index = indexByName.Get(name);
				this.InsertProcedureParameter(cache, procedureName, procedureParameters, index);
			}
		}

		private void InsertProcedureParameter(IConnectionSource cache, string procedureName, ParameterInfoList procedureParameters, int index)
		{
			string strs = BuildInsert(this.ToTable(ProcedureParametersTableName), BuildInsertColumns(ProcedureParametersColumns));
			EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
			// Id is the parameter id as reported, not the upper-cased key, so its case comes from
			// the kept entry.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, procedureParameters.GetParameterId(index)));
			// ParentId is built from the parameter's own catalog, schema and procedure names.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, BuildId(new string[] { procedureParameters.GetCatalogName(index), procedureParameters.GetSchemaName(index), procedureParameters.GetProcedureName(index) })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, procedureParameters.GetCatalogName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, procedureParameters.GetSchemaName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p4", 16, procedureParameters.GetProcedureName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p5", 16, procedureParameters.GetParameterName(index)));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p6", 11, "" + procedureParameters.GetOrdinal(index)));
			// Direction 1 is written as IN and every other value as INOUT.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p7", 16, procedureParameters.GetDirection(index) == 1 ? "IN" : "INOUT"));
			int dataType = procedureParameters.GetDataType(index);
			parameters.Add(new EvdeFen.Sql.QueryParameter("p8", 16, GetTypeName(procedureParameters.GetDataType(index), "varchar")));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p9", 11, SqlTypeMapper.GetScale(dataType)));
			this.RunStatement(cache, strs, parameters);
		}

		private void InsertProcedureRow(IConnectionSource cache, string catalogName, string schemaName, string procedureName, string procedureType)
		{
			string sql = BuildInsert(this.ToTable(ProceduresTableName), BuildInsertColumns(ProceduresColumns));
			EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
			// Id is the bracketed catalog, schema and procedure id.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, BuildId(new string[] { catalogName, schemaName, procedureName })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, catalogName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, schemaName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, procedureName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p4", 16, procedureType));
			this.RunStatement(cache, sql, parameters);
		}

		private void InsertForeignKey(IConnectionSource cache, string foreignKeyName, string catalogName, string schemaName, string tableName, string columnName, string referencedCatalogName, string referencedSchemaName, string referencedTableName, string referencedColumnName, int ordinal)
		{
			string strs = BuildInsert(this.ToTable(ForeignKeysTableName), BuildInsertColumns(ForeignKeysColumns));
			EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, foreignKeyName));
			// ToColumnId is the referenced column's four-part id and FromColumnId the referencing
			// column's, both built by BuildId.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, BuildId(new string[] { referencedCatalogName, referencedSchemaName, referencedTableName, referencedColumnName })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, BuildId(new string[] { catalogName, schemaName, tableName, columnName })));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, foreignKeyName));
			// The ordinal is the running row counter from InsertForeignKeys, not a position within
			// this key.
			parameters.Add(new EvdeFen.Sql.QueryParameter("p4", 11, ordinal));
			this.RunStatement(cache, strs, parameters);
			// The FOREIGN KEY constraint is attached to the referencing table's id.
			string constraintTable = BuildId(new string[] { catalogName, schemaName, tableName });
			// A key spanning several columns gets one constraint row, written with its first column.
			if (this.insertedForeignKeys.Add(foreignKeyName + "\u0000" + constraintTable))
			{
				// The set key joins name and table with a NUL character, so name a with table bc
				// and name ab with table c stay distinct.
				strs = BuildInsert(this.ToTable(ConstraintsTableName), BuildInsertColumns(ConstraintsColumns));
				parameters = new EvdeFen.Sql.QueryParameterCollection();
				parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, foreignKeyName));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, constraintTable));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, foreignKeyName));
				parameters.Add(new EvdeFen.Sql.QueryParameter("p3", 16, "FOREIGN KEY"));
				this.RunStatement(cache, strs, parameters);
			}
			// Each column of a key gets its own constraint-column row; Id and ConstraintId are
			// both the key name.
			parameters.Clear();
			strs = BuildInsert(this.ToTable(ConstraintColumnsTableName), BuildInsertColumns(ConstraintColumnsColumns));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p0", 16, foreignKeyName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p1", 16, foreignKeyName));
			parameters.Add(new EvdeFen.Sql.QueryParameter("p2", 16, BuildId(new string[] { catalogName, schemaName, tableName, columnName })));
			this.RunStatement(cache, strs, parameters);
		}

		private void InsertForeignKeys(IConnectionSource cache)
		{
			EvdeFen.Sql.IResultSet resultSet = null;
			// The set is recreated for each population, so duplicate detection covers only the
			// rows of this run.
			this.insertedForeignKeys = new System.Collections.Generic.HashSet<string>();
			try
			{
				// Positions stay -1 for columns the result lacks, and the matching values are then
				// read as null.
				int foreignKeyIndex = -1;
				int catalogIndex = -1;
				int schemaIndex = -1;
				int tableIndex = -1;
				int columnIndex = -1;
				int referencedCatalogIndex = -1;
				int referencedSchemaIndex = -1;
				int referencedTableIndex = -1;
				int referencedColumnIndex = -1;
				// Runs on the source connection, not the cache, and reads only rows flagged as
				// foreign keys.
				resultSet = this.RunQuery("SELECT * FROM sys_keycolumns WHERE IsForeignKey=true", new EvdeFen.Sql.QueryParameterCollection());
				EvdeFen.Sql.ColumnInfo[] metadata = resultSet.GetMetadata();
				if (metadata != null)
				{
					// Names are matched ignoring case; if a name appears twice, the later position
					// wins.
					for (int num = 0; num < metadata.Length; num++)
					{
						EvdeFen.Sql.ColumnInfo columnInfo = metadata[num];
						if (StringUtil.EqualsIgnoreCase("CatalogName", columnInfo.GetColumnName()))
						{
							catalogIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("SchemaName", columnInfo.GetColumnName()))
						{
							schemaIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("TableName", columnInfo.GetColumnName()))
						{
							tableIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ColumnName", columnInfo.GetColumnName()))
						{
							columnIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ReferencedCatalogName", columnInfo.GetColumnName()))
						{
							referencedCatalogIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ReferencedSchemaName", columnInfo.GetColumnName()))
						{
							referencedSchemaIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ReferencedTableName", columnInfo.GetColumnName()))
						{
							referencedTableIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ReferencedColumnName", columnInfo.GetColumnName()))
						{
							referencedColumnIndex = num;
						}
						else if (StringUtil.EqualsIgnoreCase("ForeignKeyName", columnInfo.GetColumnName()))
						{
							foreignKeyIndex = num;
						}
					}
				}
				// Counts every row of the result, so ordinals continue across keys: a two-column
				// key followed by a one-column key gets 0, 1 and 2.
				int ordinal = 0;
				while (resultSet.Next())
				{
					string str = foreignKeyIndex == -1 ? null : (string)resultSet.GetValue(foreignKeyIndex);
					string str1 = catalogIndex == -1 ? null : (string)resultSet.GetValue(catalogIndex);
					string str2 = schemaIndex == -1 ? null : (string)resultSet.GetValue(schemaIndex);
					string str3 = tableIndex == -1 ? null : (string)resultSet.GetValue(tableIndex);
					string str4 = columnIndex == -1 ? null : (string)resultSet.GetValue(columnIndex);
					string str5 = referencedCatalogIndex == -1 ? null : (string)resultSet.GetValue(referencedCatalogIndex);
					string str6 = referencedSchemaIndex == -1 ? null : (string)resultSet.GetValue(referencedSchemaIndex);
					string str7 = referencedTableIndex == -1 ? null : (string)resultSet.GetValue(referencedTableIndex);
					string str8 = referencedColumnIndex == -1 ? null : (string)resultSet.GetValue(referencedColumnIndex);
					this.InsertForeignKey(cache, str, str1, str2, str3, str4, str5, str6, str7, str8, ordinal++);
				}
			}
			finally
			{
				// The result set is closed even when an insert fails; the exception still reaches
				// QueryCache, which drops the tables.
				if (resultSet != null)
				{
					resultSet.Close();
				}
			}
		}

		private void RunStatement(IConnectionSource cache, string sql, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			EvdeFen.Sql.IDataStatement dataStatement = null;
			EvdeFen.Sql.IResultSet resultSet = null;
			try
			{
				// Each call parses, prepares and executes one statement on the cache. Whatever was
				// created is closed in finally, and errors reach the caller.
				dataStatement = cache.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sql), 1, null, null));
				resultSet = cache.ExecuteQuery(dataStatement, parameters, 0);
			}
			finally
			{
				if (resultSet != null)
				{
					resultSet.Close();
				}
				if (dataStatement != null)
				{
					dataStatement.Close();
				}
			}
		}

		private EvdeFen.Sql.IResultSet RunQuery(string sql, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			// Runs on the source connection through a new command and returns its open result set,
			// which the caller must close.
			return new CommandFactory().Create(this.Connection, 1, sql).Execute(parameters);
		}

		private EvdeFen.Sql.SqlTable ToTable(string tableName)
		{
			return new EvdeFen.Sql.SqlTable(tableName);
		}

		private static string BuildId(string[] parts)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			for (int num = 0; num < parts.Length; num++)
			{
				// Null or empty parts are skipped and the rest are joined with no separator, so
				// main, null, Orders gives [main][Orders].
				if (!StringUtil.IsNullOrEmpty(parts[num]))
				{
					builder.Append("[").Append(parts[num]).Append("]");
				}
			}
			return builder.ToString();
		}

		private static bool IsDbGenerated(int index, ColumnCatalog columns)
		{
			bool autoIncrement = columns.IsAutoIncrement(index);
			bool computed = columns.IsComputed(index);
			return computed || autoIncrement;
		}

		private static string BuildTableName(EvdeFen.Sql.SqlTable table)
		{
			// Created on first use and kept for all later calls.
			if (tableBuilder == null)
			{
				tableBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			}
			return tableBuilder.BuildTable(table);
		}

		private static EvdeFen.Sql.SqlColumnDefinition DefineColumn(string columnName, string dataType, bool isKey, int size)
		{
			EvdeFen.Sql.SqlColumnDefinition definition = new EvdeFen.Sql.SqlColumnDefinition();
			definition.ColumnName = columnName;
			definition.DataType = dataType;
			definition.IsKey = isKey;
			// A size of 0 leaves ColumnSize unset, as for the INTEGER columns of the table-columns
			// table.
			if (size != 0)
			{
				definition.ColumnSize = size.ToString();
			}
			return definition;
		}

		private static EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> BuildInsertColumns(EvdeFen.Sql.SqlColumnDefinition[] definitions)
		{
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
			for (int num = 0; num < definitions.Length; num++)
			{
				// Placeholders are numbered by position, so the Nth definition always reads
				// parameter pN, and callers must add values in that same order.
				EvdeFen.Sql.SqlColumn column = new EvdeFen.Sql.SqlGeneralColumn(definitions[num].ColumnName, new EvdeFen.Sql.SqlValueExpression("@p" + num));
				columns.Add(column);
			}
			return columns;
		}

		private static string BuildInsert(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
		{
			EvdeFen.Sql.SqlInsertStatement insertStatement = new EvdeFen.Sql.SqlInsertStatement(null);
			insertStatement.SetTable(table);
			insertStatement.SetColumns(columns);
			// A new builder is made for each insert, unlike the shared table-name builder.
			EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
			builder.SetStatement(insertStatement);
			return builder.Build();
		}

		private static string GetTypeName(int dataType, string defaultName)
		{
			// Maps numeric type codes to cache type names; for example 12 gives bigint, and an
			// unlisted code such as 4 gives defaultName.
			switch (dataType)
			{
				case 12:
					return "bigint";
				case 1:
					return "binary";
				case 3:
					return "bool";
				case 2:
					return "tinyint";
				case 5:
					return "date";
				case 7:
					return "decimal";
				case 8:
					return "real";
				case 11:
					return "int";
				case 15:
					return "float";
				case 10:
					return "smallint";
				case 17:
					return "time";
				case 6:
					return "datetime";
				case 16:
					return "varchar";
				case 9:
					return "uuid";
			}
			return defaultName;
		}

		static MetaQueryProvider()
		{
			// The names are set before MetadataTableNames, which is built from them.
			TablesTableName = "asys_tables";
			TableColumnsTableName = "asys_tablecolumns";
			ConstraintsTableName = "asys_constraints";
			ConstraintColumnsTableName = "asys_constraintcolumns";
			ProceduresTableName = "asys_procedures";
			ProcedureParametersTableName = "asys_procedureparameters";
			ForeignKeysTableName = "asys_foreignkeys";
			MetadataTableNames = new string[] { TablesTableName, TableColumnsTableName, ProceduresTableName, ProcedureParametersTableName, ConstraintsTableName, ConstraintColumnsTableName, ForeignKeysTableName };
			// ConstraintColumns: ConstraintId and ColumnId are marked as keys, Id is not.
			EvdeFen.Sql.SqlColumnDefinition[] sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", false, 200), DefineColumn("ConstraintId", "VARCHAR", true, 200), DefineColumn("ColumnId", "VARCHAR", true, 200) };
			ConstraintColumnsColumns = sqlColumnDefArray2;
			// Constraints: Id and TableName are marked as keys; ConstraintType is sized 40 to hold
			// PRIMARY KEY or FOREIGN KEY.
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("TableName", "VARCHAR", true, 200), DefineColumn("ConstraintName", "VARCHAR", false, 200), DefineColumn("ConstraintType", "VARCHAR", false, 40) };
			ConstraintsColumns = sqlColumnDefArray2;
			// Procedure parameters: ten columns, bound as p0 to p9 by InsertProcedureParameter.
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("ParentId", "VARCHAR", false, 200), DefineColumn("CatalogName", "VARCHAR", false, 200), DefineColumn("SchemaName", "VARCHAR", false, 200), DefineColumn("ProcedureName", "VARCHAR", false, 200), DefineColumn("ParameterName", "VARCHAR", false, 200), DefineColumn("Ordinal", "INTEGER", false, 200), DefineColumn("Direction", "VARCHAR", false, 10), DefineColumn("DataType", "VARCHAR", false, 200), DefineColumn("Scale", "INTEGER", false, 200) };
			ProcedureParametersColumns = sqlColumnDefArray2;
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("CatalogName", "VARCHAR", false, 200), DefineColumn("SchemaName", "VARCHAR", false, 200), DefineColumn("ProcedureName", "VARCHAR", false, 200), DefineColumn("ProcedureType", "VARCHAR", false, 200) };
			ProceduresColumns = sqlColumnDefArray2;
			// Table columns: eleven definitions, where the five INTEGER columns take size 0 and so
			// get no length.
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("ParentId", "VARCHAR", false, 200), DefineColumn("CatalogName", "VARCHAR", false, 200), DefineColumn("SchemaName", "VARCHAR", false, 200), DefineColumn("ColumnName", "VARCHAR", false, 200), DefineColumn("Ordinal", "INTEGER", false, 0), DefineColumn("IsNullable", "INTEGER", false, 0), DefineColumn("DataType", "VARCHAR", false, 200), DefineColumn("IsDbGenerated", "INTEGER", false, 0), DefineColumn("IsOwnedByDB", "INTEGER", false, 0), DefineColumn("Scale", "INTEGER", false, 0) };
			TableColumnsColumns = sqlColumnDefArray2;
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("TableName", "VARCHAR", false, 200), DefineColumn("TableType", "VARCHAR", false, 200), DefineColumn("CatalogName", "VARCHAR", false, 200), DefineColumn("SchemaName", "VARCHAR", false, 200) };
			TablesColumns = sqlColumnDefArray2;
			// ForeignKeys: Id and ToColumnId are marked as keys; Ordinal receives the running
			// counter.
			sqlColumnDefArray2 = new EvdeFen.Sql.SqlColumnDefinition[] { DefineColumn("Id", "VARCHAR", true, 200), DefineColumn("ToColumnId", "VARCHAR", true, 200), DefineColumn("FromColumnId", "VARCHAR", false, 200), DefineColumn("ConstraintId", "VARCHAR", false, 200), DefineColumn("Ordinal", "INTEGER", false, 200) };
			ForeignKeysColumns = sqlColumnDefArray2;
		}
	}
}
