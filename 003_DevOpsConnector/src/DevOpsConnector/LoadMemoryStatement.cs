/*
 * Runs a load-into-memory statement as a cache statement. It is refused in tracking mode unless
 * requestContext.XJ(ProviderFeature.O) returns true. The inner query is reparsed, its table
 * becomes the cache target, and a configured CacheExecutor runs it with the current parameters.
 */
namespace DevOpsConnector {
	sealed class LoadMemoryStatement : StatementBase {
		protected internal override void InitializeParameters() {
			base.InitializeParameters();
			if (isTracking && !requestContext.XJ(ProviderFeature.O)) {
				throw MessageFormatter.I("LoadMemoryQueryStatement", "The provider does not allow the \"{0}\" operation.", new object[1] {
					"LOADMEMORY"
				});
			}
		}

		protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
			// When requestContext.Pv() returns true, an empty result with no columns is returned
			// and nothing is loaded.
			if (requestContext.Pv()) {
				return new ResultSetBuilder(requestContext, null).E(new EvdeFen.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
			}

			EvdeFen.Sql.SqlLoadMemoryQueryStatement loadMemoryQuery = parser.GetLoadMemoryQuery();
			EvdeFen.Sql.SqlStatement statement = EvdeFen.Sql.SqlParser.Parse(loadMemoryQuery.GetQuery()).GetStatement();
			// Built by hand instead of parsed: the cache table is named after the inner
			// statement's table.
			EvdeFen.Sql.SqlCacheStatement cacheStatement = new EvdeFen.Sql.SqlCacheStatement(null);
			cacheStatement.SetTable(new EvdeFen.Sql.SqlTable(statement.GetTableName()));
			cacheStatement.SetCacheStatement(statement);
			CacheExecutor cs = new CacheExecutor(false);
			cs.SetDataAccess(requestContext.xm(false));
			cs.SetContext(requestContext);
			cs.SetParser(new EvdeFen.Sql.SqlParser(cacheStatement));
			cs.SetResultType(1);
			cs.ResolveCacheTable();
			return cs.ExecuteQuery2(parameters);
		}
	}
}
