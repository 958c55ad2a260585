/*
 * Shared base for executors that select data: it settles the cache mode, checks provider and
 * metadata state, and chooses how BuildResultSet produces rows. BuildResultSet tries several
 * routes in turn: a schema-only answer, direct execution of a table-valued function query, a
 * filtered expansion, a query with no table, and an AutoCache route that replicates the source
 * tables and reruns the query against the cache. Anything left over goes to the subclass's
 * CreateResultSet. The Mode field (set through SetMode or chosen in PrepareQuery) and the Behavior
 * flags set before execution steer these branches, so PrepareQuery has to run before
 * BuildResultSet.
 */
using System;
using EvdeFen.Sql;


namespace Cluster.Failover
{
	//******************************'*****************************************
	/// <summary>
	/// Represents the base class for the class that executes a query that selects data. 
	/// </summary>
	//******************************'*****************************************
	abstract class QueryExecutorBase : QueryResult
	{
		/// <summary>
		/// Mode values. Undefined makes PrepareQuery choose between Disabled and Enabled, and only
		/// Enabled sends BuildResultSet into the AutoCache branch.
		/// </summary>
		private const int CacheModeUndefined = 0;
		private const int CacheModeDisabled = 1;
		private const int CacheModeEnabled = 2;
		/// <summary>
		/// Bit tested against GetMetadataFlags in ValidateState. When it is set, the data provider
		/// must exist and report itself valid.
		/// </summary>
		private const int ExecuteMetadataFlag = 2;
		/// <summary>
		/// Compared with GetParamType in GetExecSpMetadata to pick the procedure parameters that
		/// describe result columns. Other parameter types are ignored there.
		/// </summary>
		private const int ResultColumnParameterType = 6;


		/// <summary>
		/// Executes the query and returns the results.
		/// </summary>
		//*************************************************************
		protected internal abstract IResultSet CreateResultSet();


		/// <summary>
		/// Sets the cache mode of the query.
		/// </summary>
		/// <param name="mode">The cache mode of the query.</param>
		//*************************************************************
		public void SetMode(int mode)
		{
			// PrepareQuery keeps any mode set here beforehand, because it only picks a mode while
			// Mode still holds the undefined value.
			Mode = mode;
		}



        //*************************************************************
        protected internal override void ValidateState()
        {
            // Check the metadata.
            if ((GetMetadataFlags() & ExecuteMetadataFlag) > 0)
            {
                // A missing provider is checked before an invalid one, and each case raises its
                // own error code.
                if (DataProvider == null)
                    throw ErrorFactory.Create(240);
                if (!DataProvider.IsValid())
                    throw ErrorFactory.Create(201);
            }
        }


        //*************************************************************
        protected internal override void ValidateExecution()
        {
            // Opens the connection only when the provider reports that it is not connected, so an
            // existing connection is reused.
            if (!DataProvider.IsConnected()) OpenConnection();
        }


        //*************************************************************
        protected internal override void PrepareQuery()
        {
            // Set the AutoCache mode.
            if (Mode == CacheModeUndefined)
			{
				// A query with a GetDeleted part never uses AutoCache, whatever the setting.
				// Otherwise the autocache connection property decides, and it defaults to false,
				// which gives Disabled.
				if (this.Query.GetGetDeleted() != null || !Connection.GetBoolProperty("autocache", false))
				{
					Mode = CacheModeDisabled;
				}
				else
				{
					Mode = CacheModeEnabled;
				}
			}

            // Filter invalidate columns.
            if (this.Query.GetSelect() != null && this.Query.GetSelect().GetColumns() != null)
                ColumnValidator.RemoveInvalid(this.Query.GetSelect().GetColumns());

            // Check the rewriter.
            if (!Passthrough.IsEnabled())
                base.PrepareQuery();
        }


