using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// Marks the aggregate nodes (AggregateFunctionNode) of the expression runtime.
	/// </summary>
	internal interface IAggregateNode {
	}
}
