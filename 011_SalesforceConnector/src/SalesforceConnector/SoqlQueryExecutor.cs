/*
 * Turns a parsed SELECT into a Salesforce query command, runs it, and post-processes every
 * returned row. Execute either continues a stored operation for paging or builds a command. The
 * command comes from BuildPassthroughCommand for raw SOQL, or from BuildQueryCommand, which
 * assembles the query text, stores it in RequestParams, and picks a Bulk API v1, Bulk API v2,
 * query-locator or standard request handler. The command runs with this object as its
 * IExecutionContext, so each row comes back through OnRecord to ProcessResult. ProcessResult
 * remaps column names, truncates all-day event dates, and either ends the row or writes it to
 * pageWriter. Salesforce error messages are turned into RequiredFilterException by
 * ThrowRequiredFilterError.
 */
using EvdeFen.Sql;
using System;

namespace SalesforceConnector
{
	/// <summary>
	/// Query executor for the Salesforce driver.
	/// </summary>
	class SoqlQueryExecutor : SalesforceStatementProcessor, ICommand, IExecutionContext
	{
		public SoqlQueryExecutor() : base()
		{
		}

		/// <summary>
		/// When set, rows are written to this buffer instead of being ended on the context;
		/// Execute's finally block releases it.
		/// </summary>
		PageBufferWriter pageWriter = null;
		ColumnMap columnMap = null;
		/// <summary>
		/// Set only when the OriginalTableName input is present; ProcessResult then maps columns
		/// for this one table rather than for all statement tables.
		/// </summary>
		string originalTableName = null;
		/// <summary>
		/// Continuation marker read from the rows@next input; an empty value means the first page
		/// for passthrough queries.
		/// </summary>
		string nextRows = null;

		private bool isJoin = false;
		private bool isAggregate = false;
		/// <summary>
		/// True only when the generated query has no WHERE, ORDER BY or LIMIT; passed to Bulk API
		/// v1 as bulkQuerySupportsChunking.
		/// </summary>
		private bool supportsChunking = true;
		private bool isP2cInnerJoin = false;
		private bool isC2pInnerJoin = false;

		/// <summary>
		/// The Event table in the query, or null; it is cleared again when no date column needs
		/// all-day truncation.
		/// </summary>
		SqlTable eventTable = null;

		public string GetDescription()
		{
			string description = "";

			return description;
		}

		/// <summary>
		/// Executes a query operation.
		/// </summary>
		public void Execute(CommandContext context)
		{
			Initialize(context);

			this.nextRows = base.ExecutionContext.GetInput("rows@next");

			RestoreIterator();

			// A restored operation means a later call on an already-started query, so no new
			// command is built.
			if (this.CurrentOperation != null)
			{
				if (this.CurrentOperation.lY())
				{
					// A missing or non-numeric rows@next gives page 0.
					int page = StringUtil.GetInteger(this.nextRows, 0);

					FetchNextPage(page);
				}
				else
				{
					PageBuffer buffer = (PageBuffer)base.ExecutionContext.GetObject("QueryPageBuffer");

					// If the buffer's x() check fails, the statement's column aliases are written
					// at position 0 through Kw before the handle is taken.
					if (!buffer.x())
					{
						SqlCollection<SqlColumn> columns = ParsedStatement.GetStatement().GetColumns();

						string[] aliases = new string[columns.Size()];

						for (int index = 0; index < aliases.Length; index++)
						{
							aliases[index] = columns.Get(index).GetAlias();
						}

						buffer.Kw(0, aliases);
					}

					BufferHandle handle = buffer.Bd();
					buffer.Ne(handle);

					CloseIterator();
				}
			}
			else
			{
				IDataStatement statement = (IDataStatement)context.GetObject("statement");

				bool statementPassthrough = statement.GetQueryPassThrough();

				// Passthrough is used when either the connection property (default false) or the
				// statement asks for it.
				bool usePassthrough = StringUtil.QY(Connection.GetConnectionProperty("QueryPassthrough"), false) || statementPassthrough;

				bool includeBinaryValues = StringUtil.GetBoolean(Connection.GetConnectionProperty("IncludeBinaryFieldValues"), true);

				if (this.BulkStatement != null)
				{
					this.BulkStatement.gg(!includeBinaryValues);
				}

				ICommand command = usePassthrough ? BuildPassthroughCommand(context) : BuildQueryCommand(context);

				// A null command means the work is already finished: either OrderItemsRest was run
				// inline or a passthrough call only needed schema rows.
				if (command == null)
				{
					return;
				}

				bool supportEnhancedSql = StringUtil.GetBoolean(Connection.GetConnectionProperty("SupportEnhancedSQL"), true);

				try
				{
					try
					{
						Execute(command, (IExecutionContext)this);
					}
					catch (ApiException)
					{
						throw;
					}
				}
				catch (ApiException ex)
				{
					string message = StringUtil.GetErrorMessage(ex);

					// Throws RequiredFilterException for recognized filter messages; otherwise the
					// method returns and the checks below continue.
					ThrowRequiredFilterError(message);

					if (supportEnhancedSql)
					{
						string lowerMessage = message.ToLower();

						// With SupportEnhancedSQL (default true), an invalid-ID error ends the
						// query with no rows instead of failing.
						if (lowerMessage.Contains("invalid id field:") || lowerMessage.Contains("invalid_id_field"))
						{
							return;
						}
					}

					throw;
				}
				finally
				{
					// Runs on success and on failure, so a bulk page buffer created in
					// BuildQueryCommand is always released.
					if (pageWriter != null)
					{
						pageWriter.Release();
					}
				}
			}
		}

