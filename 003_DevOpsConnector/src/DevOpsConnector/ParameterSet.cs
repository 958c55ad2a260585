using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ParameterSet {
		internal dynamic gj(params object[] args) { throw new NotImplementedException("ParameterSet.gj"); }
	}
}
