using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CustomLogTarget {
		internal CustomLogTarget(params object[] args) { }
	}
}
