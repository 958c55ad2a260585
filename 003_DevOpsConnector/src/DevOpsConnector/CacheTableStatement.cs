namespace DevOpsConnector {
	class CacheTableStatement : StatementBase {

		protected internal override void InitializeParameters() {
			base.InitializeParameters();
			if (isTracking && !requestContext.XJ(ProviderFeature.O)) {
				throw MessageFormatter.I("CacheTableStatement", "The provider does not allow the \"{0}\" operation.", new object[1] {
					"CACHE"
				});
			}
		}

		protected internal override void PrepareForExecution() {
			if (parameters == null) {
				parameters = new System.Data.CData.Sql.QueryParameterCollection();
			}
			SqlCacheModifier queryModifier = new SqlCacheModifier(requestContext, parameters);
			if (queryModifier.Modify(parser)) {
				System.Data.CData.Sql.SqlBuilder builder = System.Data.CData.Sql.SqlBuilder.CreateBuilder("Sqlite");
				parser = System.Data.CData.Sql.SqlParser.Parse(builder.Build(parser.GetStatement()));
			}
			cacheTable = GetResolvedTable();
			base.PrepareForExecution();
		}

		protected internal override System.Data.CData.Sql.IResultSet CreateResultSet() {
			System.Data.CData.Sql.IDataAccess dataAccess = requestContext.xm(false);
			if (parser.GetInsert() != null) {
				EnsureCacheTable(dataAccess, cacheTable);
			}
			System.Data.CData.Sql.IResultSet result;
			try {
				statement = dataAccess.CreateStatement(new System.Data.CData.Sql.SQLQuery(parser, resultType, null, null));
				result = dataAccess.ExecuteQuery(statement, parameters, executionMode);
			} catch (System.Exception ex) {
				requestContext.e("Executed query: " + parser.GetOriginal() + ". ", 0, "EXEC", "Orignl");
				requestContext.e("Cache failed: " + StringUtil.LD(ex) + ".", 0, "META", "Cache ");
				throw ErrorBuilder.n(ex);
			}

			return result;
		}

		private void EnsureCacheTable(System.Data.CData.Sql.IDataAccess dataAccess, System.Data.CData.Sql.SqlTable cacheTable) {
			if (ColumnDefinitionFactory.P(dataAccess, cacheTable)) {
				string billCacheTable = "CACHE SCHEMA ONLY SELECT * FROM [" + cacheTable.GetName() + "]";
				System.Data.CData.Sql.IResultSet result = null;
				StatementBase cmd = new ExecutorFactory().VB(requestContext, 1, billCacheTable);
				try {
					result = cmd.ExecuteQuery2(null);
					result.Close();
				} finally {
					if (result != null) {
						result.Close();
					}
					if (cmd != null) {
						cmd.Close();
					}
				}
			}
		}
	}
}
