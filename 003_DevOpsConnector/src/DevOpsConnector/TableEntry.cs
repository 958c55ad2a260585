using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TableEntry {
		internal dynamic H { get; set; }
		internal string Q { get; set; }
		internal dynamic T { get; set; }
	}
}
