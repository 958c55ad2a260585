using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Makes the metadata store of a connection's metadata cache: CachingMetaCache over the
	/// in-memory store InMemoryMetadataStore, which keeps what MetadataCacheContext writes for the connection's life.
	/// </summary>
	internal class MetaCacheFactory {
		internal MetaCache y(DataConnection connection) {
			return new CachingMetaCache(new InMemoryMetadataStore(), connection);
		}
	}
}
