using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class HoppingWindowFunction : ColumnBinding {
		internal HoppingWindowFunction(params object[] args) { }
	}
}
