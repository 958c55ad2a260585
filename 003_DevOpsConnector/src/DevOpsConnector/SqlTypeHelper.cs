using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class SqlTypeHelper {
		internal static dynamic M(params object[] args) { throw new NotImplementedException("SqlTypeHelper.M"); }
		internal static dynamic b(params object[] args) { throw new NotImplementedException("SqlTypeHelper.b"); }
		internal static dynamic L(int a0) { throw new NotImplementedException("SqlTypeHelper.L"); }
	}
}
