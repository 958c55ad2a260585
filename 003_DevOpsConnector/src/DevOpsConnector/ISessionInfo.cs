using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The cache provider of a connection (what CACHE, REPLICATE and the auto-cache read and
	/// write through). Its cache back-end calls come with the cache job (the RealDbDataAccess
	/// family it shares with 008).
	/// </summary>
	internal class ISessionInfo {
		protected internal readonly DevOpsConnection connection;

		public ISessionInfo(DevOpsConnection connection) {
			this.connection = connection;
		}
		internal dynamic GetTableCache(params object[] args) { throw new NotImplementedException("ISessionInfo.GetTableCache"); }
		/// <summary>Forgets the settings when the connection closes.</summary>
		internal void c() { driver = null; cacheConnection = null; cacheLocation = null; }
		/// <summary>The cache driver (CacheDriver, or CacheProvider).</summary>
		internal string v() { return driver; }
		private string driver, cacheConnection, cacheLocation;

		/// <summary>The cache folder (CacheLocation).</summary>
		internal string y() { return cacheLocation; }
		/// <summary>The cache connection string (CacheConnection).</summary>
		internal string E() { return cacheConnection; }
		/// <summary>Reads the cache settings of the connection when it opens.</summary>
		internal void k() {
			driver = connection.GetConnectionProperty("CacheDriver");
			if (StringUtil.QL(driver)) driver = connection.GetConnectionProperty("CacheProvider");
			cacheConnection = connection.GetConnectionProperty("CacheConnection");
			cacheLocation = connection.GetConnectionProperty("CacheLocation");
		}
	}
}
