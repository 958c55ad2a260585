using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class TableJoiner {
		/// <summary>
		/// Because it is static with params object[], any call shape compiles and binding is left
		/// to run time.
		/// </summary>
		internal static dynamic WithJoin(params object[] args) { throw new NotImplementedException("TableJoiner.WithJoin"); }
	}
}
