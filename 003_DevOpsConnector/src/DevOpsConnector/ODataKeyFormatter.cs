using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ODataKeyFormatter {
		internal static dynamic h(params object[] args) { throw new NotImplementedException("ODataKeyFormatter.h"); }
	}
}
