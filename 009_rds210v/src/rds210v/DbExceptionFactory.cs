using System;

namespace rds210v {
  /// <summary>
  /// Builds the provider's DbException from an error code, a message and the cause.
  /// </summary>
  internal static class DbExceptionFactory {
    public static System.Data.Common.DbException Create(int code, string message, Exception inner) {
      return new System.Data.CData.OData.CDataException(code, message, inner);
    }
  }
}
