using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// Marks the nodes of the expression runtime that stand for a SQL expression.
	/// </summary>
	internal interface ISqlExpressionNode {
	}
}
