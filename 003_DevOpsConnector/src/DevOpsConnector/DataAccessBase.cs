/*
 * Abstract data access layer that wraps a connection and an optional inner IDataAccess, leaving
 * catalog, transaction and connect methods to subclasses. A query goes through ExecuteStatement,
 * which maps the statement type to an operation code and rewrites the query. It then picks a
 * sliced or paged reader through CreatePagedResult, and CreateResultSet turns that reader into a
 * result set that reports later pages back through OnNextPage. BuildProcedureParameters and
 * AddNamedParameterValue turn stored procedure arguments into a name-to-text dictionary. The
 * request factory, settings store, schema file source and ignored type list are each created on
 * first use and then kept in fields, so the first call fixes their values for the instance.
 */
using EvdeFen.Sql;
using System;
using System.IO;
using System.Text;

namespace DevOpsConnector
{
    abstract class DataAccessBase : IDataAccess, INextPageWatcher
    {

		/// <summary>
		/// Filled in lazily by GetSchemaProvider and reused afterwards.
		/// </summary>
		SettingsStore settingsStore;
		/// <summary>
		/// May be null. Each method that delegates to it checks for null first and falls back or
		/// does nothing.
		/// </summary>
		protected internal IDataAccess innerAccess;
		protected internal DataConnection connectionSettings;
		protected internal DevOpsConnection connection;
		/// <summary>
		/// Read from the "defaultlongvarcharcolumnsize" property, with int.MaxValue as the default
		/// when the property is not set.
		/// </summary>
		protected internal int defaultLongVarcharSize;
		internal SchemaFileSource schemaFileSource;
		/// <summary>
		/// Stays null until the first FilterIgnoredType call, which parses the "ignoretypes"
		/// property once into lower-case entries.
		/// </summary>
		ItemList<string> ignoredTypes = null;
		/// <summary>
		/// Created by the first GetRequestFactory call and shared by every request, paging reader
		/// and executor built afterwards.
		/// </summary>
		CacheSession requestFactory = null;

		public abstract bool GetAutoCommit();

		public abstract void SetAutoCommit(bool autocommit);

		public abstract void BeginTransaction();

		public abstract void CommitTransaction();

		public abstract void RollbackTransaction();

		public abstract int GetIsolationLevel();

		public abstract void SetIsolationLevel(int isolationlevel);

		public abstract void Reset();

		public abstract CatalogInfo[] GetCatalogs();

		public abstract SchemaInfo[] GetSchemas(string schemapattern);

		public abstract TableInfo[] GetTables(string catalogname, string schemaname, string tablepattern, string[] types);

		public abstract ColumnInfo[] GetColumns(string catalogname, string schemaname, string tablepattern);

		public abstract PrimaryKeyInfo[] GetPrimaryKeys(string catalogname, string schemaname, string tablepattern);

		public abstract ForeignKeyInfo[] GetForeignKeys(string catalogname, string schemaname, string tablepattern, int direction);

		public abstract IndexInfo[] GetIndexes(string catalogname, string schemaname, string tablepattern);

		public abstract SpInfo[] GetProcedures(string catalogname, string schemaname, string procpattern);

		public abstract SpParameterInfo[] GetProcedureParameters(string catalogname, string schemaname, string procpattern);

		public abstract IResultSet ExecuteQuery(IDataStatement stmt, QueryParameterCollection paramlist, int maxrows);

		public abstract void TestConnection();

		public abstract void Connect();

		public abstract void Disconnect();

		/// <summary>
		/// The connection is derived from the settings here and can be replaced later through
		/// SetConnection. The settings object itself stays the one passed in.
		/// </summary>
		protected internal DataAccessBase(DataConnection prop, IDataAccess nxt)
		{
			this.connectionSettings = prop;
			this.connection = prop.AsConnection();
			this.defaultLongVarcharSize = prop.GetIntConnectionProperty("defaultlongvarcharcolumnsize", int.MaxValue);
			this.innerAccess = nxt;
		}

		public virtual void SetConnection(IDataConnection conn)
		{
			this.connection = (DevOpsConnection)conn;
		}

		public IDataAccess GetNext()
		{
			return this.innerAccess;
		}

		/// <summary>
		/// Asks the inner access first and builds a DataStatement2 on this connection when there is
		/// no inner access or it returns null.
		/// </summary>
		public virtual IDataStatement CreateStatement(SQLQuery query)
		{
			IDataStatement stmt = null;

			if (this.innerAccess != null)
			{
				stmt = this.innerAccess.CreateStatement(query);
			}

			if (stmt == null)
			{
				stmt = new DataStatement2(this.connection, query);
			}

			return stmt;
		}

