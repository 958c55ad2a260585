using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MetadataSchema {
		internal dynamic dfy { get; set; }
		internal dynamic j { get; set; }
	}
}
