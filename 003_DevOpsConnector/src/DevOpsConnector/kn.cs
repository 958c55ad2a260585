using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class kn {
		internal kn(params object[] args) { }
	}
}
