using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class NotCriteriaModifier {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("NotCriteriaModifier.Modify"); }
	}
}
