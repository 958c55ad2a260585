using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Makes the metadata store of a connection's metadata cache. The stores that keep metadata
	/// between calls (On, CachingMetaCache) are not written yet: the store made here holds
	/// nothing, so every read misses and MetadataCacheContext asks the source.
	/// </summary>
	internal class MetaCacheFactory {
		internal MetaCache y(DataConnection connection) {
			return new MetaCache(connection);
		}
	}
}
