using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ObjectStatus {
		internal dynamic R(params object[] args) { throw new NotImplementedException("ObjectStatus.R"); }
		internal dynamic bmq { get; set; }
		internal ObjectStatus(params object[] args) { }
		internal dynamic q(string a0, string[] a1, CacheStatus a2) { throw new NotImplementedException("ObjectStatus.q"); }
	}
}