		/// <summary>
		/// Returns null when there is no inner access, so callers must accept an unprepared result.
		/// </summary>
		public virtual PreparedResult PrepareQuery(IDataStatement stmt)
		{
			PreparedResult result;

			if (this.innerAccess != null)
			{
				result = this.innerAccess.PrepareQuery(stmt);
			}
			else
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Registered as a watcher by CreateResultSet. When a page result has a reader with more
		/// pages, its next key goes into a fresh row under "NextPageToken", and that row is handed
		/// to the inner result set. The inner result set must be a PageInfoSink or the cast throws.
		/// Any other data is ignored.
		/// </summary>
		public virtual void OnNextPage(object data)
		{
            if (data is PageResultSet) {
                PageResultSet pageResult = (PageResultSet)data;
                IPageReader next = pageResult.GetPageReader();

                if (next != null) {
                   DataRow2 input = BatchRowFactory.CreateRow();
                   input.SetValue("NextPageToken", next.GetNextKey());
                   ((PageInfoSink)pageResult.GetInnerRS()).SetPageInfo(input);
                }
            }
		}

		public void OnPageEnd(PageInfo info)
		{
		}

        public ItemList<DataRow2> LoadSchemaFile(string schemaFileName, bool isTable)
		{
			ObjectDictionary settings = new ObjectDictionary();
			settings.Put("@info", "1");
			string fileName = GetSchemaFilePath(schemaFileName, isTable);
			global::ConnectionSettings2 request = global::ConnectionSettings2.ForSchemaFile(fileName, settings);

			CacheSession session = GetRequestFactory();
			RowCollection rows = new RowCollection();
			CacheEntry entry = session.Find((string)request.GetContext());
            if (entry != null)
            {
                IRequestContext context = session.CreateContext(request, rows);
                session.LoadEntry(context, entry);
            }
            return rows.TakeRows();
		}

		public IDataConnection GetConnection()
		{
			return this.connection;
		}

		public void CancelQuery(IDataStatement stmt)
		{
			if (this.innerAccess != null)
			{
				this.innerAccess.CancelQuery(stmt);
			}
		}

		/// <summary>
		/// Cached after the first call. When the default source reports a location, a new source is
		/// built from the FileLockLocation property followed by "GenerateSchemaFiles". If that
		/// property is null, C# string concatenation yields just "GenerateSchemaFiles".
		/// </summary>
		protected internal SchemaFileSource GetSchemaFileSource()
		{
			SchemaFileSource ret;

			if (schemaFileSource == null)
			{
				if (DefaultSchemaFileSource.GetLocation() != null) {
                    schemaFileSource = new SchemaFileSource(1, this.connection.GetConnectionProperty("FileLockLocation")+"GenerateSchemaFiles");
				} else {
					schemaFileSource = DefaultSchemaFileSource;
				}
			}

			ret = schemaFileSource;
			return ret;
		}

        /// <summary>
        /// A name with any dot is treated as already having an extension. For example, "Items" with
        /// istable true becomes "&lt;cache&gt;/Items.rsd", "Items" with istable false becomes
        /// "&lt;cache&gt;/Items.rsb", and "Items.json" is kept as is.
        /// </summary>
        protected internal String GetSchemaFilePath(String schemafilename, bool istable) {
            String ret;

            if (schemafilename.IndexOf('.') >= 0) {
                ret = JoinPath(this.connection.GetCacheLocation(), schemafilename);
            } else {
                ret = JoinPath(this.connection.GetCacheLocation(), schemafilename) + (istable ? ".rsd" : ".rsb");
            }

            return ret;
        }

        /// <summary>
        /// Static and shared by every instance; GetSchemaFileSource falls back to it when it has no
        /// location.
        /// </summary>
        internal static SchemaFileSource DefaultSchemaFileSource = new SchemaFileSource(1, "GenerateSchemaFiles");

		/// <summary>
		/// For command type 4 the name comes from a CALL, then from an EXEC, and otherwise from
		/// parsing the raw text as a table. In that last case a result with fewer than three parts
		/// gives an empty string. Other command types take the statement's table name, or an empty
		/// string when no statement was parsed.
		/// </summary>
		protected internal static string GetProcedureName(SqlParser parser, int commandType)
		{
			string str;
			if (commandType == 4)
			{
				if (parser.GetCallable() != null)
				{
					str = parser.GetCallable().GetSPName();
				}
				else if (parser.GetExec() != null)
				{
					str = parser.GetExec().GetTableName();
				}
				else
				{
					SqlTokenizer sqlTokenizer = new SqlTokenizer(parser.GetOriginal());
					SqlTable parsedTable = ReservedNames.ParseTable(sqlTokenizer, Dialect.Default);
					if (parsedTable.GetParts().Length >= 3)
					{
						str = parsedTable.GetName();
					}
					else
					{
						str = "";
					}
				}
			}
			else if (parser.GetStatement() != null)
			{
				str = parser.GetStatement().GetTableName();
			}
			else
			{
				str = "";
			}
			return str;
		}

		/// <summary>
		/// Returns null when the type should be dropped and the unchanged name otherwise. Both
		/// sides are lower-cased, so matching ignores case. For example, ignoretypes "Date,Time"
		/// makes "DATE" return null, and "*" drops every type. An empty or missing property leaves
		/// the list empty, so nothing is filtered.
		/// </summary>
		protected internal string FilterIgnoredType(string typeName)
		{
			string result = typeName;
			if (this.ignoredTypes == null)
			{
				this.ignoredTypes = new ItemList<string>();
				string text = this.connection.GetConnectionProperty("ignoretypes");
				if (text != null && !text.Equals(""))
				{
					text = text.ToLower();
					try
					{
						string[] types = StringUtil.Split(text, ',');
						int i = 0;
						while (i < types.Length)
						{
							this.ignoredTypes.Add(types[i]);
							i++;
						}
					}
					catch (Exception ex)
					{
						// Wraps any failure from splitting the property into a connection property
						// error that quotes the lower-cased value.
						throw MessageFormatter.CreateException("InvalidConnectionProperty", "Incorrect value for the connection property Ignore Types. It must be a comma-separated string of types. The following value was provided: [{0}].", ex, new object[]
						{
							text
						});
					}
				}
			}
			if (this.ignoredTypes.GetCount() > 0)
			{
				if (this.ignoredTypes.Contains("*") || this.ignoredTypes.Contains(typeName.ToLower()))
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Uses "AzureDevOps" when the connection supports multiple schemas or has no schema name;
		/// otherwise it uses the connection's schema name. The store is created once and kept.
		/// </summary>
		protected internal SettingsStore GetSchemaProvider()
		{
			string schemaName;
			if (this.settingsStore == null)
			{
				if (this.connection.IsOptionEnabled(DbOptions.SupportsMultipleSchemas))
				{
					schemaName = "AzureDevOps";
				}
				else
				{
					schemaName = this.connection.GetSchemaName();
					if (StringUtil.IsNullOrEmpty(schemaName))
					{
						schemaName = "AzureDevOps";
					}
				}
				this.settingsStore = SettingsStore.Create(schemaName);
			}
			return this.settingsStore;
		}

		/// <summary>
		/// Returns an empty dictionary unless the command type is 4 or the parser sees a stored
		/// procedure. Otherwise it finds the procedure's table, loads parameter metadata when none
		/// is passed in, and fills the dictionary from the parsed EXEC or CALL statement or from
		/// the raw parameter collection.
		/// </summary>
		protected internal ObjectDictionary BuildProcedureParameters(SQLQuery query, QueryParameterCollection parameters, ParameterInfoList parameterInfos)
		{
			SqlParser parser = query.GetQuery();
			ObjectDictionary values = new ObjectDictionary();

			if (query.GetCommandType() == 4 || parser.IsStoredProcedure())
			{
				SqlTable table = null;
				if (parser.GetCallable() != null || parser.GetExec() != null)
				{
					table = parser.GetStatement().GetTable();
				}
				else
				{
					SqlTable parsedTable = null;
					try
					{
						// If the raw text cannot be parsed as a table, the whole original text
						// becomes the table name instead.
						parsedTable = ReservedNames.ParseTable(new SqlTokenizer(parser.GetOriginal()), Dialect.Default);
					}
					catch (Exception ex)
					{
						table = new SqlTable(parser.GetOriginal());
					}
					if (table == null)
					{
						table = new SqlTable(parsedTable.GetCatalog(), parsedTable.GetSchema(), parsedTable.GetName());
					}
				}
				// Metadata is fetched from the connection by catalog, schema and name. Failures
				// are logged, then rethrown with the error message.
				if (parameterInfos == null)
				{
					try
					{
						SpParameterInfo[] infos = this.connection.GetProcedureParameters(table.GetCatalog(), table.GetSchema(), table.GetName());
						parameterInfos = new ParameterInfoList(infos);
					}
					catch (Exception ex)
					{
						this.connection.LogException(ex, 0);
						throw MessageFormatter.CreateException("RSBContextBase", "Getting ProcedureParameters failed. Error:{0}", ex, new object[]
						{
							StringUtil.GetMessage(ex)
						});
					}
				}
				ConnectionSettings3 formatter = this.connection.GetDateFormatter();
				ConnectionSettings3 valueParser = this.connection.GetNumericFormatter();
				if (query.GetQuery().GetStatement() != null)
				{
					// EXEC arguments that carry a name are matched by that name with leading '@'
					// removed; unnamed ones are matched by position. A missing match passes a null
					// info, so defaults apply.
					if (query.GetQuery().GetStatementType() == StatementType.EXEC)
					{
						SqlCollection<SqlColumn> columns = query.GetQuery().GetStatement().GetColumns();
						for (int i = 0; i < columns.Size(); i++)
						{
							SqlColumn column = columns.Get(i);
							object obj;
							obj = ((SqlValueExpression)column.GetValueExpr()).GetParameterValue();
							string text = column.GetColumnName();
							SpParameterInfo info;
							if (text != null)
							{
								text = StringUtil.TrimStart(text, '@');
								info = this.FindParameter(parameterInfos, text);
							}
							else
							{
								info = parameterInfos.ParameterAt(i);
							}
							this.AddNamedParameterValue(values, text, obj, info, formatter, valueParser);
						}
					}
					else if (query.GetQuery().GetStatementType() == StatementType.CALL)
					{
						SqlCollection<SqlValueExpression> expressions = query.GetQuery().GetStatement().GetParameterList();
						for (int i = 0; i < expressions.Size(); i++)
						{
							SqlValueExpression expression = expressions.Get(i);
							object obj = expression.GetParameterValue();
							SpParameterInfo info;
							if (expression.IsParameter())
							{
								string text = expression.GetParameterName();
								if (text != null)
								{
									text = StringUtil.TrimStart(text, '@');
								}
								info = this.FindParameter(parameterInfos, text);
							}
							else
							{
								obj = expression.Evaluate().GetValueAsString(null);
								info = parameterInfos.ParameterAt(i);
							}
							// An unmatched argument raises an error naming the parameter, or its
							// zero-based position for literals.
							if (info == null)
							{
								if (expression.IsParameter())
								{
									throw MessageFormatter.CreateError("RSBContextBase", "The parameter '{0}' does not exist.", new object[]
									{
										expression.GetParameterName()
									});
								}
								throw MessageFormatter.CreateError("RSBContextBase", "The parameter '{0}' does not exist.", new object[]
								{
									i
								});
							}
							else
							{
								AddParameterValue(values, obj, info, formatter, valueParser);
							}
						}
					}
					else
					{
						// Any other parsed statement type cannot supply procedure arguments and
						// fails here.
						throw new DataAccessException("RSBContextBase", "Retrieving SP args is failed. Query: " + query.GetQuery().GetOriginal());
					}
				}
				else if (parameters != null)
				{
					SqlCollectionEnum<QueryParameter> enumerator = parameters.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							QueryParameter parameter = enumerator.Current;
							string text = parameter.GetName();
							int i = text.IndexOf("#");
							SpParameterInfo info;
							if (i > 0)
							{
								info = this.FindParameter(parameterInfos, parameter.GetName().Substring(0, i));
							}
							else
							{
								info = this.FindParameter(parameterInfos, parameter.GetName());
							}
							object obj = parameter.GetOriginalValue();
							this.AddNamedParameterValue(values, text, obj, info, formatter, valueParser);
						}
						return values;
					}
					finally
					{
						// The enumerator is disposed even when a lookup or conversion throws.
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
				}
				return values;
			}
			return values;
		}

		/// <summary>
		/// Operation codes: UPDATE/MERGE 2, INSERT/UPSERT 1, DELETE 3, GETDELETED 4, and 0 for
		/// everything else, including procedures.
		/// </summary>
		protected virtual IResultSet ExecuteStatement(IDataStatement stmt, SQLQuery query, QueryParameterCollection parameters, int maxRows, string batchId, ObjectDictionary settings)
		{
			int code = 0;
			int commandType = query.GetCommandType();
			SqlParser parser = query.GetQuery();
			if (commandType != 4 && !parser.IsStoredProcedure())
			{
				if (parser.GetStatementType() == StatementType.UPDATE || parser.GetStatementType() == StatementType.MERGE)
				{
					code = 2;
				}
				else if (parser.GetStatementType() == StatementType.INSERT || parser.GetStatementType() == StatementType.UPSERT)
				{
					code = 1;
				}
				else if (parser.GetStatementType() == StatementType.DELETE)
				{
					code = 3;
				}
				else if (parser.GetStatementType() == StatementType.GETDELETED)
				{
					code = 4;
				}
			}
			IPageReader reader = null;
			try
			{
				ColumnGroup apiColumns = this.connection.GetApiCallColumns();
				// The query is rewritten against the connection's API call columns before any
				// slicing or paging, so the readers see the rewritten form.
				SQLQuery rewritten = ColumnLister.RewriteQuery(query, apiColumns);
				// The slicer type comes from a connection option and is instantiated by its
				// parameterless constructor. No type means no slicing.
				Type type = (Type)this.connection.GetDbOption(DbOptions.QuerySlicer);
				SqlRewriterBase slicer = (type == null) ? null : ((SqlRewriterBase)Activator.CreateInstance(type));
				if (slicer == null)
				{
					reader = this.CreatePagedResult(stmt, rewritten, parameters, maxRows, code, batchId, settings);
				}
				else
				{
					SQLQuery[] slices = slicer.Slice(this.connection, rewritten);
					// A slicer that returns null or no slices falls back to the single paged
					// reader.
					if (slices != null && slices.Length > 0)
					{
						reader = new SlicedResultSet(this, stmt, slices, parameters, maxRows, code, batchId, settings);
					}
					else
					{
						reader = this.CreatePagedResult(stmt, rewritten, parameters, maxRows, code, batchId, settings);
					}
				}
				return CreateResultSet(query, maxRows, reader);
			}
			catch (Exception)
			{
				// A reader built before the failure is reset so its pending work is released, and
				// the original exception is rethrown.
				if (reader != null)
				{
					reader.Reset();
				}
				throw;
			}
		}

        /// <summary>
        /// Batch queries get an opened BatchResultSet directly. Otherwise the first page or schema
        /// task is read, non-query statements take their count from CreateLastResultSet, and the
        /// column layout is chosen from the fetched rows, the SELECT, or the GETDELETED keys. The
        /// result set is then built around the same reader for further pages.
        /// </summary>
        protected internal IResultSet CreateResultSet(SQLQuery query, int maxRows, IPageReader reader)
		{
			SqlParser parser = query.GetQuery();
			if (ColumnLister.IsBatchQuery(query, this.connection))
			{
				BatchResultSet batch = new BatchResultSet(this.connection, reader, parser);
				batch.Open();
				return batch;
			}
			SqlTable table = this.GetTargetTable(parser, query.GetCommandType());
			int affectedRows = -1;
			if (table == null)
			{
				table = new SqlTable("DUMMY");
			}
			ItemList<DataRow2> rows = null;
			SchemaTask task = null;
			// A schema reader yields a task only when it has a next item. Other readers have their
			// first page fetched here.
			if (reader is SchemaResultSet)
			{
				if (reader.HasNext())
				{
					task = ((SchemaResultSet)reader).GetTask();
				}
			}
			else
			{
				rows = reader.FetchPage();
			}
			Exception error = reader.GetLastError();
			// After a reader error the page is replaced by an empty list. For UPDATE, INSERT or
			// DELETE the affected count becomes 0 instead of -1.
			if (error != null)
			{
				rows = new ItemList<DataRow2>();
				if (parser.GetStatement() != null && (parser.GetUpdate() != null || parser.GetInsert() != null || parser.GetDelete() != null))
				{
					affectedRows = 0;
				}
			}
			PageInfoSink resultSet = this.CreateLastResultSet(parser.GetStatement(), table, query.GetBatchId());
			if (resultSet != null)
			{
				reader.Reset();
				return resultSet;
			}
			ItemList<DataRow2> allRows = reader.FetchAllRows();
			// The first row may carry "@affectedrows". For example, "3" sets affectedRows to 3 and
			// that row is removed from the page. A value that cannot be parsed gives -1.
			if (rows != null && rows.GetCount() > 0)
			{
				string affected = rows.ItemAt(0).GetString("@affectedrows");
				if (!StringUtil.IsNullOrEmpty(affected))
				{
					affectedRows = StringUtil.ParseInt(affected, -1);
					rows.RemoveAt(0);
				}
			}
			CacheDictionary<string, ColumnGroup> views = null;
			bool flexible = this.connection.GetBoolOption(DbOptions.FlexibleSchema, false);
			ColumnResolver2 resolver;
			SqlQueryStatement select;
			// When rows were fetched, column metadata is derived from them rather than from the
			// query text.
			if (allRows != null && allRows.GetCount() > 0)
			{
				ColumnInfo[] columnInfos = ColumnInfoFactory.CreateColumnInfos(this.connection, table.GetName(), allRows);
				select = ColumnInfoFactory.BuildSelect(columnInfos, table, false, parser.GetStatement());
				resolver = new ColumnMappedSource(select.GetColumns(), columnInfos);
			}
			else if (parser.GetSelect() != null)
			{
				views = this.connection.GetStatementViews(parser.GetStatement());
				// A SELECT * query is rewritten against the statement's views so the columns are
				// listed explicitly.
				if (parser.GetSelect().IsAsteriskQuery())
				{
					select = QueryRewriter.RewriteParser(parser, views, null, false).GetSelect();
				}
				else
				{
					select = parser.GetSelect();
				}
				resolver = new ColumnSource(this.connection, select, views, flexible);
			}
			else if (parser.GetGetDeleted() != null)
			{
				flexible = true;
				views = this.connection.GetStatementViews(parser.GetStatement());
				SqlTextBuilder builder = new SqlTextBuilder();
				// The first row's DELETEBY list becomes the projected key columns. For example,
				// "Id, Rev" on WorkItems gives "SELECT [Id], [Rev] FROM [WorkItems]". Without it,
				// the whole view for the lower-cased table name is used.
				if (rows.GetCount() > 0)
				{
					string deleteBy = rows.ItemAt(0).GetString("DELETEBY");
					if (!StringUtil.IsNullOrEmpty(deleteBy))
					{
						string[] keys = StringUtil.SplitTrimmed(deleteBy, true, ',');
						for (int i = 0; i < keys.Length; i++)
						{
							string text = keys[i];
							if (builder.GetLength() > 0)
							{
								builder.Append(", ");
							}
							builder.Append("[").Append(text).Append("]");
						}
					}
				}
				string name = table.GetName();
				if (builder.GetLength() > 0)
				{
					select = EvdeFen.Sql.SqlParser.Parse("SELECT " + builder.ToString() + " FROM [" + name + "]").GetSelect();
				}
				else
				{
					select = ColumnInfoFactory.BuildSelectFromView(views.Get(name.ToLower()), name, true, parser.GetStatement()).GetSelect();
				}
				resolver = new ColumnSource(this.connection, select, views, flexible);
			}
			else
			{
				// Statements with no rows, SELECT or GETDELETED only record their outcome. They
				// return an empty result set carrying the affected count, and the reader is reset.
				this.StoreResultInfo(table, rows, affectedRows, query.GetBatchId());
				select = null;
				rows = null;
				reader.Reset();
				resultSet = new ConstantResultSet(this.connection, select, rows);
				resultSet.SetAffectedRows(affectedRows);
				return resultSet;
			}
			if (task != null)
			{
				resultSet = new ColumnResultSet(this.connection, select, task);
			}
			else
			{
				resultSet = new ConstantResultSet(this.connection, select, rows);
				bool fullColumnName = this.connection.GetBoolOption(DbOptions.ADOOpsFullColumnNameForJoins, false);
				bool tableAliasPrefix = this.connection.GetBoolOption(DbOptions.ADOOpsTableAliasAsPrefix, true);
				((ConstantResultSet)resultSet).SetFullColumnNameForJoins(fullColumnName);
				((ConstantResultSet)resultSet).SetTableAliasAsPrefix(tableAliasPrefix);
				((ConstantResultSet)resultSet).SetJoinQuery(parser.GetStatement() != null && parser.GetStatement().IsJoinQuery());
			}
			resultSet.SetColumnResolver(resolver);
			resultSet.SetAffectedRows(affectedRows);
			((WrapperResultSetBase)resultSet).SetIgnoreTypeErrors(this.connection.GetConnectionProperty("ignoretypeerrors"));
			resultSet.SetViews(views);
			int pageCount = -1;
			// When maxRows asks for caching, at most MaxCachePageCount pages are kept, 5 by
			// default. Otherwise -1 is passed.
			if (FetchOptions.UsesCache(maxRows))
			{
				pageCount = this.connection.GetIntOption(DbOptions.MaxCachePageCount, 5);
			}
			IResultSet result = new ResultSetBuilder(this.connection, resultSet).WithReader(reader, pageCount).Build();
			// Registers this instance so OnNextPage sees each new page and can forward its token.
			result.AddNextPageWatcher(this);
			return result;
		}

		/// <summary>
		/// Returns null for query statements so the caller goes on building a normal result set.
		/// Otherwise it reads LastResultInfo from the query cache and totals the affected rows. For
		/// example, one row with AffectedRows 2 plus one with no integer count but Success true
		/// gives 3. The addition is checked, so an overflow throws.
		/// </summary>
		private ConstantResultSet CreateLastResultSet(SqlStatement statement, SqlTable table, string batchId)
		{
			if (!ColumnLister.IsQueryStatement(statement))
			{
				DataSource source = this.connection.GetQueryCache();
				SqlTable infoTable = new SqlTable("LastResultInfo");
				IDataStatement stmt = null;
				IResultSet rs = null;
				int affected = 0;
				try
				{
					stmt = source.CreateStatement(infoTable);
					IDataAccess access = source.GetDataAccess(infoTable);
					rs = access.ExecuteQuery(stmt, null, 0);
					ColumnGroup columns = new ColumnGroup(rs.GetMetadata());
					int successIndex = columns.IndexOf("Success", null);
					int affectedIndex = columns.IndexOf("AffectedRows", null);
					while (rs.Next())
					{
						// The placeholder is not an int, so a row without an integer AffectedRows
						// value falls through to the Success check.
						object obj = new object();
						if (affectedIndex >= 0)
						{
							obj = rs.GetValue(affectedIndex, 11);
						}
						if (obj is int)
						{
							affected += checked((int)obj);
						}
						else if (successIndex >= 0)
						{
							obj = rs.GetValue(successIndex, 3);
							if (obj is bool && (bool)obj)
							{
								affected++;
							}
						}
					}
				}
				finally
				{
					// Result set and statement are closed even when reading fails.
					if (rs != null)
					{
						rs.Close();
					}
					if (stmt != null)
					{
						stmt.Close();
					}
				}
				ConstantResultSet resultSet = new ConstantResultSet(this.connection, null, null);
				resultSet.SetAffectedRows(affected);
				this.StoreResultInfo(table, null, affected, batchId);
				return resultSet;
			}
			return null;
		}

		/// <summary>
		/// Command type 4 uses the name only when the parsed text has at least three parts. Other
		/// cases without a usable statement get a table named DUMMY, so callers never receive null.
		/// </summary>
		private SqlTable GetTargetTable(SqlParser parser, int commandType)
		{
			SqlTable table;
			if (commandType == 4)
			{
				SqlTokenizer sqlTokenizer = new SqlTokenizer(parser.GetOriginal());
				SqlTable parsedTable = ReservedNames.ParseTable(sqlTokenizer, Dialect.Default);
				if (parsedTable.GetParts().Length >= 3)
				{
					table = new SqlTable(parsedTable.GetName());
				}
				else
				{
					table = new SqlTable("DUMMY");
				}
			}
			else if (parser.GetStatement() != null)
			{
				table = parser.GetStatement().GetTable();
			}
			else
			{
				table = new SqlTable("DUMMY");
			}
			return table;
		}

		/// <summary>
		/// Stores the rows and affected count in the schema cache, keyed by table and batch id.
		/// </summary>
		private void StoreResultInfo(SqlTable table, ItemList<DataRow2> rows, int affected, string batchId)
		{
			IMetadataProvider provider = this.connection.GetSchemaCache();
			provider.StoreResult(table, batchId, rows, affected);
		}

		/// <summary>
		/// Runs a single request through a retrying wrapper around the executor from
		/// CreateRequestSender. Only the first collected error is thrown, and on success the
		/// executor's rows are returned.
		/// </summary>
		protected internal ItemList<DataRow2> ExecuteBatch(IDataStatement stmt, SQLQuery query, QueryParameterCollection parameters, int maxRows, object state, ObjectDictionary settings, int flags, ConnectionFlag flag)
		{
			RowCollection rows = new RowCollection();
			global::ConnectionSettings2 request = new global::ConnectionSettings2(stmt, query, parameters, maxRows, state, flags, flag, settings);
			IRequestContext context = GetRequestFactory().CreateContext(request, rows);
			global::DataAccessBase executor = this.CreateRequestSender(context, state, settings);
			RetryingDataAccess retrying = new RetryingDataAccess(this.connection, executor);
			retrying.ExecuteWithRetry();
			ItemList<EmptyIteratorException> errors = retrying.GetErrors();
			if (errors.GetCount() > 0)
			{
				throw errors.ItemAt(0);
			}
			return executor.QueryRows();
		}

		/// <summary>
		/// Forwards its arguments unchanged to ExecuteBatch.
		/// </summary>
		protected internal ItemList<DataRow2> q(IDataStatement stmt, SQLQuery query, QueryParameterCollection parameters, int maxRows, object state, ObjectDictionary settings, int flags, ConnectionFlag flag)
		{
			return ExecuteBatch(stmt, query, parameters, maxRows, state, settings, flags, flag);
		}

		/// <summary>
		/// Only null falls back to the connection's catalog; an empty string is kept as given.
		/// </summary>
		protected internal string GetCatalogOrDefault(string x)
		{
			string text;
			if (x == null)
			{
				text = this.connection.GetCatalogName();
			}
			else
			{
				text = x;
			}
			return text;
		}

		/// <summary>
		/// Only null falls back to the connection's schema; an empty string is kept as given.
		/// </summary>
		protected internal string GetSchemaOrDefault(string x)
		{
			string value;
			if (x == null)
			{
				value = this.connection.GetSchemaName();
			}
			else
			{
				value = x;
			}
			return value;
		}

		/// <summary>
		/// One trailing '/' is removed first, then a trailing "db.rsc". For example, "cache/" with
		/// "Items.rsd" gives "cache/Items.rsd". A relative path starting with '/' is appended
		/// directly, and an empty base returns the relative path alone.
		/// </summary>
		protected internal static string JoinPath(string basePath, string relativePath)
		{
			if (basePath.EndsWith("/"))
			{
				basePath = StringHelper.Substring(basePath, 0, basePath.Length - 1);
			}
			if (basePath.EndsWith("db.rsc"))
			{
				basePath = StringHelper.Substring(basePath, 0, basePath.Length - "db.rsc".Length);
			}
			string text;
			if (relativePath.StartsWith("/"))
			{
				text = basePath + relativePath;
			}
			else if (!StringUtil.IsNullOrEmpty(basePath))
			{
				text = basePath + "/" + relativePath;
			}
			else
			{
				text = relativePath;
			}
			return text;
		}

		/// <summary>
		/// Pairs are stored flat as name, value, name, value. An empty name or value is skipped,
		/// and an existing name, matched without regard to case, has its value replaced instead of
		/// being added again.
		/// </summary>
		protected internal static void AddNamePair(ItemList<string> pairs, string name, string value)
		{
			if (StringUtil.IsNullOrEmpty(name) || StringUtil.IsNullOrEmpty(value))
			{
				return;
			}
			if (pairs == null)
			{
				pairs = new ItemList<string>();
			}
			int index = IndexOfNamePair(pairs, name);
			if (index > -1)
			{
				pairs.ReplaceAt(index + 1, value);
			}
			else
			{
				pairs.Add(name);
				pairs.Add(value);
			}
		}

		/// <summary>
		/// Steps two at a time over the name slots and returns the name's index, so the value is at
		/// index + 1. For example, ["a","1","b","2"] with "B" gives 2, and a missing name gives -1.
		/// </summary>
		protected internal static int IndexOfNamePair(ItemList<string> pairs, string name)
		{
			int count = pairs.GetCount();
			for (int i = 0; i < count; i += 2)
			{
				string text = pairs.ItemAt(i);
				if (name.Equals(text, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Virtual so a subclass can supply its own executor; ExecuteBatch uses whatever this
		/// returns.
		/// </summary>
		public virtual global::DataAccessBase CreateRequestSender(IRequestContext context, object state, ObjectDictionary settings)
		{
			return new DefaultRequestExecutor(this.GetRequestFactory(), context, state, settings);
		}

		internal virtual global::DataAccessBase CreateHttpRequest(IRequestContext context, object state, SQLQuery query, ObjectDictionary settings, IEventBase events)
		{
			global::DataAccessBase result;
			// The UseNewHttpApi option, off by default, chooses between the two executors; only
			// the legacy one also receives the query.
			if (this.connection.GetBoolOption(DbOptions.UseNewHttpApi, false))
			{
				result = new NewHttpExecutor(this.GetRequestFactory(), context, state, settings, events);
			}
			else
			{
				result = new LegacyHttpExecutor(this.GetRequestFactory(), context, state, settings, query, events);
			}
			return result;
		}

        internal IPageReader CreatePagingResult(int mode, global::ConnectionSettings2 request)
		{
            // The Synced bit picks a SyncedRowSource with no row collection. Otherwise a
            // SequentialReader gets its own fresh RowCollection.
            if ((mode & PagingModeFlags.Synced) > 0) {
                return new SyncedRowSource(this, this.connection, this.GetRequestFactory().CreateContext(request, null), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
            } else {
                return new SequentialReader(this, this.connection, this.GetRequestFactory().CreateContext(request, new RowCollection()), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
            }
		}

		/// <summary>
		/// With threading disabled, a Combined mode pairs an Initial reader with a synced one, and
		/// any other mode gets a sequential reader. With threading enabled, DeletedRows is checked
		/// before Combined, so a mode with both bits gets only the deleted rows reader.
		/// </summary>
		internal IPageReader CreatePagedResult(IDataStatement stmt, SQLQuery query, QueryParameterCollection parameters, int maxRows, int code, string batchId, ObjectDictionary settings)
		{
			bool disableThreading = stmt.GetDisableThreading();
			PagingModeFlags pagingMode = (PagingModeFlags)this.connection.GetOptionOrDefault(DbOptions.PagingMode, (object)PagingModeFlags.Default);
			global::ConnectionSettings2 request = new global::ConnectionSettings2(stmt, query, parameters, maxRows, batchId, code, ConnectionFlag.Paged, settings);
			int mode = pagingMode.GetMode(this.connection, query);
			if (disableThreading)
			{
				if ((mode & PagingModeFlags.Combined) > 0)
				{
					IRowSource first = (IRowSource)this.CreatePagingResult(PagingModeFlags.Initial, request);
                    IRowSource second = new SyncedRowSource(this, this.connection, this.GetRequestFactory().CreateContext(request, null), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
                    return new PagedDataReader(this.connection, first, second);
                }
                else
                {
                    return new SequentialReader(this, this.connection, this.GetRequestFactory().CreateContext(request, new RowCollection()), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
                }
			}
			if ((mode & PagingModeFlags.DeletedRows) > 0)
			{
				return new DeletedRowsReader(this, this.connection, this.GetRequestFactory().CreateContext(request, new RowCollection()), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
			}
			if ((mode & PagingModeFlags.Combined) > 0)
			{
				// The first reader is built from the full mode, so its Synced bit decides its
				// kind, while the second reader is always synced.
				IRowSource first = (IRowSource)this.CreatePagingResult(mode, request);
                IRowSource second = new SyncedRowSource(this, this.connection, this.GetRequestFactory().CreateContext(request, null), request.GetStatement(), request.GetQuery(), request.GetParameters(), request.GetContext(), request.GetOptions());
                return new PagedDataReader(this.connection, first, second);
            }
            else
            {
                return this.CreatePagingResult(mode, request);
            }
		}

		/// <summary>
		/// Built from the connection settings on the first call and reused, so every request from
		/// this instance shares one session.
		/// </summary>
		internal CacheSession GetRequestFactory()
		{
			CacheSession session;
			if (this.requestFactory == null)
			{
				this.requestFactory = new CacheSession(this.connectionSettings, this);
			}
			session = this.requestFactory;
			return session;
		}

		private void AddParameterValue(ObjectDictionary values, object value, SpParameterInfo info, ConnectionSettings3 formatter, ConnectionSettings3 valueParser)
		{
			this.AddNamedParameterValue(values, null, value, info, formatter, valueParser);
		}

		/// <summary>
		/// A null value adds nothing. Without metadata, data type 16 and scale 0 are assumed, and
		/// the key falls back to the parameter's own name when no name is passed.
		/// </summary>
		private void AddNamedParameterValue(ObjectDictionary values, string name, object value, SpParameterInfo info, ConnectionSettings3 formatter, ConnectionSettings3 valueParser)
		{
			if (value == null)
			{
				return;
			}
			string text = null;
			int dataType = 16;
			string key = name;
			int scale = 0;
			if (info != null)
			{
				dataType = info.GetDataType();
				scale = info.GetScale();
				if (name == null)
				{
					key = info.GetParameterName();
				}
			}
			if (value is string)
			{
				// Strings of these data types are parsed with the numeric formatter and
				// re-formatted with the date formatter. If parsing fails, null is stored under the
				// key.
				if ((dataType == 7 || dataType == 8 || dataType == 15 || dataType == 6))
				{
					try
					{
						object parsed = valueParser.Parse((string)value, dataType, scale);
						text = formatter.Format(parsed);
					}
					catch (Exception ex)
					{
					}
				}
				else
				{
					text = (string)value;
				}
				values.Put(key, text);
			}
			else if (value is DataRow2)
			{
				// Array rows expand into numbered keys. For example, "ids" with three values gives
				// "ids#1", "ids#2" and "ids#3".
				DataRow2 row = (DataRow2)value;
				int count = row.GetValueCount("array_value");
				for (int i = 0; i < count; i++)
				{
					values.Put(key + "#" + (i + 1), row.GetValueAt("array_value", i));
				}
			}
			else if (value is ColumnSpec)
			{
				values.Put(key, value);
			}
			else
			{
				text = formatter.Format(value);
				values.Put(key, text);
			}
		}

		/// <summary>
		/// Returns null when no parameter of that name is in the list.
		/// </summary>
		private SpParameterInfo FindParameter(ParameterInfoList list, string name)
		{
			int i = list.FindIndexByName(name);
			return (i > -1) ? list.ParameterInfoAt(i) : null;
		}
    }
}
