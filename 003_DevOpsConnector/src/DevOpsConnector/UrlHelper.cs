using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class UrlHelper {
		internal static dynamic R(params object[] args) { throw new NotImplementedException("UrlHelper.R"); }
		internal static dynamic L(DataConnection a0, string a1) { throw new NotImplementedException("UrlHelper.L"); }
	}
}