        //*************************************************************
        /// <summary>
        /// Creates and returns a resultset containing results of the query.
        /// </summary>
        /// <returns>The results of a query.</returns>
        //*************************************************************
        protected internal override IResultSet BuildResultSet()
        {
            // Computed once because two branches read it: the schema-only handling and the
            // AutoCache branch, which is skipped for schema-only queries.
            bool schemaOnly = FlagChecker.IsSchemaOnly(Behavior);

            // Special process for SchemaOnly query.
            if (schemaOnly)
            {
                // Among table-valued function queries, only ExecSp gets a schema here. Other
                // function queries drop to the direct-execution branch further down when
                // passthrough is off.
                if (IsFunctionValueQuery(this.Query))
                {
                    // Check the stored procedure.
                    if (this.Query.GetSelect() != null && StringHelper2.EqualsIgnoreCase("ExecSp", this.Query.GetSelect().GetTableName()))
                    {
                        return GetExecSpSchema();
                    }
                }
                // Check the support of the SchemaOnly query.
                else if (!Connection.GetFlag(DbOptions.SupportSchemaOnlyQuery, false))
                {
                    // Check the case of a query without a table.
                    if (this.Query.GetSelect() != null && this.Query.GetSelect().GetTableName().Equals(""))
                    {
                        // Check the selected columns.
                        SqlCollection<SqlColumn> selectColumns = this.Query.GetSelect().GetColumns();
                        foreach (SqlColumn selectColumn in selectColumns)
                        {
                            if (!SqlUtilities.IsConstantColumn(selectColumn))
                            {
                                // A schema-only query with an empty table name is answered only if
                                // every selected column is constant. The first non-constant column
                                // stops the whole request with an error.
                                throw ErrorBuilder.Create("Core", ErrorBuilder.Format("The table name is not specified."));
                            }
                        }

                        // The answer is built from an empty column set and wrapped in a
                        // non-updatable ResultStatement over the parsed statement, with
                        // source-side function resolution disabled in its options, so no provider
                        // query is run.
                        IResultSet metadataResultSet = new ResultSetBuilder(Connection, null).WithColumns(new ColumnInfo[] { }, new ColumnList<ColumnFilter>()).Build();
                        ConnectionOptions2 metadataOptions = new ConnectionOptions2(Connection, null, new ColumnInfo[] { });
                        metadataOptions.SetOption(DbOptions.SourceResolvesFunctions, "Disable");

                        var rs = new ResultStatement(Connection, Query.GetStatement(), metadataResultSet);
                        rs.SetMetadata(new MetadataWrapper(metadataResultSet.GetMetadata()));
                        rs.SetOptions(metadataOptions);
                        rs.SetUpdatable(false);
                        rs.Initialize();

                        return rs;
                    }

                    // The provider cannot answer schema-only queries, so the selected columns are
                    // bound and validated locally instead of executing the query.
                    SqlParser modifiedQuery = Query;

                    // Validate the selected columns without execution.
                    FlexibleSchemaOptions validator = new FlexibleSchemaOptions(Connection.GetFlag(DbOptions.FlexibleSchema, false));
                    // The validator is told whether the statement is a join and which pseudo
                    // columns the connection declares. It uses the FlexibleSchema flag, which
                    // defaults to false.
                    validator.SetJoinQuery(modifiedQuery.GetStatement().IsJoinQuery());
                    validator.SetPseudoColumns(Connection.GetConnectionProperty("PseudoColumns"));

                    // The validation of each column.
                    SqlCollection<SqlColumn> columns = modifiedQuery.GetStatement().GetColumns();
                    ColumnBinder expander = new ColumnBinder(Connection, modifiedQuery.GetStatement());
                    for (int i = 0; i < columns.Size(); i++)
                    {
                        // Columns are bound in select order, and the first validation error is
                        // thrown at once, so later columns are not checked.
                        expander.Bind(columns.Get(i), validator);
                        if (validator.GetError() != null)
                        {
                            throw validator.GetError();
                        }
                    }

                    // The schema comes from the columns the validator collected while binding, not
                    // from running the query.
                    return new ResultSetBuilder(Connection, null).CreateSchemaResult(Query, validator.GetColumns(), null, TargetTable);
                }
            }
            // With passthrough off, a table-valued function query runs directly through a new
            // StatementFactory rather than the subclass's CreateResultSet. This includes
            // schema-only function queries that are not ExecSp.
            if (!Passthrough.IsEnabled() && IsFunctionValueQuery(this.Query))
            {
                IDataAccess accessor = new StatementFactory(DataProvider, Connection.GetExecutionContext());
                // The created statement replaces whatever Statement held before.
                Statement = accessor.CreateStatement(new SQLQuery(this.Query, GetPriority(), null, null));
                return accessor.ExecuteQuery(Statement, Parameters, GetBlockSize());
            }
            else if (UseFilter)
            {
                // With UseFilter set, filters are applied and any asterisk expanded before the
                // statement goes to ExtendedQuery together with the current FilterItems.
                SqlParser filteredQuery = GetResolvedQuery();

                ExtendedQuery flow = new ExtendedQuery(Connection, filteredQuery.GetStatement(), new ChannelList<IRequestContext>());
                flow.SetFilterItems(FilterItems);

                return new ResultSetBuilder(Connection, flow).Expand(new ExpandOptions(), filteredQuery.GetStatement(), true).Build();
            }
            else if (!(Passthrough.IsEnabled() || Connection.GetFlag(DbOptions.SupportNoTableQuery, false) || this.Query.GetSelect() == null || this.Query.GetSelect().GetTable() != null && !SqlUtilities.IsNoTable(this.Query.GetSelect().GetTable().GetName())))
            {
                // Execute the query without a table, except for Union.
                if (!(this.Query.GetStatement() is SqlSelectUnionStatement))
                {
                    // This branch runs when passthrough and the no-table flag are both off and the
                    // select has no table or a no-table name, the inverse of the test in
                    // AutoCacheQuery.NeedsTableAccess. Union statements skip it and reach
                    // CreateResultSet at the end.
                    return new ParsedQueryAccess(Connection, null).ExecuteQuery(this.Query);
                }
            }
            // Check if the application temporary table cache is available.
            else if (!schemaOnly && Mode == CacheModeEnabled)
            {
                // Cache processing.
				SqlCollection<SqlTable> sourceTables = SqlUtilities.GetSourceTables(this.Query.GetStatement());
                // Any failure while registering the cache is rethrown as an AutoCache error that
                // carries the cause and its message.
                try
                {
                    // Register the cache table using the original query.
                    RegisterCache(sourceTables);
                }
                catch (Exception ex)
                {
                    throw ErrorBuilder.CreateWithCause("QueryStatement", "Executing the AutoCache is failed. Please delete cache data or disable AutoCache and try again. Error:{0}", ex, StringHelper2.GetMessage(ex));
                }

                // The rewrites below work on a fresh parse of the original query text rather than
                // on this.Query.
                QueryExecutor popc = new QueryExecutor();
                SqlParser sqlParser = SqlParser.Parse(this.Query.GetOriginal());
                // Gives the identifier quote and the case-preservation setting that AliasBuilder
                // uses to form cache column aliases.
                ParserOptions ident = ParserOptions.Create(Connection.GetIdentifierSettings(), null, null);

                // Create cache table <=> original table correspondence table.
                int numSourceTables = sourceTables.Size();
                // The first map goes from a normalized table[column] key to the generated alias.
                // The second goes from that alias back to the source column metadata and is used
                // afterwards to restore output metadata.
                var mapSelectedTableColumnNameToCachedTableColumnAlias = new StringIndexMap<string, string>();
                var mapCachedTableColumnAliasToColumnInfo = new StringIndexMap<string, ColumnInfo>();
                var allColumnReplacementDictionary = new ColumnTracker();
                for (int i = 0; i < numSourceTables; i++)
                {
                    SqlTable sourceTable = sourceTables.Get(i);
                    // Every column of every source table is registered, not only the selected
                    // ones.
                    ColumnMetadataCollection sourceTableMeta = SqlExpressionHelper.GetTableMetadata(Connection, sourceTable.GetCatalog(), sourceTable.GetSchema(), sourceTable.GetName());
                    int sourceNumCols = sourceTableMeta.Count();

                    for (int j = 0; j < sourceNumCols; j++)
                    {
                        ColumnInfo sourceColumnMeta = sourceTableMeta.Get(j);

                        // The alias is built with the map filled so far. The table-qualified key
                        // stored next keeps same-named columns of different tables apart: for full
                        // name dbo.orders and column id, the key is the normalized form of
                        // "dbo.orders[id]".
                        string outputColumnAlias = AliasBuilder.Build(mapSelectedTableColumnNameToCachedTableColumnAlias, sourceTable, sourceColumnMeta.GetColumnName(), ident.IdentifierQuote, !ident.PreserveCase);
                        string assistantKeyForOutputColumnAlias = StringHelper2.NormalizeKey(sourceTable.GetFullName() + "[" + sourceColumnMeta.GetColumnName() + "]"); //  (Name collision assistance)
                        mapSelectedTableColumnNameToCachedTableColumnAlias.Put(assistantKeyForOutputColumnAlias, outputColumnAlias);
                        mapCachedTableColumnAliasToColumnInfo.Put(outputColumnAlias, sourceColumnMeta);

                        // Add entries for the column and its alias.
                        allColumnReplacementDictionary.Register(sourceTable.GetCatalog(), sourceTable.GetSchema(), sourceTable.GetName(), sourceColumnMeta.GetColumnName());
                        // Each column is registered twice, once bare and once with its cache
                        // alias. After the loop, Modify applies all replacements to the fresh
                        // parse.
                        allColumnReplacementDictionary.Register(sourceTable.GetCatalog(), sourceTable.GetSchema(), sourceTable.GetName(), sourceColumnMeta.GetColumnName(), outputColumnAlias);
                    }
                }
                allColumnReplacementDictionary.Modify(sqlParser);

                // Set the limit to the query's own.
                var incrementLimitOpc = new TableAliasModifier();
                // The query against the cache returns the rows the query asks for. Both the limit
                // rewrite and SetMaxRows keep the query's own limit, -1 when it has none.
                int queryLimit = sqlParser.GetSelect() != null ? sqlParser.GetSelect().GetLimit() : -1;
                incrementLimitOpc.SetLimit(queryLimit);
                incrementLimitOpc.Modify(sqlParser);

                popc.SetProvider(DataProvider);
                popc.SetParser(sqlParser);
                popc.SetMaxRows(queryLimit);
                // Prepare runs after the provider, parser and row limit are set. The execution
                // context is attached afterwards, still before Execute.
                popc.Prepare();
                popc.SetExecutionContext(Connection.GetExecutionContext(false));

                // Execute
                IResultSet outputResultSet = popc.Execute(Parameters);

                // Regenerate column aliases and column metadata for output
                ColumnInfo[] metaOrig = outputResultSet.GetMetadata();
                // Output metadata is rebuilt with one entry per cache result column. The original
                // query is asterisk-expanded when needed so that its select list lines up with
                // those columns by position.
                ColumnInfo[] metaNew = new ColumnInfo[metaOrig.Length];

                SqlParser originalQuery;
                if (Query.GetSelect() != null && Query.GetSelect().IsAsteriskQuery())
                {
                    originalQuery = QueryRewriter.ExpandAsterisk(Query, this);
                }
                else
                {
                    originalQuery = Query;
                }

                SqlCollection<SqlColumn> someColumns = originalQuery.GetStatement().GetColumns();
                for (int i = 0; i < metaOrig.Length; i++)
                {
                    // Result column i is paired with select column i, so the select list must be
                    // in the same order as the cache result and at least as long.
                    SqlColumn selectedColumn = someColumns.Get(i);
                    ColumnInfo cachedTableColMeta = metaOrig[i];

                    //  The source query column from class ColumnInfo objects
                    ColumnInfo sourceColumnMeta = mapCachedTableColumnAliasToColumnInfo.Get(cachedTableColMeta.GetColumnName());

                    // A result column whose name is not one of the generated aliases gets metadata
                    // with no table names, built from the cache column's own info.
                    if (sourceColumnMeta == null)
                    {
                        var columnAlias = selectedColumn.HasAlias() ? selectedColumn.GetAlias() : selectedColumn.GetColumnName();
                        metaNew[i] = EvdeFen.Sql.MetaInfo.CreateFrom(
                            i,
                            null,
                            null,
                            selectedColumn.GetColumnName(),
                            columnAlias,
                            cachedTableColMeta);
                        continue;
                    }

                    var resultColumnAlias = selectedColumn.HasAlias() ? selectedColumn.GetAlias() : selectedColumn.GetColumnName();
                    // The table alias falls back to the source table name when the select column
                    // has no table reference.
                    var resultTableAlias = selectedColumn.GetTable() == null ? sourceColumnMeta.GetTableName() : selectedColumn.GetTable().GetAlias();
                    metaNew[i] = EvdeFen.Sql.MetaInfo.CreateFrom(
                        i,
                        sourceColumnMeta.GetTableName(),
                        resultTableAlias,
                        selectedColumn.GetColumnName(),
                        resultColumnAlias,
                        sourceColumnMeta);
                }

                // Wraps the cache rows in the rebuilt metadata, so callers see source table and
                // column names instead of cache aliases.
                var restWrapper = new MetaResultSet(Connection, outputResultSet, metaNew);
                return restWrapper;
            }
            return this.CreateResultSet();
        }


