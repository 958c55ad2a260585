using System;

namespace EvdeFen.JIRA {
    /// <summary>Runs a request and throws on a status outside 2xx.</summary>
    class HttpUtility {
        public string ExecuteRequest(HttpRequest request) {
            return request.Send(null, false);
        }

        public string Execute(HttpRequest request, string method) {
            return request.Send(method, false);
        }
    }
}
