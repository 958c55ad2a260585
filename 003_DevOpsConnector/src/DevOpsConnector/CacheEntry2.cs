using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CacheEntry2 {
		internal dynamic F { get; set; }
		internal dynamic s { get; set; }
		/// <summary>
		/// n throws NotImplementedException, so only the two properties hold values.
		/// </summary>
		internal dynamic n(int a0) { throw new NotImplementedException("CacheEntry2.n"); }
	}
}
