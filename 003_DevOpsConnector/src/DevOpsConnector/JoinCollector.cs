using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class JoinCollector {
		internal JoinCollector(params object[] args) { }
	}
}
