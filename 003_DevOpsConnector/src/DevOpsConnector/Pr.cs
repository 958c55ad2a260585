using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class Pr {
		internal Pr(params object[] args) { }
	}
}
