using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ysX : TokenStore {
		internal ysX(params object[] args) { }
	}
}
