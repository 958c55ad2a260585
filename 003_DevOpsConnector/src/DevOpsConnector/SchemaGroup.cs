using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class SchemaGroup {
		internal dynamic P { get; set; }
	}
}
