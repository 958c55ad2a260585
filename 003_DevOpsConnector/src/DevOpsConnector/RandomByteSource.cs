using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RandomByteSource {
		internal dynamic S(params object[] args) { throw new NotImplementedException("RandomByteSource.S"); }
		internal dynamic q(params object[] args) { throw new NotImplementedException("RandomByteSource.q"); }
		internal dynamic T() { throw new NotImplementedException("RandomByteSource.T"); }
	}
}
