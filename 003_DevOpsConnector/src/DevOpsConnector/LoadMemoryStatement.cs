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

		protected internal override System.Data.CData.Sql.IResultSet CreateResultSet() {
			if (requestContext.Pv()) {
				return new ResultSetBuilder(requestContext, null).E(new System.Data.CData.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
			}

			System.Data.CData.Sql.SqlLoadMemoryQueryStatement loadMemoryQuery = parser.GetLoadMemoryQuery();
			System.Data.CData.Sql.SqlStatement statement = System.Data.CData.Sql.SqlParser.Parse(loadMemoryQuery.GetQuery()).GetStatement();
			System.Data.CData.Sql.SqlCacheStatement cacheStatement = new System.Data.CData.Sql.SqlCacheStatement(null);
			cacheStatement.SetTable(new System.Data.CData.Sql.SqlTable(statement.GetTableName()));
			cacheStatement.SetCacheStatement(statement);
			CacheExecutor cs = new CacheExecutor(false);
			cs.SetDataAccess(requestContext.xm(false));
			cs.SetContext(requestContext);
			cs.SetParser(new System.Data.CData.Sql.SqlParser(cacheStatement));
			cs.SetResultType(1);
			cs.ResolveCacheTable();
			return cs.ExecuteQuery2(parameters);
		}
	}
}
