// Stand-in for the way to the fixed cloud hosts that 003_DevOpsConnector names (dev.azure.com,
// vsrm.dev.azure.com, analytics.dev.azure.com for the service, login.microsoftonline.com for
// the OAuth token). It is the HTTP proxy that the part's ProxyServer/ProxyPort settings point at
// (the CONNECT handling and the TLS ending are Stubs.Tls.TlsEndingProxy's), and hands each
// request, path unchanged, to the DevOpsServer stand-in ({org}/_apis/..., {org}/{project}/_odata/...,
// {tenant}/oauth2/token), its links written with the cloud host the request came in on. Other hosts are refused.
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Stubs.Tls;

namespace Stubs.DevOps {
  public sealed class AzureCloudProxy : TlsEndingProxy {
    private static readonly string[] Hosts = { "dev.azure.com", "vsrm.dev.azure.com", "analytics.dev.azure.com", "login.microsoftonline.com" };
    private readonly DevOpsServer server;

    public AzureCloudProxy(DevOpsServer server, X509Certificate2 certificate, int port = 0) : base(certificate, port) {
      this.server = server;
    }

    protected override Reply Refuse(string authority) {
      return Hosts.Contains(authority.Split(':')[0], StringComparer.OrdinalIgnoreCase) ? null : new Reply(403, "text/plain", "no such host here");
    }

    protected override Reply Answer(Request request) {
      // The server's links (in its JSON) name the address the request came in on: https://{the cloud host}.
      Reply reply = Forward(request, server.Url, request.Target);
      if (reply.ContentType == null || reply.ContentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) < 0) return reply;
      return new Reply(reply.Status, reply.ContentType, Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(reply.Body).Replace(server.Url, "https://" + request.Host)));
    }
  }
}
