using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// CASE: its branches are evaluated by CaseFormula on the client; the function names it and
	/// says it does not run on the server.
	/// </summary>
	internal class CaseFunction : FunctionBase {
		public CaseFunction() : base("CASE", -99, 1, 255) {
		}
	}
}
