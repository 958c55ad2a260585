using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// R throws NotImplementedException, and constructor arguments are discarded.
	/// </summary>
	internal class CheckCacheExecutor {
		internal dynamic R(params object[] args) { throw new NotImplementedException("CheckCacheExecutor.R"); }
		internal CheckCacheExecutor(params object[] args) { }
	}
}
