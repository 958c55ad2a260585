using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class Zc {
		internal dynamic gD(params object[] args) { throw new NotImplementedException("Zc.gD"); }
	}
}
