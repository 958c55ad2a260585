using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The functions registered for all connections, by name.
	/// </summary>
	internal static class GlobalFunctionRegistry {
		private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

		public static void E(IFunction function) {
			lock (functions) {
				functions[function.GetName()] = function;
			}
		}
	}
}
