using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ResetSchemaStatement {
		internal dynamic ExecuteQuery2(params object[] args) { throw new NotImplementedException("ResetSchemaStatement.ExecuteQuery2"); }
		internal dynamic SetContext(params object[] args) { throw new NotImplementedException("ResetSchemaStatement.SetContext"); }
		internal dynamic SetParser(params object[] args) { throw new NotImplementedException("ResetSchemaStatement.SetParser"); }
		internal dynamic SetResultType(params object[] args) { throw new NotImplementedException("ResetSchemaStatement.SetResultType"); }
	}
}
