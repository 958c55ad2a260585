using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TQ {
		internal dynamic X(params object[] args) { throw new NotImplementedException("TQ.X"); }
		internal dynamic xp(params object[] args) { throw new NotImplementedException("TQ.xp"); }
		internal dynamic y(params object[] args) { throw new NotImplementedException("TQ.y"); }
		internal TQ(params object[] args) { }
	}
}