		private ICommand BuildQueryCommand(CommandContext context)
		{
			bool useBulkApi = StringUtil.GetBoolean(Connection.GetConnectionProperty("usebulkapi"), false);

			// The two bulk flags end up exclusive: usebulkapi=true with BulkAPIVersion=v2 gives
			// useBulkApi false and useBulkApiV2 true, while bulkRequested keeps the original true.
			bool useBulkApiV2 = useBulkApi && StringUtil.EqualsIgnoreCase(Connection.GetConnectionProperty("BulkAPIVersion"), "v2");

			if (useBulkApiV2)
			{
				useBulkApi = false;
			}

			bool bulkRequested = useBulkApi;

			if (ParsedStatement.GetStatementType() == StatementType.CREATEVIEW || ParsedStatement.GetStatementType() == StatementType.ALTERVIEW)
			{
				throw ErrorFactory2.L("300", "Only Tables can be used as DDL targets.");
			}

			string soql = context.GetInput("SOQL");

			// A SOQL value in the WHERE criteria takes precedence over the SOQL input.
			if (ParsedStatement != null && !StringUtil.IsNullOrEmpty(ConnectionStringParser2.wn(ParsedStatement.GetSelect().GetCriteria(), "SOQL")))
			{
				soql = ConnectionStringParser2.wn(ParsedStatement.GetSelect().GetCriteria(), "SOQL");
			}

			string tableName = ParsedStatement.GetStatement().GetTableName();

			// Names with this prefix are replaced by the name of the resolved table, when there is
			// one.
			if (tableName.StartsWith("mj1234567890"))
			{
				SqlTable resolved = ParsedStatement.GetStatement().GetTable().Resolve();

				if (resolved != null && (resolved.GetName() != null))
				{
					tableName = resolved.GetName();
				}
			}

			if (StringUtil.EqualsIgnoreCase(tableName, "OrderItemsRest"))
			{
				// In bulk mode the item rows go into a page buffer with every OrderItemsRest
				// column and a size of 2000; otherwise rows are written straight to the context.
				if (bulkRequested)
				{
					TableMetadata metadata = ConnectionStringParser2.V(context, "OrderItemsRest");

					string[] columns = new string[metadata.V()];

					for (int index = 0; index < columns.Length; index++)
					{
						columns[index] = metadata.V(index);
					}

					pageWriter = new PageBufferWriter(base.ExecutionContext, columns, 2000);

					context.Execute((ICommand)new OrderItemsRestExecutor(), RequestParams, (IExecutionContext)pageWriter);

					pageWriter.Release();
				}
				else
				{
					context.ExecuteCommand((ICommand)new OrderItemsRestExecutor(), RequestParams);
				}

				// Returning null makes Execute stop without running any further command.
				return null;
			}

			bool phantomTables = StringUtil.QY(Connection.GetConnectionProperty("PhantomTables"), false);

			if (phantomTables)
			{
				// Any failure while looking up views is ignored and leaves ArchiveMode as it was.
				try
				{
					TableInfo[] views = Connection.GetViews(Connection.GetCatalogName(), Connection.GetSchemaName(), tableName);

					if (views.Length > 0)
					{
						bool useQueryAll = StringUtil.GetBoolean(views[0].GetExtraInfo("other:usequeryall"), false);

						if (useQueryAll)
						{
							RequestParams.SetValue("ArchiveMode", "true");
						}
					}
				}
				catch (Exception)
				{
				}
			}

			if ((context.GetInput("OriginalTableName") != null))
			{
				tableName = context.GetInput("OriginalTableName");

				// The check is case-insensitive and removes three characters, so "Invoice__c" and
				// "Invoice__C" both become "Invoice".
				if (this.StripCustomSuffix && tableName.ToLower().EndsWith("__c"))
				{
					tableName = StringHelper.S(tableName, 0, tableName.Length - 3);
				}

				this.originalTableName = tableName;

				BulkStatement.gr(tableName);
			}

			// Must run before the select list is read, because AddAllDayEventColumn may add
			// IsAllDayEvent to the statement's columns.
			eventTable = FindEventTable();

			if (eventTable != null)
			{
				AddAllDayEventColumn();
			}

			isJoin = HasJoins();

			if (isJoin)
			{
				isP2cInnerJoin = BulkStatement.ag();
				isC2pInnerJoin = BulkStatement.aQ();
			}

			bool alwaysConvertCurrency = StringUtil.GetBoolean(Connection.GetConnectionProperty("AlwaysConvertCurrency"), false);

			BulkStatement.gQ(alwaysConvertCurrency);

			string selectList = BulkStatement.g();
			string aliasMap = BulkStatement.aj();

			if (isJoin)
			{
				RequestParams.SetValue("IsJoin", "true");

				RequestParams.SetValue("IsP2cInnerJoin", string.Concat(isP2cInnerJoin));
				RequestParams.SetValue("IsC2pInnerJoin", string.Concat(isC2pInnerJoin));

				string joinTables = BulkStatement.ak();

				RequestParams.SetValue("JoinTables", joinTables);

				// For joins, the name used in FROM comes from BulkStatement.M, and the join tables
				// are passed to the request as JoinTables.
				tableName = BulkStatement.M(tableName);

				((IAuditContext)Connection).aY("Parsing State: JoinRelations='" + joinTables + "'AliasMap='" + aliasMap + "'" + "IsP2cInnerJoin='" + isP2cInnerJoin + "'IsC2pInnerJoin='" + isC2pInnerJoin + "'", 4);
			}
			else
			{
				((IAuditContext)Connection).aY("Parsing State: AliasMap='" + aliasMap + "'", 4);

				RequestParams.SetValue("IsJoin", "false");
			}

			string filterScope = Connection.GetConnectionProperty("FilterScope");

			// Keeps the name from before resolution, because the metadata lookups below use that
			// name.
			string originalName = tableName;

			tableName = ResolveTableName(StripCustomSuffix || UseDisplayNames, Connection, tableName);

			string query = "SELECT " + selectList + " FROM " + tableName;

			// Raw SOQL gets only the connection's FilterScope and is appended after FROM as given;
			// the clause builders below are skipped.
			if (soql != null && !soql.Equals(""))
			{
				query = AppendScope(query, null, filterScope);

				query = query + " " + soql;
			}
			else
			{
				string where = BulkStatement.M();
				string orderBy = BulkStatement.n();
				string groupBy = BulkStatement.i();
				string having = BulkStatement.k();
				string limit = GetQueryLimit();

				// A scope taken from the statement wins over FilterScope, and the clauses then
				// follow in SOQL order: WHERE, GROUP BY, HAVING, ORDER BY, then LIMIT.
				query = AppendScope(query, BulkStatement.MY(), filterScope);

				if (where != null && !where.Equals(""))
				{
					query = query + " WHERE " + where;
				}

				if (groupBy != null && !groupBy.Equals(""))
				{
					query = query + " GROUP BY " + groupBy;
				}

				if (having != null && !having.Equals(""))
				{
					query = query + " HAVING " + having;
				}

				if (orderBy != null && !orderBy.Equals(""))
				{
					query = query + " ORDER BY " + orderBy;
				}

				bool hasFunction = false;

				string upperQuery = query.ToUpper();

				string[] functionNames = ProviderConfiguration.ServerSideFunctionNames;

				// A listed name F counts as a server-side function when the uppercased query
				// contains "F("; CONVERTCURRENCY and TOLABEL never count.
				for (int index = 0; index < functionNames.Length; index++)
				{
					string functionName = functionNames[index];

					if (functionName.Equals("CONVERTCURRENCY") || functionName.Equals("TOLABEL"))
					{
						continue;
					}

					if (upperQuery.Contains(functionName + "("))
					{
						hasFunction = true;

						break;
					}
				}

				// See if it has grouping / aggregation / distinct.

				this.isAggregate = !StringUtil.IsNullOrEmpty(groupBy + having) || hasFunction;

				if (!StringUtil.IsNullOrEmpty(limit))
				{
					// LIMIT is omitted only for a function query without GROUP BY; with GROUP BY,
					// or with no function, it is appended.
					if (!hasFunction || !StringUtil.IsNullOrEmpty(groupBy))
					{
						query = query + " LIMIT " + limit;
					}
				}

				this.supportsChunking = StringUtil.IsNullOrEmpty(where + orderBy + limit);

				// See if it's an aggregation.

				TableMetadata tableMetadata = ConnectionStringParser2.Z(Connection, originalName);

				string idColumn = "Id";

				// With display names, the ID column is the first whose sf_type is "id"; otherwise
				// it is "Id".
				if (UseDisplayNames)
				{
					ColumnInfo[] columnInfos = tableMetadata.g();

					for (int index = 0; index < columnInfos.Length; index++)
					{
						ColumnInfo columnInfo = columnInfos[index];

						if (StringUtil.EqualsIgnoreCase(columnInfo.GetExtraInfo("sf_type"), "id"))
						{
							idColumn = columnInfo.GetColumnName();

							break;
						}
					}
				}

				bool aggregatable = StringUtil.GetBoolean(tableMetadata.W(idColumn).GetExtraInfo("aggregatable"), false);

				// A Count() query on an object whose ID column is not aggregatable reads its
				// results from the query response element instead.
				if (hasFunction && StringUtil.Yx(query, "Count()", true) && !aggregatable)
				{
					RequestParams.SetValue("RepeatElementPath", "/Envelope/Body/queryResponse/result");
				}
			}

			RequestParams.SetValue("batchsize", "2000");

			RequestParams.SetValue("query", query);

			if (!StringUtil.IsNullOrEmpty(aliasMap))
			{
				RequestParams.SetValue("aliasmapping", aliasMap);
			}

			TableMetadata metadataForTable = ConnectionStringParser2.V(context, originalName);

			// The xml pair is always set; the plain compound pair is set only when
			// AggregateCompoundFields is on.
			SetAggregatedFields(metadataForTable, RequestParams, "xmlcompoundfieldname", "xmlaggregatedfields");

			if (this.AggregateCompoundFields)
			{
				SetAggregatedFields(metadataForTable, RequestParams, "compoundfieldname", "aggregatedfields");
			}

			// Bulk is dropped if any plain selected column has int_DSType xsd:base64Binary;
			// example: selecting a binary body column falls back to the standard query path.
			if (!BulkStatement.Mg() && (useBulkApi || useBulkApiV2) && !isJoin && !isAggregate)
			{
				foreach (SqlColumn column in ParsedStatement.GetStatement().GetColumns())
				{
					if (column is SqlGeneralColumn)
					{
						int columnIndex = metadataForTable.W(column.GetColumnName(), column.GetAlias());

						if (columnIndex > -1 && StringUtil.EqualsIgnoreCase(metadataForTable.Q(columnIndex).GetExtraInfo("int_DSType"), "xsd:base64Binary"))
						{
							useBulkApi = false;
							useBulkApiV2 = false;

							break;
						}
					}
				}
			}

			// Joins and aggregates never use a bulk API, even when it was requested.
			if ((useBulkApi || useBulkApiV2) && !isJoin && !isAggregate)
			{
				if (useBulkApi)
				{
					RequestParams.SetValue("chunksize", Connection.GetConnectionProperty("ChunkSize"));
					RequestParams.SetValue("rows@next", this.nextRows);
					RequestParams.SetValue("objectname", tableName);
					RequestParams.SetValue("bulkQuerySupportsChunking", string.Concat(supportsChunking));

					if (this.StripCustomSuffix)
					{
						// With StripCustomSuffix, the alias map is rebuilt so that bulk result
						// columns can be matched to their internal names.
						RequestParams.SetValue("aliasmapping", BuildInternalAliasMapping(aliasMap, BulkStatement.MO(), Connection));
					}

					if (BulkStatement.Mg())
					{
						ItemList<int> dummyFields = BulkStatement.Me();

						for (int index = 0; index < dummyFields.Ih(); index++)
						{
							RequestParams.KN("bulkquerydummyfields", string.Concat(dummyFields.Bh(index)), index);
						}
					}

					bool hasOrderBy = ParsedStatement.GetSelect() != null && ParsedStatement.GetSelect().GetOrderBy() != null && ParsedStatement.GetSelect().GetOrderBy().Size() > 0;

					// Results are not downloaded in parallel when the statement has an ORDER BY.
					RequestParams.SetValue("allowparallel", hasOrderBy ? "false" : "true");

					string tempDirectory = Connection.GetConnectionProperty("temporarydirectory");

					if (StringUtil.IsNullOrEmpty(tempDirectory))
					{
						tempDirectory = StringUtil.R();
					}

					string downloadDirectory = StringUtil.M(tempDirectory, "evdefen-sf-" + StringUtil.D());

					RequestParams.SetValue("batchdownloaddir", downloadDirectory);

					// The download directory is created under the temporary directory before the
					// operation starts.
					StringUtil.Z(downloadDirectory);

					return new BulkQueryV1Operation();
				}
				else
				{
					RequestParams.SetValue("rows@next", this.nextRows);

					return new BulkQueryV2Operation();
				}
			}

			// Reached when bulk was requested but not used, as for a join, an aggregate or a
			// binary column; rows are then buffered in pageWriter instead.
			if (bulkRequested)
			{
				SqlCollection<SqlColumn> statementColumns = ParsedStatement.GetStatement().GetColumns();

				string[] columnNames = new string[statementColumns.Size()];

				int position = 0;

				foreach (SqlColumn column in statementColumns)
				{
					// For joins, columns are named table.column so that same-named fields from
					// different tables stay apart; other columns use their alias.
					if (this.isJoin && !StringUtil.IsNullOrEmpty(column.GetTableName()))
					{
						columnNames[position] = column.GetTableName() + "." + column.GetColumnName();
					}
					else
					{
						columnNames[position] = column.GetAlias();
					}

					position++;
				}

				int batchSize = 2000;

				if (!StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty("batchsize")))
				{
					// A non-numeric batchsize property keeps the default of 2000.
					batchSize = StringUtil.GetInteger(Connection.GetConnectionProperty("batchsize"), batchSize);
				}

				this.pageWriter = new PageBufferWriter(base.ExecutionContext, columnNames, batchSize);
			}

