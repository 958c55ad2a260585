using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class AggregateEvaluator {
		/// <summary>
		/// Constructor arguments are discarded. F throws NotImplementedException on every call.
		/// </summary>
		internal AggregateEvaluator(params object[] args) { }
		internal dynamic F(params object[] args) { throw new NotImplementedException("AggregateEvaluator.F"); }
	}
}
