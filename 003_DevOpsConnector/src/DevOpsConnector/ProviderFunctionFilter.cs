using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ProviderFunctionFilter {
		internal static dynamic M(params object[] args) { throw new NotImplementedException("ProviderFunctionFilter.M"); }
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("ProviderFunctionFilter.Modify"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("ProviderFunctionFilter.y"); }
	}
}