			// A continuation marker switches to the query-locator handler for the next page.
			if (this.nextRows != null)
			{
				RequestParams.SetValue("querylocator", this.nextRows);
				return new QueryLocatorHandler();
			}

			return new QueryRequestHandler();
		}


		private ICommand BuildPassthroughCommand(CommandContext context)
		{
			int behavior = (int)context.GetObject("behavior");
			bool schemaOnly = CommandBehaviorFlags.IsSchemaOnly(behavior);

			string query = ParsedStatement.GetOriginal();

			// With no rows@next this is the first page, and only the first page emits per-column
			// schema rows.
			bool firstPage = StringUtil.IsNullOrEmpty(this.nextRows);

			SoqlParser parser = new SoqlParser();

			QueryScope scope = parser.Parse(query);

			if (Logger != null)
			{
				Logger.Log(2, "[Salesforce] ", "Extracted projection from input SOQL.");
				Logger.Log(2, "[Salesforce] ", "Input: " + query);
				Logger.Log(2, "[Salesforce] ", "Output: " + scope.ToString());
			}

			ConnectionMetadata resolver = new ConnectionMetadata(Connection);

			ItemList<CountColumn> outputColumns = parser.GetOutputColumns(scope, resolver);

			QueryParameterCollection parameters = (QueryParameterCollection)context.GetObject("parameters");

			query = parser.BindParameters(query, scope, parameters);

			bool archiveMode = parser.UsesQueryAll(scope);

			// A lone count-all column always produces one schema row, COUNT of type long, and sets
			// passthroughbasiccount.
			if ((outputColumns.Ih() == 1) && outputColumns.Bh(0).IsCountAll())
			{
				RequestParams.SetValue("passthroughbasiccount", "true");
				context.AddColumn("@isschema", "true");
				context.AddColumn("ColumnName", "COUNT");
				context.AddColumn("DataTypeName", "long");
				context.EndRow();
			}
			else
			{
				int position = 0;

				GenericEnumerator<CountColumn> columns = outputColumns.o();

				try
				{
					while (columns.MoveNext())
					{
						CountColumn column = columns.Current;

						if (firstPage)
						{
							context.AddColumn("@isschema", "true");
							context.AddColumn("ColumnName", column.Name);
							context.AddColumn("DataTypeName", column.Alias);

							if (column.Column != null)
							{
								context.AddColumn("IsKey", column.Column.GetIsKey() ? "true" : "false");

								context.AddColumn("IsDBGenerated", column.Column.GetIsDbGenerated() ? "true" : "false");

								if (!StringUtil.IsNullOrEmpty(column.Column.GetDescription()))
								{
									context.AddColumn("Description", column.Column.GetDescription());
								}

								context.AddColumn("NumericPrecision", string.Concat(column.Column.GetPrecision()));

								context.AddColumn("NumericScale", string.Concat(column.Column.GetScale()));

								context.AddColumn("ColumnSize", string.Concat(column.Column.GetColumnSize()));
							}

							context.EndRow();
						}

						// Output column names are registered on every page, indexed by their
						// position in the projection.
						RequestParams.KN("passthroughoutputcols", column.Name, position);

						position++;
					}
				}
				finally
				{
					if (columns != null)
					{
						((IDisposable)columns).Dispose();
					}
				}
			}

			if (schemaOnly)
			{
				// Schema-only calls stop after the schema rows and send no query.
				return null;
			}
			else
			{
				if (archiveMode)
				{
					RequestParams.SetValue("ArchiveMode", "true");
				}

				RequestParams.SetValue("query", query);
				RequestParams.SetValue("batchsize", "2000");
				RequestParams.SetValue("querypassthrough", "true");

				if (firstPage)
				{
					return new QueryRequestHandler();
				}
				else
				{
					RequestParams.SetValue("querylocator", this.nextRows);
					return new QueryLocatorHandler();
				}
			}
		}

