using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The function names the FunctionSubstitute and CoreFunctionSubstitute rules replace, by name.
  /// The part names no substitutions, so both maps are empty.
  /// </summary>
  internal static class FunctionMaps {
    public static readonly IDictionary<string, string> Functions = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
    public static readonly IDictionary<string, string> CoreFunctions = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
  }
}
