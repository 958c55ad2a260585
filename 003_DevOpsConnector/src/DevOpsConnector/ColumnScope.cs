using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The five members throw NotImplementedException, and the constructor stores none of its
	/// arguments.
	/// </summary>
	internal class ColumnScope {
		internal dynamic I(params object[] args) { throw new NotImplementedException("ColumnScope.I"); }
		internal dynamic M(params object[] args) { throw new NotImplementedException("ColumnScope.M"); }
		internal dynamic S(params object[] args) { throw new NotImplementedException("ColumnScope.S"); }
		internal dynamic h(params object[] args) { throw new NotImplementedException("ColumnScope.h"); }
		internal dynamic u(params object[] args) { throw new NotImplementedException("ColumnScope.u"); }
		internal ColumnScope(params object[] args) { }
	}
}