		/// <summary>
		/// Handles logic associated with a row read event.
		/// </summary>
		void IExecutionContext.OnRecord(DataRow2 row) { ProcessResult(row); }
		public void ProcessResult(DataRow2 row)
		{
			// The column map is built once, from the first row, and only when custom suffixes are
			// stripped or display names are used.
			if ((this.StripCustomSuffix || this.UseDisplayNames) && columnMap == null)
			{
				columnMap = (ColumnMap)row.lF();

				if (StringUtil.IsNullOrEmpty(this.originalTableName))
				{
					foreach (SqlTable table in this.BulkStatement.MO())
					{
						MapColumns(columnMap, ConnectionStringParser2.Z(Connection, table.GetName()), "internal", this.isJoin, table.GetAlias());
					}
				}
				else
				{
					MapColumns(columnMap, ConnectionStringParser2.Z(Connection, this.originalTableName), "internal", this.isJoin, this.originalTableName);
				}
			}

			if (eventTable != null)
			{
				// The unqualified IsAllDayEvent column is checked first; the Event alias-qualified
				// one is checked only if that fails, as in join results.
				if ("true".Equals(row.GetValue("IsAllDayEvent")))
				{
					TruncateToDate(row, "StartDateTime");
					TruncateToDate(row, "EndDateTime");
				}
				else if ("true".Equals(row.GetValue(eventTable.GetAlias() + ".IsAllDayEvent")))
				{
					TruncateToDate(row, eventTable.GetAlias() + ".StartDateTime");
					TruncateToDate(row, eventTable.GetAlias() + ".EndDateTime");
				}
			}

			// Without a page buffer each row is completed directly on the execution context.
			if (pageWriter == null)
			{
				base.ExecutionContext.EndRow();
			}
			else
			{
				pageWriter.WriteRow(row);
			}
		}

