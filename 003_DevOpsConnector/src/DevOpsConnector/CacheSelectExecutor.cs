using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every method throws NotImplementedException. Only ExecuteQuery2 declares IResultSet as its
	/// result; the rest return dynamic.
	/// </summary>
	internal class CacheSelectExecutor {
		internal IResultSet ExecuteQuery2(params object[] args) { throw new NotImplementedException("CacheSelectExecutor.ExecuteQuery2"); }
		internal dynamic ResolveCacheTable(params object[] args) { throw new NotImplementedException("CacheSelectExecutor.ResolveCacheTable"); }
		internal dynamic SetContext(params object[] args) { throw new NotImplementedException("CacheSelectExecutor.SetContext"); }
		internal dynamic SetParser(params object[] args) { throw new NotImplementedException("CacheSelectExecutor.SetParser"); }
		internal dynamic SetResultType(params object[] args) { throw new NotImplementedException("CacheSelectExecutor.SetResultType"); }
		internal dynamic P(IDataAccessor a0) { throw new NotImplementedException("CacheSelectExecutor.P"); }
	}
}
