using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class PreEvaluator {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("PreEvaluator.Modify"); }
		internal PreEvaluator(params object[] args) { }
	}
}
