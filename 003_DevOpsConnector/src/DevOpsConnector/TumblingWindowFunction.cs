using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// It derives from ColumnBinding and adds only a constructor, so it can stand wherever a
	/// ColumnBinding is expected.
	/// </summary>
	internal class TumblingWindowFunction : ColumnBinding {
		internal TumblingWindowFunction(params object[] args) { }
	}
}
