using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Hands a cache data access the connection it opens with: k may set the holder's connection
	/// and whether the access owns it.
	/// </summary>
	internal interface IConnectionInterceptor {
		void k(ConnectionHolder holder);
	}
}
