using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ConnectionChannel {
		internal dynamic a() { throw new NotImplementedException("ConnectionChannel.a"); }
		internal dynamic n() { throw new NotImplementedException("ConnectionChannel.n"); }
	}
}
