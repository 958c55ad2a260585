using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class FunctionMapFactory {
		/// <summary>
		/// Each call returns a new, empty map, so callers never share one.
		/// </summary>
		internal static FunctionMap<string, IFunction> Create() { return new FunctionMap<string, IFunction>(); }
	}
}
