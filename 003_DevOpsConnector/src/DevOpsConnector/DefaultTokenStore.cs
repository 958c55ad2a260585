using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DefaultTokenStore : TokenStore {
		internal DefaultTokenStore(params object[] args) { }
	}
}