		private static string AppendScope(string query, string scope, string defaultScope)
		{
			string effectiveScope = StringUtil.Coalesce(scope, defaultScope);

			// The given scope wins over the default; an empty scope or NONE in any case adds
			// nothing, and a null scope with default "Team" adds " USING SCOPE Team".
			if (!StringUtil.IsNullOrEmpty(effectiveScope) && !StringUtil.EqualsIgnoreCase(effectiveScope, "NONE"))
			{
				query = query + " USING SCOPE " + effectiveScope;
			}

			return query;
		}

		private static void TruncateToDate(DataRow2 row, string columnName)
		{
			string value = row.GetValue(columnName);

			if (!StringUtil.IsNullOrEmpty(value))
			{
				// Keeps the text before 'T', so a value shaped yyyy-MM-ddThh:mm:ss is reparsed as
				// a yyyy-MM-dd date.
				string datePart = StringHelper.S(value, 0, value.IndexOf('T'));

				row.SetValue(columnName, DateValue.L(datePart, "yyyy-MM-dd", false).ToString());
			}
		}

		private static string BuildInternalAliasMapping(string aliasMap, SqlCollection<SqlTable> tables, IDataConnection connection)
		{
			TextBuilder builder = new TextBuilder(aliasMap);

			// A ';' is added after a non-empty alias map that lacks one, so new entries start a
			// new pair.
			if (builder.x() > 0 && builder.c(builder.x() - 1) != ';')
			{
				builder.du(";");
			}

			foreach (SqlTable table in tables)
			{
				TableMetadata metadata = ConnectionStringParser2.Z(connection, table.GetName());

				ColumnInfo[] columns = metadata.g();

				for (int index = 0; index < columns.Length; index++)
				{
					ColumnInfo column = columns[index];

					// Only columns whose internal name differs from the column name (ignoring
					// case) are added, each as internal=ColumnName; an example entry is
					// "Amount__c=Amount;".
					if (!StringUtil.IsNullOrEmpty(column.GetExtraInfo("internal")) && !StringUtil.EqualsIgnoreCase(column.GetColumnName(), column.GetExtraInfo("internal")))
					{
						builder.du(column.GetExtraInfo("internal")).du("=").du(column.GetColumnName()).du(";");
					}
				}
			}

			return builder.x() > 0 ? StringHelper.M(builder, 0, builder.x() - 1) : "";

		}

