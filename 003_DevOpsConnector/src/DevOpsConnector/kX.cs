using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class kX {
		internal dynamic M(params object[] args) { throw new NotImplementedException("kX.M"); }
		internal static dynamic S(params object[] args) { throw new NotImplementedException("kX.S"); }
		internal dynamic j(params object[] args) { throw new NotImplementedException("kX.j"); }
		internal dynamic u(params object[] args) { throw new NotImplementedException("kX.u"); }
		internal dynamic k(string a0) { throw new NotImplementedException("kX.k"); }
		internal dynamic c(rF a0) { throw new NotImplementedException("kX.c"); }
		internal static dynamic E(string a0) { throw new NotImplementedException("kX.E"); }
		internal dynamic P(string a0) { throw new NotImplementedException("kX.P"); }
	}
}
