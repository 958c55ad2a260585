using System.Collections.Generic;
using EvdeFen.Sql;

namespace System.Data.CData.HubSpot {
  /// <summary>SQL functions registered with HubSpotConnection.RegisterFunction, by name.</summary>
  internal static class FunctionManager {
    /// <summary>
    /// Names match case-insensitively. Locking this dictionary serialises registration and lookup
    /// across threads.
    /// </summary>
    private static readonly Dictionary<string, IFunction> functions = new Dictionary<string, IFunction>(StringComparer.OrdinalIgnoreCase);

    public static void Add(IFunction function) {
      lock (functions) {
        // Registering the same name again replaces the earlier function instead of throwing.
        functions[function.GetName()] = function;
      }
    }

    public static IFunction Get(string name) {
      lock (functions) {
        IFunction function;
        return functions.TryGetValue(name, out function) ? function : null;
      }
    }
  }
}