		private static void SetAggregatedFields(TableMetadata metadata, DataRow2 target, string infoKey, string targetKey)
		{
			TextBuilder builder = new TextBuilder();

			NameDictionary<string, object> fields = new NameDictionary<string, object>();

			object marker = new object();

			foreach (ColumnInfo column in metadata.g())
			{
				if (!StringUtil.IsNullOrEmpty(column.GetExtraInfo(infoKey)))
				{
					// Each non-empty value is used as a dictionary key, and each key is written to
					// the target as "name;".
					fields.Nv(column.GetExtraInfo(infoKey), marker);
				}
			}

			if (fields.j() > 0)
			{
				KeyEnumerator keys = StringUtil.pR<string, object>(fields);

				while (keys.dB())
				{
					string field = (string)keys.dN();

					builder.du(field).du(";");
				}

				target.SetValue(targetKey, builder.ToString());
			}
		}

		/// <summary>
		/// Finds the Event table referenced by the query.
		/// </summary>
		SqlTable FindEventTable()
		{
			SqlSelectStatement select = (SqlSelectStatement)this.ParsedStatement.GetStatement();

			// The Event table is found as the main table, as a resolved prefixed table, or as the
			// first joined table named event, in that order.
			if (StringUtil.EqualsIgnoreCase(select.GetTableName(), "event"))
			{
				return select.GetTable();
			}
			else if (select.GetTableName().StartsWith("mj1234567890"))
			{
				SqlTable resolved = select.GetTable().Resolve();

				if (resolved != null && StringUtil.EqualsIgnoreCase(resolved.GetName(), "event"))
				{
					return resolved;
				}
			}

			foreach (SqlJoin join in select.GetJoins())
			{
				if (StringUtil.EqualsIgnoreCase(join.GetTable().GetName(), "event"))
				{
					return join.GetTable();
				}
			}

			return null;
		}

