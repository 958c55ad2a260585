using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ScopeIdentityFunction : FunctionBase {
		/// <summary>
		/// The name and the numeric arguments given to FunctionBase are the same for every
		/// instance.
		/// </summary>
		public ScopeIdentityFunction() : base("SCOPE_IDENTITY", -99, 0, 0) {
		}
	}
}
