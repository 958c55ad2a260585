using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// A node of the expression runtime as its parent sees it: its children (Tz), its name (Tx) and
	/// what kind of node it is.
	/// </summary>
	internal interface IExpressionNodeInfo {
		RtR<IExpressionNode> Tz();

		string Tx();

		bool LO();

		bool LB();

		bool Lv();

		bool Lq();

		bool Lu();

		bool LI();

		bool LT();
	}
}
