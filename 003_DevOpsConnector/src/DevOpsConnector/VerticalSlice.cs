using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// It derives from SliceStatement with only a params constructor, so it is accepted wherever a
	/// SliceStatement is.
	/// </summary>
	internal class VerticalSlice : SliceStatement {
		internal VerticalSlice(params object[] args) { }
	}
}
