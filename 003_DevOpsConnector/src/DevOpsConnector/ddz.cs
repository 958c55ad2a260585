using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class ddz {
		internal static dynamic Clear(params object[] args) { throw new NotImplementedException("ddz.Clear"); }
	}
}
