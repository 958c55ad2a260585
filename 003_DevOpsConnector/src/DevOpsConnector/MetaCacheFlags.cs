using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The capability bits a metadata store reports through MetaCache.sj().
	/// </summary>
	internal static class MetaCacheFlags {
		/// <summary>The store keeps metadata and answers reads from it.</summary>
		internal const long W = 1;
	}
}
