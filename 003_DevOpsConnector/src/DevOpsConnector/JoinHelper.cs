using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class JoinHelper {
		internal static dynamic F(params object[] args) { throw new NotImplementedException("JoinHelper.F"); }
		internal static dynamic K(params object[] args) { throw new NotImplementedException("JoinHelper.K"); }
		internal static dynamic y(params object[] args) { throw new NotImplementedException("JoinHelper.y"); }
		internal static dynamic X(EvdeFen.Sql.SqlExpression a0, EvdeFen.Sql.SqlExpression a1) { throw new NotImplementedException("JoinHelper.X"); }
		internal static dynamic X(EvdeFen.Sql.SqlExpression a0, object a1) { throw new NotImplementedException("JoinHelper.X"); }
	}
}
