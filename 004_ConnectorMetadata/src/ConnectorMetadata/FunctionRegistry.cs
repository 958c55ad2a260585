using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The worksheet functions a formula may call, by name.</summary>
    internal sealed class FunctionRegistry
    {
        private readonly Dictionary<string, FunctionToken> functions = new Dictionary<string, FunctionToken>(StringComparer.OrdinalIgnoreCase);

        public void Add(FunctionToken function)
        {
            functions[function.Symbol] = function;
        }

        /// <summary>The function of that name, or null.</summary>
        public FunctionToken Find(string name)
        {
            FunctionToken function;
            return functions.TryGetValue(name, out function) ? function : null;
        }
    }
}
