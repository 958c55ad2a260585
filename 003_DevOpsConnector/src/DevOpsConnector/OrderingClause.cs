using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class OrderingClause {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("OrderingClause.Modify"); }
		internal dynamic X(int a0) { throw new NotImplementedException("OrderingClause.X"); }
	}
}
