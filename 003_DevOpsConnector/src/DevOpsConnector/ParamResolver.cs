using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ParamResolver : IProcedureExecutor {
		public dynamic F(params object[] args) { throw new NotImplementedException("ParamResolver.F"); }
		public dynamic O(params object[] args) { throw new NotImplementedException("ParamResolver.O"); }
		public dynamic gi(params object[] args) { throw new NotImplementedException("ParamResolver.gi"); }
		internal ParamResolver(params object[] args) { }
		internal static dynamic L(EvdeFen.Sql.SqlExpression a0) { throw new NotImplementedException("ParamResolver.L"); }
	}
}
