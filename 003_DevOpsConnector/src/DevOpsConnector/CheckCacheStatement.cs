/*
 * Runs a check-cache statement: in tracking mode it is refused unless
 * requestContext.XJ(ProviderFeature.B) returns true; otherwise a CheckCacheExecutor builds the
 * result from the parsed check-cache clause.
 */
namespace DevOpsConnector {
	sealed class CheckCacheStatement : StatementBase {
		protected internal override void InitializeParameters() {
			base.InitializeParameters();
			if (isTracking && !requestContext.XJ(ProviderFeature.B)) {
				throw MessageFormatter.I("CheckCacheStatement", "The provider does not allow the \"{0}\" operation.", new object[1] {
					"CACHECACHE"
				});
			}
		}

		protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
			CheckCacheExecutor cache = new CheckCacheExecutor(requestContext);
			EvdeFen.Sql.IResultSet result = cache.R(GetDataAccess(), parser.GetCheckCache());
			return result;
		}
	}
}
