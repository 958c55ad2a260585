using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class LoadState {
		internal dynamic P { get; set; }
		internal dynamic U { get; set; }
		internal dynamic b { get; set; }
		internal dynamic w { get; set; }
	}
}
