using System;
using System.Data;
using EvdeFen.Sql;


namespace Cluster.Failover
{

	//******************************'*****************************************
	/// <summary>
	/// Represents the class that execute a query that selects data.
	/// </summary>
	//******************************'*****************************************
	class AutoCacheQuery : QueryExecutorBase
	{


        //*************************************************************
        protected internal override void PrepareQuery()
        {
            // Invoke a super method.
            base.PrepareQuery();


            // Dynamically populate the table definition for multitable queries.
            if (!Passthrough.IsEnabled() && (Query.GetSelect() != null || Query.GetInsert() != null ||
                    Query.GetUpdate() != null || Query.GetDelete() != null ||
                    Query.GetUpsert() != null || Query.GetGetDeleted() != null))
            {
                // Apply the cache statement modifier.
                new CacheStatementModifier(Connection).Modify(Query);

                // Get the sources.
                var sourceAccessor = GetDataAccess();
                // Keyed by bare table name, so two tables with the same name in different schemas
                // overwrite each other.
                var cachedTableDefinitions = new StringIndexMap<string, ColumnMetadataCollection>();
                // Walks the chain of data-access objects and stops at the first column-info
                // provider. Only that provider supplies the table definitions.
                while (null != sourceAccessor) {
                    // Column information sources
                    if (sourceAccessor is ColumnInfoProvider)
                    {
                        try
                        {
                            // A new provider is created rather than reusing sourceAccessor.
                            // Metadata failures are swallowed, leaving whatever definitions were
                            // collected.
                            var tableAccessor = new ColumnInfoProvider(Connection, null);

                            // Collect the metadata of the source tables.
                            var allFromTables = SqlUtilities.GetSourceTables(Query.GetStatement());
                            if (allFromTables != null)
                            {
                                foreach (SqlTable fromTable in allFromTables)
                                {
                                    var fromTableMeta = tableAccessor.GetColumns(fromTable.GetCatalog(), fromTable.GetSchema(), fromTable.GetName());
                                    if (fromTableMeta != null)
                                    {
                                        // Use the original source name.
                                        cachedTableDefinitions.Put(fromTable.GetName(), new ColumnMetadataCollection(fromTableMeta));
                                    }
                                }
                            }
                        }
                        catch (Exception) { }

                        // Leaves after the first matching provider, whether collection succeeded
                        // or not.
                        break;
                    }

                    sourceAccessor = sourceAccessor.GetNext();
                }

                // Apply table definition for multitable queries.
                new ColumnCacheModifier(Connection, cachedTableDefinitions).Modify(Query);
            }
        }


        //*************************************************************
        protected internal override IResultSet CacheResult(IResultSet a)
        {
            // Cache the metadata fetched per the original query
            a = base.CacheResult(a);

            // Store the result in the metadata cache.
            EventSink cache = Connection.GetMetadataCache();
            // Stores the result under both TargetTable and the query, so later lookups need both.
            cache.Store(TargetTable, Query, a);

            return a;
        }



        //*************************************************************
        /// <summary>
        /// Executes the query and returns the results.
        /// </summary>
        //*************************************************************
        protected internal override IResultSet CreateResultSet()
        {
            // Block size is read once per execution.
            int blockSize = GetBlockSize();
            IDataAccess accessor = GetDataAccess();

            // Reuse the prepared statement when the query is unchanged.
            if (Statement != null && PreparedData != null && string.Equals(Statement.GetQuery().GetQuery().GetOriginal(), Query.GetOriginal(), StringComparison.Ordinal))
            {
                // The statement is reused only when a prepared one exists and the original text
                // matches exactly.
                return accessor.ExecuteQuery(Statement, Parameters, blockSize);
            }

            SQLQuery query = new SQLQuery(Query, GetPriority(), null, null);
            Statement = PrepareStatement(accessor, query);

            return accessor.ExecuteQuery(Statement, Parameters, blockSize);
        }


        //*************************************************************
        public override bool OptimizeQuery()
        {
            bool rewriteFlag = false;

            // Check the semantic of the query.
            if (this.Query.GetSelect() != null)
                SqlUtilities.CheckQuerySemantic(this.Query.GetSelect());

            // Save the original query to detect whether it is rewritten below or not.
            SqlStatement originalStatement = this.Query.GetStatement();

            //  Execute metadata discovery if needed for asterisk.
            AssignQuery(this.Query);

            // The asterisk is expanded only for a named, non-function target when
            // ExpandAsteriskColumn is on and passthrough is off.
            bool fillSkeletonColumns = TargetTable != null && !StringHelper2.IsNullOrEmpty(TargetTable.GetName()) && !TargetTable.IsFunctionValueTable() && Connection.GetFlag(DbOptions.ExpandAsteriskColumn, false) && !Passthrough.IsEnabled();
			if (fillSkeletonColumns)
			{
				var selectSkelParsedStatement = QueryRewriter.ExpandAsterisk(this.Query, this);
				if (!selectSkelParsedStatement.Equals(this.Query))
				{
					rewriteFlag = true;
                    ReplaceQuery(selectSkelParsedStatement);
				}
			}

            // Support the evaluation feature.
            if (Connection.GetFlag(DbOptions.AllowEvaluateCriteria, true) && this.Query.GetSelect() != null && this.Query.GetSelect().GetCriteria() != null && this.Query.GetSelect().GetCriteria().IsEvaluatable())
            {
                // A filter that is constant, such as 1=0, is evaluated once on the client.
                // Non-boolean results leave the query as it is.
                SqlValue result = this.Query.GetSelect().GetCriteria().Evaluate();
                if (result.GetValueType() == SqlValueType.BOOLEAN)
                {
                    if (!result.GetValueAsBool(true))
                    {
                        // The condition is always false: return the schema only.
                        Behavior = CommandBehavior.SchemaOnly;
                    }
                    else
                    {
                        // The condition is always true: remove it.
                        this.Query.GetSelect().SetCriteria(null);
                        // Removing an always-true filter changes the query, so it is replaced and
                        // reported as rewritten.
                        ReplaceQuery(this.Query);
                        rewriteFlag = true;
                    }
                }
            }

            if (this.Query.GetSelect() != null)
            {
                // Limit zero
                if (this.Query.GetSelect().GetLimit() == 0)
                {
                    // LIMIT 0 asks only for the schema, so BuildResultSet skips fetching rows.
                    Behavior = CommandBehavior.SchemaOnly;
                }
            }

            // Reference comparison. Any rewrite that changed the statement object notifies
            // listeners once.
            if (originalStatement != this.Query.GetStatement())
            {
                rewriteFlag = true;
                OnStatementChanged();
            }

            // Invoke a super method.
            rewriteFlag |= base.OptimizeQuery();

            return rewriteFlag;
        }


        //*************************************************************
        public override bool NeedsTableAccess()
        {
            // Returns false only when a table is needed but the SELECT's table is missing or is a
            // no-table marker, and no-table queries are unsupported.
            bool hasNoTableOperation = Connection.GetFlag(DbOptions.SupportNoTableQuery, false);
            if (Passthrough.IsEnabled() || hasNoTableOperation || this.Query.GetSelect() == null
                    || this.Query.GetSelect().GetTable() != null
                            && !SqlUtilities.IsNoTable( Query.GetSelect().GetTable().GetName() ) )
            {
                return true;
            }

            return false;
        }
    }
}
