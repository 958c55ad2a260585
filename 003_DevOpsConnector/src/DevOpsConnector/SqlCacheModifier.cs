using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SqlCacheModifier {
		internal dynamic Modify(params object[] args) { throw new NotImplementedException("SqlCacheModifier.Modify"); }
		internal SqlCacheModifier(params object[] args) { }
	}
}
