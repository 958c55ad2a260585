using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class NavigationEntry {
		/// <summary>
		/// Parse sets m to true for collection-valued navigation properties and t to the property
		/// name.
		/// </summary>
		internal dynamic m { get; set; }
		internal string t { get; set; }
	}
}
