using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Only bqj and bqk store anything. Every method throws NotImplementedException, and the
	/// constructor discards its arguments.
	/// </summary>
	internal class CacheRefreshExecutor {
		internal dynamic ExecuteQuery2(params object[] args) { throw new NotImplementedException("CacheRefreshExecutor.ExecuteQuery2"); }
		internal dynamic ResolveCacheTable(params object[] args) { throw new NotImplementedException("CacheRefreshExecutor.ResolveCacheTable"); }
		internal dynamic SetContext(params object[] args) { throw new NotImplementedException("CacheRefreshExecutor.SetContext"); }
		internal dynamic SetParser(params object[] args) { throw new NotImplementedException("CacheRefreshExecutor.SetParser"); }
		internal dynamic SetResultType(params object[] args) { throw new NotImplementedException("CacheRefreshExecutor.SetResultType"); }
		internal dynamic bqj { get; set; }
		internal dynamic bqk { get; set; }
		internal CacheRefreshExecutor(params object[] args) { }
	}
}
