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

		protected internal override System.Data.CData.Sql.IResultSet CreateResultSet() {
			CheckCacheExecutor cache = new CheckCacheExecutor(requestContext);
			System.Data.CData.Sql.IResultSet result = cache.R(GetDataAccess(), parser.GetCheckCache());
			return result;
		}
	}
}
