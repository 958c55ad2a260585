using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class LA {
		internal static dynamic S { get; set; }
		internal LA(params object[] args) { }
	}
}
