using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SystemVariableFunction : FunctionBase {
		/// <summary>
		/// The class adds nothing of its own, so all behaviour comes from FunctionBase given these
		/// arguments.
		/// </summary>
		public SystemVariableFunction() : base("SYSTEM_VARIABLE", -99, 1, 1) {
		}
	}
}