		//*************************************************************
		public override void AssignQuery(SqlParser a)
		{
			// Invoke a super method.
			base.AssignQuery(a);
		}


        //*************************************************************
        /// <summary>
        /// Registers the cache to the destination table.
        /// </summary>
        /// <param name="a">The source tables.</param>
        //*************************************************************
        private void RegisterCache(SqlCollection<SqlTable> a)
        {
            // Query for replicate
            var queryBuilder = SqlBuilder.CreateBuilder();
            // A replicate statement over the source tables is built into SQL text, reparsed, and
            // run by a CacheQueryExecutor to fill the cache.
            SqlReplicateStatement replicateStatement = new SqlReplicateStatement(null);
            replicateStatement.SetIncludedTables(a);
            queryBuilder.SetStatement(replicateStatement);

            // Create a AutoCache instance.
            CacheQueryExecutor acch = new CacheQueryExecutor(false);
            acch.SetProvider(DataProvider);
            acch.SetParser(SqlParser.Parse(queryBuilder.Build()));
            // Only one row of the replicate statement's own result is requested.
            acch.SetMaxRows(1);
            acch.Prepare();

            // Set additional properties.
            acch.CacheTolerance = Connection.GetIntProperty("CacheTolerance", 600);
            // CacheTolerance, set just above, defaults to 600 when the property is absent. The
            // cache connection and provider are filled from the connection's cache settings only
            // when the executor has settings and they are empty, so values already present are
            // kept.
            if (acch.Settings != null && StringHelper2.IsNullOrEmpty(acch.Settings.CacheConnection))
            {
                acch.Settings.CacheConnection = Connection.GetCacheSettings().GetCacheConnection();
            }
            if (acch.Settings != null && StringHelper2.IsNullOrEmpty(acch.Settings.CacheProvider))
            {
                acch.Settings.CacheProvider = Connection.GetCacheSettings().GetCacheProvider();
            }

            // Register cache.
            acch.Execute(new QueryParameterCollection());
        }


