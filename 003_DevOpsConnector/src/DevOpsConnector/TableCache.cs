using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TableCache {
		/// <summary>
		/// It takes params object[] and returns dynamic, so argument count and types go unchecked
		/// until run time.
		/// </summary>
		internal dynamic Invalidate(params object[] args) { throw new NotImplementedException("TableCache.Invalidate"); }
	}
}
