using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CacheColumnRewriter {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("CacheColumnRewriter.Modify"); }
		/// <summary>
		/// The constructor ignores its arguments. Modify throws NotImplementedException on every
		/// call.
		/// </summary>
		internal CacheColumnRewriter(params object[] args) { }
	}
}