        //*************************************************************
        /// <summary>
        /// Returns the filtered query.
        /// </summary>
        /// <returns>The filtered query.</returns>
        //*************************************************************
        protected internal SqlParser GetResolvedQuery()
        {
            // Applies the filters and returns the query with any asterisk expanded, as
            // ResolveQuery does.
            SqlParser filteredQuery = ResolveQuery(null);
            return filteredQuery;
        }


        //*************************************************************
        /// <summary>
        /// Returns the filtered query.
        /// </summary>
        /// <returns>The filtered query.</returns>
        //*************************************************************
        protected internal SqlParser ResolveQuery(String value)
        {
            // Apply the filters.
            ApplyFilters();

            // Expand the asterisk.
            SqlParser modifiedQuery = Query;
            // ApplyFilters runs before the expansion. Without an asterisk, the current Query
            // object itself is returned.
            if (Query.GetSelect() != null && Query.GetSelect().IsAsteriskQuery())
            {
                modifiedQuery = QueryRewriter.ExpandAsterisk(this.Query, this);
            }

            return modifiedQuery;
        }

        //*************************************************************
        private IResultSet GetExecSpSchema()
        {
            // Get the stored procedure from the ExecSp table-valued function.
            if (this.Query.GetSelect() != null)
            {
                // When the select reads from the ExecSp table function, its first parameter
                // becomes TargetTable. A call with no parameters is an error.
                SqlQueryStatement selectStatement = this.Query.GetSelect();
                SqlTable table = selectStatement.GetTable();

                if (table != null && table.IsFunctionValueTable())
                {
                    if (StringHelper2.EqualsIgnoreCase("ExecSp", table.GetName()))
                    {
                        SqlCollection<SqlExpression> parameters = table.GetTableValueFunction().GetParameters();
                        if (parameters != null && parameters.Size() > 0)
                        {
                            TargetTable = ParameterHelper.ToTable(parameters.Get(0));
                        }
                        else
                        {
                            throw ErrorBuilder.Create("ExecSP", "There is no parameters specified in the ExecSP TableValueFunction.");
                        }
                    }
                }
            }

            // The column name which can be specified in the Select clause is limited.
            SqlQueryStatement query = this.Query.GetSelect();
            // BuildResultSet calls this only after it has confirmed that GetSelect is not null and
            // the table name is ExecSp.
            SqlCollection<SqlColumn> selectedColumns = query.GetColumns();
            // Metadata is derived from the procedure's parameter list, and the procedure is never
            // executed.
            ColumnMetadataCollection schemaOnlyMetadata = GetExecSpMetadata(selectedColumns);

            // Get the result set.
            IResultSet rset = new ResultSetBuilder(DataProvider, null).CreateProcedureResult(schemaOnlyMetadata, null, TargetTable);

            return rset;
        }


