using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class bkc {
		internal dynamic h { get; set; }
	}
}
