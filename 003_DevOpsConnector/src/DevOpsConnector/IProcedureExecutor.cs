using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IProcedureExecutor {
		dynamic F(params object[] args);
		dynamic O(params object[] args);
		dynamic gi(params object[] args);
	}
}
