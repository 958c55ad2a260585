using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DirectStatementExecutor {
		internal dynamic HB(params object[] args) { throw new NotImplementedException("DirectStatementExecutor.HB"); }
		internal dynamic Hr(params object[] args) { throw new NotImplementedException("DirectStatementExecutor.Hr"); }
		internal dynamic R(params object[] args) { throw new NotImplementedException("DirectStatementExecutor.R"); }
		internal dynamic pB(params object[] args) { throw new NotImplementedException("DirectStatementExecutor.pB"); }
		internal dynamic q(params object[] args) { throw new NotImplementedException("DirectStatementExecutor.q"); }
	}
}
