using System;

namespace bj210Q {
    /// <summary>Errors: Create builds the engine's exception with a code and a formatted message.</summary>
    static class ErrorFactory {
        public static Exception Create(string code, string message) { return new Eq(code, message); }
        public static Exception Create(string code, string message, object[] args) { return new Eq(code, args == null ? message : string.Format(message, args)); }
    }
}
