using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CriteriaDateFilter {
		internal CriteriaDateFilter(params object[] args) { }
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("CriteriaDateFilter.Modify"); }
	}
}
