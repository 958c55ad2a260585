using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Add keeps nothing and GetCount cannot report a size, because all five methods throw
	/// NotImplementedException.
	/// </summary>
	internal class ConditionGroup {
		internal dynamic Add(params object[] args) { throw new NotImplementedException("ConditionGroup.Add"); }
		internal dynamic F(params object[] args) { throw new NotImplementedException("ConditionGroup.F"); }
		internal dynamic GetCount(params object[] args) { throw new NotImplementedException("ConditionGroup.GetCount"); }
		internal dynamic GetIterator(params object[] args) { throw new NotImplementedException("ConditionGroup.GetIterator"); }
		internal dynamic J(params object[] args) { throw new NotImplementedException("ConditionGroup.J"); }
	}
}
