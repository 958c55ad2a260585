// Stand-in for the token service that 007_cos210O (the Microsoft Project provider) names at a fixed host,
// https://accounts.accesscontrol.windows.net/<realm>/tokens/OAuth/2. The part names the host, so this is the HTTP
// proxy that its ProxyServer/ProxyPort settings point at: a TcpListener on 127.0.0.1 (a free port) that answers
// CONNECT to that host only, ends the TLS itself with the certificate it is given (the part accepts it through
// SSLServerCert), and answers the token requests from what it keeps in memory: one registered app (client id,
// secret, callback URL), the codes it issued (as the site's authorize page would), and the refresh tokens it issued.
// Grants: authorization_code, refresh_token and client_credentials; each access token issued is handed to the
// ProjectServer, which then accepts it as a bearer token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Stubs.Project {
  public sealed class AccessControlService : IDisposable {
    public const string Host = "accounts.accesscontrol.windows.net";
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly ProjectServer site;
    private readonly X509Certificate2 certificate;
    private readonly object gate = new object();
    private readonly HashSet<string> codes = new HashSet<string>();
    private readonly HashSet<string> refreshTokens = new HashSet<string>();
    public string ClientId = "app-1", ClientSecret = "app-secret-1", CallbackUrl = "http://localhost:33333/";
    /// <summary>Every request as "METHOD path", after the CONNECT that carried it.</summary>
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
    /// <summary>The form of every token request, in order.</summary>
    public readonly ConcurrentQueue<Dictionary<string, string>> Forms = new ConcurrentQueue<Dictionary<string, string>>();

    public AccessControlService(ProjectServer site, X509Certificate2 certificate) {
      this.site = site;
      this.certificate = certificate;
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port { get; private set; }

    /// <summary>A code, as the site's authorize page hands one to the callback URL once the user agrees.</summary>
    public string IssueCode() {
      string code = "code-" + Guid.NewGuid().ToString("N");
      lock (gate) codes.Add(code);
      return code;
    }

    private void Serve() {
      while (true) {
        TcpClient client;
        try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
        ThreadPool.QueueUserWorkItem(_ => Handle(client));
      }
    }

    private void Handle(TcpClient client) {
      using (client) {
        try {
          NetworkStream stream = client.GetStream();
          List<string> head = ReadHead(stream);
          string[] line = head[0].Split(' ');
          if (line[0] != "CONNECT") { Write(stream, 405, new Dictionary<string, object> { { "error", "only CONNECT" } }); return; }
          if (!line[1].Equals(Host + ":443", StringComparison.OrdinalIgnoreCase)) { Write(stream, 502, new Dictionary<string, object> { { "error", "unknown host " + line[1] } }); return; }
          byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
          stream.Write(ok, 0, ok.Length);
          using (SslStream tls = new SslStream(stream, false)) {
            tls.AuthenticateAsServer(certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
            Answer(tls, ReadHead(tls));
          }
        } catch (Exception) {
        }
      }
    }

    private void Answer(Stream tls, List<string> head) {
      string[] line = head[0].Split(' ');
      Dictionary<string, string> headers = head.Skip(1).Where(l => l.Contains(":")).ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
      string length;
      byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
      for (int read = 0; read < body.Length;) {
        int n = tls.Read(body, read, body.Length - read);
        if (n <= 0) break;
        read += n;
      }
      Requests.Enqueue(line[0] + " " + line[1]);
      string realm = site.Realm;
      if (line[0] != "POST" || !line[1].Equals("/" + realm + "/tokens/OAuth/2", StringComparison.OrdinalIgnoreCase)) {
        Write(tls, 404, Error("invalid_request", "ACS90005: No token address for " + line[1] + "."));
        return;
      }
      Dictionary<string, string> form = Encoding.UTF8.GetString(body).Split('&').Where(p => p.Contains("=")).ToDictionary(p => Uri.UnescapeDataString(p.Substring(0, p.IndexOf('='))), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
      Forms.Enqueue(form);
      string value;
      string clientId = form.TryGetValue("client_id", out value) ? value : "";
      if ((clientId != ClientId && clientId != ClientId + "@" + realm) || !form.TryGetValue("client_secret", out value) || value != ClientSecret) {
        Write(tls, 401, Error("invalid_client", "ACS50012: Authentication failed for the client."));
        return;
      }
      string siteHost = new Uri(site.Url).Authority;
      if (form.TryGetValue("resource", out value) && !(value.StartsWith(site.ResourcePrincipal + "/" + siteHost) && value.EndsWith("@" + realm))) {
        Write(tls, 400, Error("invalid_resource", "ACS50001: The resource " + value + " is not known."));
        return;
      }
      string grant = form.TryGetValue("grant_type", out value) ? value : "";
      bool refreshable = true;
      lock (gate) {
        if (grant == "authorization_code") {
          string redirect;
          if (!form.TryGetValue("code", out value) || !codes.Remove(value) || !form.TryGetValue("redirect_uri", out redirect) || redirect != CallbackUrl) {
            Write(tls, 400, Error("invalid_grant", "ACS50008: The authorization code is not valid."));
            return;
          }
        } else if (grant == "refresh_token") {
          if (!form.TryGetValue("refresh_token", out value) || !refreshTokens.Remove(value)) {
            Write(tls, 400, Error("invalid_grant", "ACS50008: The refresh token is not valid."));
            return;
          }
        } else if (grant == "client_credentials") {
          refreshable = false;
        } else {
          Write(tls, 400, Error("unsupported_grant_type", "ACS70003: The grant type " + grant + " is not supported."));
          return;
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
      Write(tls, 200, reply);
    }

    private static Dictionary<string, object> Error(string code, string description) {
      return new Dictionary<string, object> { { "error", code }, { "error_description", description } };
    }

    private static List<string> ReadHead(Stream stream) {
      List<string> lines = new List<string>();
      StringBuilder line = new StringBuilder();
      while (true) {
        int b = stream.ReadByte();
        if (b < 0) throw new IOException("closed");
        if (b == '\n') {
          string text = line.ToString().TrimEnd('\r');
          if (text.Length == 0) return lines;
          lines.Add(text);
          line.Clear();
        } else {
          line.Append((char)b);
        }
      }
    }

    private static void Write(Stream stream, int status, object reply) {
      byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(reply));
      byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status < 400 ? "OK" : "Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
      stream.Write(head, 0, head.Length);
      stream.Write(body, 0, body.Length);
      stream.Flush();
    }

    public void Dispose() {
      listener.Stop();
    }
  }
}
