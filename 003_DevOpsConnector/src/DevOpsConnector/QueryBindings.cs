using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class QueryBindings {
		internal dynamic F(params object[] args) { throw new NotImplementedException("QueryBindings.F"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("QueryBindings.b"); }
		internal dynamic d(params object[] args) { throw new NotImplementedException("QueryBindings.d"); }
		internal dynamic v(params object[] args) { throw new NotImplementedException("QueryBindings.v"); }
	}
}
