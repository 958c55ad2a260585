using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class IMetadataProvider {
		internal IMetadataProvider(DevOpsConnection connection) { }
		// Clears the kept results when the connection closes (none are kept until CacheResult/StoreResult are written).
		internal virtual void k() { }
		internal virtual dynamic CacheResult(params object[] args) { throw new NotImplementedException("IMetadataProvider.CacheResult"); }
		internal virtual dynamic GetResultRows(params object[] args) { throw new NotImplementedException("IMetadataProvider.GetResultRows"); }
		internal virtual dynamic GetRowsAffected(params object[] args) { throw new NotImplementedException("IMetadataProvider.GetRowsAffected"); }
		internal virtual dynamic StoreResult(params object[] args) { throw new NotImplementedException("IMetadataProvider.StoreResult"); }
		internal virtual dynamic R(params object[] args) { throw new NotImplementedException("IMetadataProvider.R"); }
	}
}
