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
	}
}
