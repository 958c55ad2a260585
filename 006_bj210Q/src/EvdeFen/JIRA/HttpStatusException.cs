using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>An HTTP reply outside 2xx; its status is kept for callers that test it.</summary>
    class HttpStatusException : EvdeFenException {
        private readonly int _statusCode;

        public HttpStatusException(int statusCode, string message) : base(statusCode.ToString(), message) {
            _statusCode = statusCode;
        }

        public int GetStatusCode() {
            return _statusCode;
        }
    }
}
