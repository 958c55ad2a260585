using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The SQL functions the parser and the query builder know, by name in any letter case:
    /// the SQL aggregates the server evaluates, those the provider registers (S) and those a
    /// caller registers (Register). A connection's function resolver is an instance over the same table.
    /// </summary>
    internal class FunctionRegistry : IFunctionResolver
    {
        private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

        static FunctionRegistry()
        {
            foreach (string name in new[] { "COUNT", "COUNT_DISTINCT", "SUM", "AVG", "MIN", "MAX" })
            {
                S(new BuiltinFunction(name, 11, 0, 1, true));
            }
        }

        public static void S(IFunction function)
        {
            lock (functions) functions[function.GetName()] = function;
        }

        public static void Register(IFunction function) { S(function); }

        public static IFunction Find(string name)
        {
            IFunction function;
            lock (functions) return name != null && functions.TryGetValue(name, out function) ? function : null;
        }

        public IFunction ResolveFunction(SqlFormulaColumn formula) { return Find(formula.GetColumnName()); }

        public IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior) { return Find(name); }

        void IFunctionResolver.Register(IFunction function) { S(function); }

        public bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula)
        {
            IFunction function = ResolveFunction(formula);
            return function != null && function.IsServerSideFunction();
        }
    }
}
