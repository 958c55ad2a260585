using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A formula that calls a function; the function the context resolves for it says whether it
	/// runs on the server or is evaluated here.
	/// </summary>
	internal class FunctionFormula : FormulaBase {
	}
}
