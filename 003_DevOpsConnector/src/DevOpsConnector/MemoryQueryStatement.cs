/*
 * Runs a memory query: in tracking mode it is refused unless requestContext.XJ(ProviderFeature.O)
 * returns true; otherwise the inner query text is parsed as a SELECT and executed with execution
 * mode 0.
 */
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

		protected internal override EvdeFen.Sql.IResultSet CreateResultSet() {
			EvdeFen.Sql.IDataAccess dataAccess = requestContext.xm(false);
			string memoryQueryStr = parser.GetMemoryQuery().GetQuery();
			statement = dataAccess.CreateStatement(new EvdeFen.Sql.SQLQuery(new EvdeFen.Sql.SqlParser(memoryQueryStr, null, EvdeFen.Sql.StatementType.SELECT), 1));
			return dataAccess.ExecuteQuery(statement, parameters, 0);
		}
	}
}
