// Stand-in for the way to Atlassian's fixed hosts (auth.atlassian.com, api.atlassian.com), which 006_bj210Q names
// for OAuth 2.0 and for cloud sites. It is the HTTP proxy that the part's ProxyServer/ProxyPort settings point at
// (the CONNECT handling and the TLS ending are Stubs.Tls.TlsEndingProxy's), and hands each request to the
// JiraStandIn: the token addresses as they are, and api.atlassian.com/ex/jira/{cloudId}/rest/... as the site's own /rest/...
using System.Security.Cryptography.X509Certificates;
using Stubs.Tls;

namespace Stubs.Jira {
    public sealed class AtlassianProxy : TlsEndingProxy {
        private readonly JiraStandIn _site;

        public AtlassianProxy(JiraStandIn site, X509Certificate2 certificate) : base(certificate) {
            _site = site;
        }

        protected override Reply Answer(Request request) {
            string host = request.Host;
            string path = request.Target;
            string prefix = "/ex/jira/" + _site.CloudId + "/";
            if (host == "api.atlassian.com" && path.StartsWith("/ex/jira/")) {
                if (!path.StartsWith(prefix)) {
                    return new Reply(404, "application/json", "{\"errorMessages\":[\"No site with that cloud id.\"]}");
                }
                path = "/" + path.Substring(prefix.Length);
            } else if (!(host == "auth.atlassian.com" && path.StartsWith("/oauth/token")) && !(host == "api.atlassian.com" && path.StartsWith("/oauth/token/accessible-resources"))) {
                return new Reply(404, "text/plain", "no such address");
            }
            return Forward(request, _site.Url, path);
        }
    }
}
