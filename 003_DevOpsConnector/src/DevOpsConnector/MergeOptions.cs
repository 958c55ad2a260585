using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MergeOptions {
		internal dynamic CultureName { get; set; }
		internal dynamic DateTimeFormat { get; set; }
		internal dynamic FormatSettings { get; set; }
		internal dynamic o { get; set; }
	}
}
