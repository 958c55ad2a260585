using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ParameterBuilder {
		internal ParameterBuilder(params object[] args) { }
		internal dynamic P(EvdeFen.Sql.SQLQuery a0, EvdeFen.Sql.QueryParameterCollection a1) { throw new NotImplementedException("ParameterBuilder.P"); }
	}
}
