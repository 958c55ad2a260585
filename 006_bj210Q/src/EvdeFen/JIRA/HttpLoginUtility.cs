using System;

namespace EvdeFen.JIRA {
    /// <summary>Runs a login request: a redirect is the usual answer and counts as success.</summary>
    class HttpLoginUtility {
        public string Execute(HttpRequest request, string method) {
            return request.Send(method, true);
        }
    }
}
