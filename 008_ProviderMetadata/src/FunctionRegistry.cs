using System.Collections.Generic;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The functions registered for every connection (MySQLConnection.RegisterFunction).
    /// </summary>
    internal static class FunctionRegistry
    {
        private static readonly List<IFunction> functions = new List<IFunction>();

        internal static void x(IFunction function)
        {
            lock (functions)
                functions.Add(function);
        }
    }
}