		/// <summary>
		/// Maps internal column names to their display names.
		/// </summary>
		public static void MapColumns(ColumnMap map, TableMetadata metadata, string infoKey, bool qualify, string tableAlias)
		{
			NameDictionary<string, int> pending = new NameDictionary<string, int>();

			foreach (ColumnInfo column in metadata.g())
			{
				string columnName = column.GetColumnName().ToLower();

				// The key is the column's infoKey extra value run through StringUtil.YQ with "/"
				// and "_", prefixed with the table alias when qualify is set.
				string key = (qualify ? tableAlias + "." : "") + StringUtil.YQ(column.GetExtraInfo(infoKey), "/", "_");

				if (!StringUtil.IsNullOrEmpty(key))
				{
					key = key.ToLower();

					if (map.ContainsKey(key))
					{
						int index = (int)map.V(key);

						// The existing index is moved to the lowercased column name, prefixed with
						// StringUtil.cu(tableAlias) when qualify is set.
						string newKey = (qualify ? StringUtil.cu(tableAlias) + "." : "") + columnName;

						if (!map.ContainsKey(newKey))
						{
							map.Remove(key);

							map.L(newKey, index);
						}
						else
						{
							// If the new key already exists it is left as it is for now, and the
							// entry is written only after every column has been checked.
							pending.Nv(newKey, index);
						}
					}
				}
			}

			KeyEnumerator pendingKeys = pending.D();

			while (pendingKeys.dB())
			{
				string pendingKey = (string)pendingKeys.dN();

				int pendingIndex = pending.U(pendingKey);

				map.L(pendingKey, pendingIndex);
			}
		}

