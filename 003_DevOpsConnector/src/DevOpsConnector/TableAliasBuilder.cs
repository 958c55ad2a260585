using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TableAliasBuilder {
		/// <summary>
		/// T is typed dynamic, so member access on it binds at run time and mismatches fail there
		/// rather than at compile time.
		/// </summary>
		internal dynamic T { get; set; }
	}
}
