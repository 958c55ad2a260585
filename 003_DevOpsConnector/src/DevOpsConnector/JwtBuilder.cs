using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class JwtBuilder {
		internal dynamic P(params object[] args) { throw new NotImplementedException("JwtBuilder.P"); }
		internal JwtBuilder(params object[] args) { }
		internal dynamic X(int a0) { throw new NotImplementedException("JwtBuilder.X"); }
	}
}
