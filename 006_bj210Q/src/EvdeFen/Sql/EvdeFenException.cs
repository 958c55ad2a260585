using System;
using EvdeFen.Sql;

namespace EvdeFen.Sql {
    /// <summary>
    /// Carries a string error code, such as "500", alongside the message.
    /// </summary>
    class EvdeFenException : Exception {
        private readonly string _code;

        public EvdeFenException(string code, string message) : base(message) {
            _code = code;
        }

        public string GetCode() {
            return _code;
        }
    }
}
