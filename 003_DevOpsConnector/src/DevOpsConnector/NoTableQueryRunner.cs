using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class NoTableQueryRunner {
		internal NoTableQueryRunner(params object[] args) { }
		internal dynamic O(params object[] args) { throw new NotImplementedException("NoTableQueryRunner.O"); }
	}
}
