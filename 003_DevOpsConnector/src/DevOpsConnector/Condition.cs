using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// F, GetAccessor, J and b all throw NotImplementedException. No state is kept.
	/// </summary>
	internal class Condition {
		internal dynamic F(params object[] args) { throw new NotImplementedException("Condition.F"); }
		internal dynamic GetAccessor(params object[] args) { throw new NotImplementedException("Condition.GetAccessor"); }
		internal dynamic J(params object[] args) { throw new NotImplementedException("Condition.J"); }
		internal dynamic b(params object[] args) { throw new NotImplementedException("Condition.b"); }
	}
}
