using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ProviderConnection {
		internal dynamic J(params object[] args) { throw new NotImplementedException("ProviderConnection.J"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("ProviderConnection.y"); }
		internal ProviderConnection(params object[] args) { }
	}
}
