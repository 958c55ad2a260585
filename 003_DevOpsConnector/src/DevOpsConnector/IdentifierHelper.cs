using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class IdentifierHelper {
		internal static dynamic Escape(params object[] args) { throw new NotImplementedException("IdentifierHelper.Escape"); }
		internal static dynamic Normalize(string a0, EvdeFen.Sql.RebuildOptions a1) { throw new NotImplementedException("IdentifierHelper.Normalize"); }
	}
}
