using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class AliasAssigner {
		/// <summary>
		/// A always throws NotImplementedException, whatever arguments it receives.
		/// </summary>
		internal static string A(params object[] args) { throw new NotImplementedException("AliasAssigner.A"); }
	}
}
