/*
 * Runs a CACHE statement in three steps. InitializeParameters refuses it in tracking mode unless
 * requestContext.XJ(ProviderFeature.O) returns true. PrepareForExecution lets SqlCacheModifier
 * rewrite the parsed statement and sets cacheTable. CreateResultSet relies on that cacheTable: for
 * statements with an INSERT part it first runs a nested CACHE SCHEMA ONLY statement, then executes
 * the query, logging the original text and wrapping the exception on failure.
 */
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
			// SqlCacheModifier is handed this collection, so it must exist even when the statement
			// has no parameters.
			if (parameters == null) {
				parameters = new EvdeFen.Sql.QueryParameterCollection();
			}
			SqlCacheModifier queryModifier = new SqlCacheModifier(requestContext, parameters);
			// When Modify reports a change, the statement is rendered as Sqlite SQL text and
			// reparsed, so the parser reflects the rewrite.
			if (queryModifier.Modify(parser)) {
				EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder("Sqlite");
				parser = EvdeFen.Sql.SqlParser.Parse(builder.Build(parser.GetStatement()));
			}
			// Resolved after the possible reparse, so it reflects the rewritten statement.
			cacheTable = GetResolvedTable();
			base.PrepareForExecution();
		}

		protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
			EvdeFen.Sql.IDataAccess dataAccess = requestContext.xm(false);
			if (parser.GetInsert() != null) {
				EnsureCacheTable(dataAccess, cacheTable);
			}
			EvdeFen.Sql.IResultSet result;
			try {
				statement = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(parser, resultType, null, null));
				result = dataAccess.ExecuteQuery(statement, parameters, executionMode);
			} catch (System.Exception ex) {
				requestContext.e("Executed query: " + parser.GetOriginal() + ". ", 0, "EXEC", "Orignl");
				requestContext.e("Cache failed: " + StringUtil.LD(ex) + ".", 0, "META", "Cache ");
				throw ErrorBuilder.n(ex);
			}

			return result;
		}

		private void EnsureCacheTable(EvdeFen.Sql.IDataAccess dataAccess, EvdeFen.Sql.SqlTable cacheTable) {
			// The nested statement runs only when ColumnDefinitionFactory.P returns true.
			if (ColumnDefinitionFactory.P(dataAccess, cacheTable)) {
				string billCacheTable = "CACHE SCHEMA ONLY SELECT * FROM [" + cacheTable.GetName() + "]";
				EvdeFen.Sql.IResultSet result = null;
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
