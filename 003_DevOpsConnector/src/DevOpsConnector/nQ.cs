using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class nQ : Exception {
		internal nQ(params object[] args) { }
	}
}
