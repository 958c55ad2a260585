using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ysX : PG {
		internal ysX(params object[] args) { }
	}
}
