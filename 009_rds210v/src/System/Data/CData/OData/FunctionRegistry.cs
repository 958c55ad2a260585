using System.Collections.Generic;
using EvdeFen.Sql;

namespace System.Data.CData.OData {
  /// <summary>User functions registered for every connection, by name.</summary>
  internal static class FunctionRegistry {
    private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

    public static void manuallyRegisterFunction(IFunction function) {
      if (function == null)
        throw new ArgumentNullException("function");
      lock (functions) {
        // A second function with the same name, in any letter case, replaces the first.
        functions[function.GetName()] = function;
      }
    }
  }
}
