using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class Pk {
		internal dynamic R(params object[] args) { throw new NotImplementedException("Pk.R"); }
	}
}
