using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ParameterSource {
		internal dynamic c { get; set; }
		internal dynamic v(params object[] args) { throw new NotImplementedException("ParameterSource.v"); }
		internal dynamic w(params object[] args) { throw new NotImplementedException("ParameterSource.w"); }
		internal ParameterSource(params object[] args) { }
		internal dynamic a() { throw new NotImplementedException("ParameterSource.a"); }
	}
}
