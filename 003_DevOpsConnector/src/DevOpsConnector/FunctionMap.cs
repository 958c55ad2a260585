using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Functions or sources by upper-case name.
	/// </summary>
	internal class FunctionMap<T1, T2> : CacheDictionary<T1, T2> {
	}
}
