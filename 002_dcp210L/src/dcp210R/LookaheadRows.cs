using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// The rows an expression node is handed before evaluation (TB), for nodes that look ahead.
	/// </summary>
	internal class LookaheadRows {
	}
}
