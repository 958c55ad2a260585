using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Makes the engine's errors from a code and a message pattern with its arguments.</summary>
  internal static class ErrorBuilder {
    /// <summary>
    /// Same as Create.
    /// </summary>
    public static DataAccessException D(string code, string format, params object[] args) {
      return new DataAccessException(code, Format(format, args));
    }

    public static DataAccessException Create(string code, string format, params object[] args) {
      return new DataAccessException(code, Format(format, args));
    }

    public static DataAccessException CreateWithCause(string code, string message, Exception cause) {
      return new DataAccessException(code, message, cause);
    }

    public static string Format(string format, params object[] args) {
      // With no arguments, format is returned as written and is never passed through
      // MessageFormatter.
      return args == null || args.Length == 0 ? format : MessageFormatter.Format(format, args);
    }
  }
}