		/// <summary>
		/// Create Columns for Is All Day Event
		/// </summary>
		void AddAllDayEventColumn()
		{
			TableMetadata metadata = ConnectionStringParser2.V(base.ExecutionContext, "event");

			int index = metadata.W("IsAllDayEvent", null);

			// IsAllDayEvent is added to the statement only when Event has that field and
			// StartDateTime or EndDateTime is selected; otherwise eventTable is cleared so that
			// ProcessResult truncates nothing.
			if (index > -1)
			{
				string[] dateColumns = new string[] { "StartDateTime", "EndDateTime" };

				var columns = this.BulkStatement.Mn().GetColumns();

				bool found = false;

				foreach (var column in columns)
				{
					string columnName = column.GetColumnName();

					if ((column is SqlGeneralColumn) && StringUtil.YP(dateColumns, columnName, true))
					{
						found = true;
						break;
					}
				}

				if (found)
				{
					this.BulkStatement.Mn().GetColumns().Add(new SqlGeneralColumn(eventTable, "IsAllDayEvent"));
				}
				else
				{
					this.eventTable = null;
				}
			}
			else
			{
				this.eventTable = null;
			}
		}


		/// <summary>
		/// Used to handle data/schema errors from execution commands.
		/// </summary>
		void ThrowRequiredFilterError(string message)
		{
			int malformedIndex = message.IndexOf("[sf:MALFORMED_QUERY]");

			if (malformedIndex >= 0)
			{
				int requiredIndex = message.IndexOf("column is required");

				if (requiredIndex >= 0)
				{
					// Takes the comma-separated column names between the first '[' and ']' that
					// follow "column is required".
					string columns = StringHelper.W(message, requiredIndex);

					columns = StringHelper.S(columns, columns.IndexOf("[") + 1, columns.IndexOf("]"));

					throw new RequiredFilterException("500", StringUtil.dL(columns, ","));
				}
				else if (StringUtil.Yx(message, "Implementation restriction: When querying the Vote object, you must filter using the following syntax", true))
				{
					// Salesforce requires Vote queries to filter on ParentId, ParentType and Id.
					throw new RequiredFilterException("500", "ParentId", "ParentType", "Id");
				}
			}
			else
			{
				int externalIndex = message.IndexOf("[sf:EXTERNAL_OBJECT_UNSUPPORTED_EXCEPTION]");

				if (externalIndex >= 0)
				{
					int clauseIndex = message.IndexOf("Where clauses should contain");

					if (clauseIndex >= 0)
					{
						// 29 is the length of "Where clauses should contain " including its
						// trailing space; the last two characters of the message are left out.
						string columns = StringHelper.S(message, clauseIndex + 29, message.Length - 2);

						throw new RequiredFilterException("500", StringUtil.dL(columns, ","));
					}
					else
					{
						clauseIndex = message.IndexOf("The WHERE clause must contain a ");

						if (clauseIndex >= 0)
						{
							// 32 is the length of "The WHERE clause must contain a "; the names
							// run up to "field expression".
							string columns = StringHelper.S(message, clauseIndex + 32, message.IndexOf("field expression"));

							throw new RequiredFilterException("500", StringUtil.dL(columns, ","));
						}
					}
				}
			}
		}
	}
}
