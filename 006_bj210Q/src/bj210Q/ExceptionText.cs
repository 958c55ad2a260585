using System;

namespace bj210Q {
    /// <summary>
    /// Returns only the message; the type, inner exception and stack trace are dropped.
    /// </summary>
    static class ExceptionText { public static string GetMessage(Exception ex) { return ex.Message; } }
}
