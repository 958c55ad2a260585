using System.Data.Common;

namespace System.Data.CData.OData {
  /// <summary>
  /// The provider's DbException. createException wraps any other error; a DbException passes
  /// through unchanged.
  /// </summary>
  public class CDataException : DbException {
    internal CDataException(int code, string message, Exception inner) : base(message, inner) {
      HResult = code;
    }

    internal static Exception createException(Exception e) {
      if (e is DbException)
        return e;
      rds210v.Pq scriptError = e as rds210v.Pq;
      if (scriptError != null)
        return new CDataException(500, "[" + scriptError.Code + "] " + e.Message, e);
      return new CDataException(500, e.Message, e);
    }
  }
}
