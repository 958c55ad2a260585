using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class KeyModificationChecker {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("KeyModificationChecker.Modify"); }
		internal KeyModificationChecker(params object[] args) { }
	}
}
