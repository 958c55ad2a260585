namespace DevOpsConnector {
	sealed class MemoryQueryStatement : StatementBase {
		protected internal override void InitializeParameters() {
			base.InitializeParameters();
			if (isTracking && !requestContext.XJ(ProviderFeature.O)) {
				throw MessageFormatter.I("MemoryQueryStatement", "The provider does not allow the \"{0}\" operation.", new object[1] {
					"MEMORYQUERY"
				});
			}
		}

		protected internal override System.Data.CData.Sql.IResultSet CreateResultSet() {
			System.Data.CData.Sql.IDataAccess dataAccess = requestContext.xm(false);
			string memoryQueryStr = parser.GetMemoryQuery().GetQuery();
			statement = dataAccess.CreateStatement(new System.Data.CData.Sql.SQLQuery(new System.Data.CData.Sql.SqlParser(memoryQueryStr, null, System.Data.CData.Sql.StatementType.SELECT), 1));
			System.Data.CData.Sql.IResultSet result = dataAccess.ExecuteQuery(statement, parameters, 0);
			return result;
		}
	}
}
