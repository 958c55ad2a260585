using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class OffsetBinding : CellBinding {
		internal OffsetBinding(params object[] args) { }
	}
}
