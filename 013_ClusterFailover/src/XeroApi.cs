using System;
using System.IO;
using System.Net;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// Sends requests to the accounting API. Its address is http://Server:Port/api.xro/2.0/ when
  /// the connection names a Server (the cluster's server list answers it), else the API's own
  /// address. Requests carry the OAuth access token and the tenant (xero-tenant-id), and go
  /// through the connection's ProxyServer/ProxyPort when it names one.
  /// </summary>
  internal static class XeroApi {
    internal const string DefaultApiRoot = "https://api.xero.com/api.xro/2.0/";
    internal const string ApiPath = "/api.xro/2.0/";

    /// <summary>The root address of the API as the connection names it now.</summary>
    internal static string GetApiRoot(IDataConnection connection) {
      string server = connection.GetConnectionProperty("Server");
      if (StringHelper2.IsNullOrEmpty(server))
        return DefaultApiRoot;
      return GetHostRoot(connection).TrimEnd('/') + ApiPath;
    }

    /// <summary>The address of the API's host, where its tenant list (connections) is.</summary>
    internal static string GetHostRoot(IDataConnection connection) {
      string server = connection.GetConnectionProperty("Server");
      if (StringHelper2.IsNullOrEmpty(server))
        return DefaultApiRoot.Substring(0, DefaultApiRoot.Length - ApiPath.Length + 1);
      string port = connection.GetConnectionProperty("Port");
      string host = server.IndexOf(':') >= 0 && !server.StartsWith("[") ? "[" + server + "]" : server;
      return "http://" + host + (StringHelper2.IsNullOrEmpty(port) ? "" : ":" + port) + "/";
    }

    /// <summary>
    /// Sends a request through the proxy the connection names (ProxyServer, ProxyPort), and
    /// accepts the server certificate SSLServerCert names besides the system's trusted ones: "*"
    /// any, else the certificate's thumbprint.
    /// </summary>
    internal static void ApplyProxy(IDataConnection connection, HttpWebRequest request) {
      string proxy = connection.GetConnectionProperty("ProxyServer");
      if (!StringHelper2.IsNullOrEmpty(proxy))
        request.Proxy = new WebProxy(proxy, StringHelper2.ToInt(connection.GetConnectionProperty("ProxyPort"), 80));
      string accepted = connection.GetConnectionProperty("SSLServerCert");
      if (!StringHelper2.IsNullOrEmpty(accepted)) {
        request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
          errors == System.Net.Security.SslPolicyErrors.None || accepted == "*"
          || (certificate != null && string.Equals(accepted.Replace(":", "").Replace(" ", ""), certificate.GetCertHashString(), StringComparison.OrdinalIgnoreCase));
      }
    }

    /// <summary>
    /// Sends one request and returns the reply's text. An HTTP error reply becomes a XeroException
    /// with the reply's status; no reply at all becomes a ConnectionLostException.
    /// </summary>
    internal static string Send(IDataConnection connection, string method, string resource, string body) {
      return Send(connection, method, resource, body, null);
    }

    /// <summary>Sends one request for a tenant: the one named, else the connection's Tenant.</summary>
    internal static string Send(IDataConnection connection, string method, string resource, string body, string tenantId) {
      return SendTo(connection, GetApiRoot(connection), method, resource, body, tenantId, null);
    }

    /// <summary>Reads records changed since a time (the If-Modified-Since header), for a tenant.</summary>
    internal static string Read(IDataConnection connection, string resource, string tenantId, string modifiedSince) {
      return SendTo(connection, GetApiRoot(connection), "GET", resource, null, tenantId, modifiedSince);
    }

    /// <summary>Sends one request to an address under the given root.</summary>
    internal static string SendTo(IDataConnection connection, string root, string method, string resource, string body, string tenantId, string modifiedSince) {
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(root + resource);
      ApplyProxy(connection, request);
      request.Method = method;
      request.Accept = resource.StartsWith("connections", StringComparison.Ordinal) ? "application/json" : "application/xml";
      request.Timeout = StringHelper2.ToInt(connection.GetConnectionProperty("Timeout"), 60) * 1000;
      string token = connection.GetConnectionProperty("OAuthAccessToken");
      if (!StringHelper2.IsNullOrEmpty(token))
        request.Headers["Authorization"] = "Bearer " + token;
      string tenant = StringHelper2.ValueOrDefault(tenantId, connection.GetConnectionProperty("Tenant"));
      if (!StringHelper2.IsNullOrEmpty(tenant))
        request.Headers["xero-tenant-id"] = tenant;
      DateParser since = StringHelper2.IsNullOrEmpty(modifiedSince) ? null : DateParser.Parse(modifiedSince, true, false);
      if (since != null)
        request.IfModifiedSince = DateTime.Parse(since.Format("yyyy-MM-dd'T'HH:mm:ss", true), System.Globalization.CultureInfo.InvariantCulture);
      try {
        if (body != null) {
          request.ContentType = "application/xml";
          using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            writer.Write(body);
        }
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
          return reader.ReadToEnd();
      } catch (WebException ex) {
        HttpWebResponse reply = ex.Response as HttpWebResponse;
        if (reply == null)
          throw new ConnectionLostException("The server " + root + " cannot be reached: " + ex.Message, ex);
        string text;
        using (StreamReader reader = new StreamReader(reply.GetResponseStream()))
          text = reader.ReadToEnd();
        throw new XeroException("Xero", "The server answered " + (int)reply.StatusCode + ": " + text, ex);
      }
    }
  }
}
