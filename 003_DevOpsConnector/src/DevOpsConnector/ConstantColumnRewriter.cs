using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ConstantColumnRewriter {
		internal dynamic R(params object[] args) { throw new NotImplementedException("ConstantColumnRewriter.R"); }
		internal ConstantColumnRewriter(params object[] args) { }
	}
}
