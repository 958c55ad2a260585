using System;

namespace Cluster.Failover {
  /// <summary>
  /// Tests on errors and names: whether an error or one of its causes is of a type, and how
  /// parameter and procedure names match.
  /// </summary>
  internal static class ExceptionFilter {
    /// <summary>True when the error, or one of its inner causes, is of the given type.</summary>
    public static bool HasCause(Exception error, Type type) {
      for (Exception current = error; current != null; current = current.InnerException) {
        if (type.IsInstanceOfType(current))
          return true;
      }
      return false;
    }

    public static bool ParseBool(string value, bool defaultValue) {
      return StringHelper2.ParseBool(value, defaultValue);
    }

    /// <summary>Matches a name against a pattern (% and _ wildcards), ignoring case.</summary>
    public static bool pO(string pattern, string name) {
      return StringHelper2.MatchesPattern(pattern, name);
    }

    /// <summary>
    /// Compares a declared parameter name with a given one. The kind says where the first name
    /// comes from (0 the procedure, 1 the statement); name style 0 compares the names as written,
    /// any other style compares them without their leading '@'. Case is ignored.
    /// </summary>
    public static bool ParameterNamesMatch(string name, int kind, string parameterName, int nameStyle) {
      if (name == null || parameterName == null)
        return false;
      if (nameStyle != 0) {
        name = name.TrimStart('@');
        parameterName = parameterName.TrimStart('@');
      }
      return StringHelper2.EqualsIgnoreCase(name, parameterName);
    }
  }
}
