using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class GroupNode {
		internal dynamic Wf(params object[] args) { throw new NotImplementedException("GroupNode.Wf"); }
	}
}
