using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The functions the provider adds to SQL, by name.
    /// </summary>
    internal static class FunctionRegistry
    {
        private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the function.</summary>
        public static void g(IFunction function)
        {
            lock (functions)
            {
                functions[function.GetName()] = function;
            }
        }
    }
}