        //*************************************************************
        /// <summary>
        /// Returns the metadata from the selected columns.
        /// </summary>
        /// <returns>The metadata from the selected columns.</returns>
        //*************************************************************
        private ColumnMetadataCollection GetExecSpMetadata(SqlCollection<SqlColumn> a)
        {
            // Get the procedure information.
            ProcedureInfo spAccessor = DataProvider.GetProcedure(TargetTable.GetCatalog(), TargetTable.GetSchema(), TargetTable.GetName());
            // Columns are handled in select order. An asterisk adds every result-column parameter,
            // and a named column adds the first parameter whose name matches case-insensitively.
            ColumnMetadataCollection result = new ColumnMetadataCollection();
            foreach (SqlColumn column in a)
            {
                if (column is SqlWildcardColumn)
                {
                    // Add all columns.
                    int cnt = 0;
                    // The counter advances only for added parameters, so ordinals for an asterisk
                    // run 0, 1, 2 with no gaps.
                    foreach (SpParameterInfo column2 in spAccessor.GetParameters())
                    {
                        if (column2.GetParamType() == ResultColumnParameterType)
                            result.Add(new MetaInfo(cnt++, column2.GetCatalogName(), column2.GetSchemaName(), column2.GetProcedureName(), column2.GetProcedureName(), column2.GetParameterName(), column2.GetParameterName(), column2.GetDataType(), 0, column2.GetColumnSize(), column2.GetPrecision(), column2.GetScale(), false, false, false, true, true, false, false, null, null, null));
                    }
                }
                else
                {
                    // The column is looked up by its name, case-insensitively, against the
                    // result-column parameter names.
                    string columnName = column.GetColumnName();
                    string alias = column.GetAlias();

                    // Get the related column from the result sets.
                    bool result_not_deprecated = false;
                    // A named column takes the parameter's position i in the procedure as its
                    // ordinal, unlike the gapless counter used for the asterisk.
                    for (int i = 0; i < spAccessor.Count(); i++)
                    {
                        SpParameterInfo spParameter = spAccessor.Get(i);
                        if (spParameter.GetParamType() == ResultColumnParameterType && StringHelper2.EqualsIgnoreCase(spParameter.GetParameterName(), columnName))
                        {
                            result.Add(new MetaInfo(i, spParameter.GetCatalogName(), spParameter.GetSchemaName(), spParameter.GetProcedureName(), spParameter.GetProcedureName(), columnName, alias, spParameter.GetDataType(), 0, spParameter.GetColumnSize(), spParameter.GetPrecision(), spParameter.GetScale(), false, false, false, true, true, false, false, null, null, null));
                            result_not_deprecated = true;
                            break;
                        }
                    }
                    if (!result_not_deprecated)
                    {
                        // A name with no matching result-column parameter aborts the whole schema
                        // request.
                        throw ErrorBuilder.Create("", "The column [{0}] does not exist.", columnName);
                    }
                }

            }
            return result;
        }

        //*************************************************************
        /// <summary>
        /// Determines whether the query selects from a table-valued function.
        /// </summary>
        /// <param name="a">The original query.</param>
        /// <returns>true if the query selects from a table-valued function;
        /// otherwise, false.</returns>
        //*************************************************************
        private static bool IsFunctionValueQuery(SqlParser a)
        {
            // Check whether the table is a table-valued function.
            if (a.GetSelect() != null)
            {
                SqlQueryStatement selectStatement = a.GetSelect();
                SqlTable table = selectStatement.GetTable();
                // True only for a select whose table is a function-valued table. Any other
                // statement, or a select without a table, gives false.
                if (table != null && table.IsFunctionValueTable())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Starts undefined, so PrepareQuery picks a mode unless SetMode ran first.
        /// </summary>
        protected internal int Mode = CacheModeUndefined;
    }
}
