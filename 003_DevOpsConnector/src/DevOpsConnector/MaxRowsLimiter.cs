using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MaxRowsLimiter {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("MaxRowsLimiter.Modify"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("MaxRowsLimiter.y"); }
	}
}
