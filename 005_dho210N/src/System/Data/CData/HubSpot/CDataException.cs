using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// The provider's DbException. CreateException wraps any other error; a DbException passes
  /// through unchanged.
  /// </summary>
  public class CDataException : DbException {
    internal CDataException(int code, string message, Exception inner) : base(message, inner) {
      HResult = code;
    }

    internal static Exception CreateException(Exception e) {
      if (e is DbException)
        return e;
      return new CDataException(500, e.Message, e);
    }
  }
}
