using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class kMy {
		internal static dynamic k(string a0) { throw new NotImplementedException("kMy.k"); }
	}
}
