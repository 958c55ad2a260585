// Stand-in for the token service that 007_cos210O (the Microsoft Project provider) names at a fixed host,
// https://accounts.accesscontrol.windows.net/<realm>/tokens/OAuth/2. The part names the host, so this is the HTTP
// proxy that its ProxyServer/ProxyPort settings point at (the CONNECT handling and the TLS ending are
// Stubs.Tls.TlsEndingProxy's); it lets CONNECT reach that host only, and answers the token requests from what it keeps in memory: one registered app (client id,
// secret, callback URL), the codes it issued (as the site's authorize page would), and the refresh tokens it issued.
// Grants: authorization_code, refresh_token and client_credentials; each access token issued is handed to the
// ProjectServer, which then accepts it as a bearer token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Script.Serialization;
using Stubs.Tls;

namespace Stubs.Project {
  public sealed class AccessControlService : TlsEndingProxy {
    public const string Host = "accounts.accesscontrol.windows.net";
    private readonly ProjectServer site;
    private readonly object gate = new object();
    private readonly HashSet<string> codes = new HashSet<string>();
    private readonly HashSet<string> refreshTokens = new HashSet<string>();
    public string ClientId = "app-1", ClientSecret = "app-secret-1", CallbackUrl = "http://localhost:33333/";
    /// <summary>Every request as "METHOD path", after the CONNECT that carried it.</summary>
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
    /// <summary>The form of every token request, in order.</summary>
    public readonly ConcurrentQueue<Dictionary<string, string>> Forms = new ConcurrentQueue<Dictionary<string, string>>();

    public AccessControlService(ProjectServer site, X509Certificate2 certificate, int port = 0) : base(certificate, port) {
      this.site = site;
    }

    /// <summary>A code, as the site's authorize page hands one to the callback URL once the user agrees.</summary>
    public string IssueCode() {
      string code = "code-" + Guid.NewGuid().ToString("N");
      lock (gate) codes.Add(code);
      return code;
    }

    protected override Reply Refuse(string authority) {
      return authority.Equals(Host + ":443", StringComparison.OrdinalIgnoreCase) ? null : Json(502, new Dictionary<string, object> { { "error", "unknown host " + authority } });
    }

    protected override Reply Answer(Request request) {
      Requests.Enqueue(request.Method + " " + request.Target);
      string realm = site.Realm;
      if (request.Method != "POST" || !request.Target.Equals("/" + realm + "/tokens/OAuth/2", StringComparison.OrdinalIgnoreCase)) {
        return Json(404, Error("invalid_request", "ACS90005: No token address for " + request.Target + "."));
      }
      Dictionary<string, string> form = Encoding.UTF8.GetString(request.Body).Split('&').Where(p => p.Contains("=")).ToDictionary(p => Uri.UnescapeDataString(p.Substring(0, p.IndexOf('='))), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
      Forms.Enqueue(form);
      string value;
      string clientId = form.TryGetValue("client_id", out value) ? value : "";
      if ((clientId != ClientId && clientId != ClientId + "@" + realm) || !form.TryGetValue("client_secret", out value) || value != ClientSecret) {
        return Json(401, Error("invalid_client", "ACS50012: Authentication failed for the client."));
      }
      string siteHost = new Uri(site.Url).Authority;
      if (form.TryGetValue("resource", out value) && !(value.StartsWith(site.ResourcePrincipal + "/" + siteHost) && value.EndsWith("@" + realm))) {
        return Json(400, Error("invalid_resource", "ACS50001: The resource " + value + " is not known."));
      }
      string grant = form.TryGetValue("grant_type", out value) ? value : "";
      bool refreshable = true;
      lock (gate) {
        if (grant == "authorization_code") {
          string redirect;
          if (!form.TryGetValue("code", out value) || !codes.Remove(value) || !form.TryGetValue("redirect_uri", out redirect) || redirect != CallbackUrl) {
            return Json(400, Error("invalid_grant", "ACS50008: The authorization code is not valid."));
          }
        } else if (grant == "refresh_token") {
          if (!form.TryGetValue("refresh_token", out value) || !refreshTokens.Remove(value)) {
            return Json(400, Error("invalid_grant", "ACS50008: The refresh token is not valid."));
          }
        } else if (grant == "client_credentials") {
          refreshable = false;
        } else {
          return Json(400, Error("unsupported_grant_type", "ACS70003: The grant type " + grant + " is not supported."));
        }
      }
      string access = "acs-" + Guid.NewGuid().ToString("N");
      site.AcceptToken(access);
      Dictionary<string, object> reply = new Dictionary<string, object> { { "token_type", "Bearer" }, { "access_token", access }, { "expires_in", "3599" } };
      if (refreshable) {
        string refresh = "refresh-" + Guid.NewGuid().ToString("N");
        lock (gate) refreshTokens.Add(refresh);
        reply["refresh_token"] = refresh;
      }
      return Json(200, reply);
    }

    private static Dictionary<string, object> Error(string code, string description) {
      return new Dictionary<string, object> { { "error", code }, { "error_description", description } };
    }

    private static Reply Json(int status, object reply) {
      return new Reply(status, "application/json; charset=utf-8", new JavaScriptSerializer().Serialize(reply));
    }
  }
}
