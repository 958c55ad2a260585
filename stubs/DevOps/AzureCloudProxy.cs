// Stand-in for the way to the fixed cloud hosts that 003_DevOpsConnector names (dev.azure.com,
// vsrm.dev.azure.com, analytics.dev.azure.com for the service, login.microsoftonline.com for
// the OAuth token). It is the HTTP proxy that the part's ProxyServer/ProxyPort settings point at:
// a TcpListener on 127.0.0.1 (a free port) that answers CONNECT, ends the TLS itself with the
// certificate it is given (the part trusts it through its SSLServerCert setting), and hands each
// request, path unchanged, to the DevOpsServer stand-in ({org}/_apis/..., {org}/{project}/_odata/...,
// {tenant}/oauth2/token). Other hosts are refused.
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

namespace Stubs.DevOps {
  public sealed class AzureCloudProxy : IDisposable {
    private static readonly string[] Hosts = { "dev.azure.com", "vsrm.dev.azure.com", "analytics.dev.azure.com", "login.microsoftonline.com" };
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly DevOpsServer server;
    private readonly X509Certificate2 certificate;

    /// <summary>The hosts reached through CONNECT, in order.</summary>
    public readonly ConcurrentQueue<string> Connected = new ConcurrentQueue<string>();

    public AzureCloudProxy(DevOpsServer server, X509Certificate2 certificate) {
      this.server = server;
      this.certificate = certificate;
      listener.Start();
      Port = ((IPEndPoint)listener.LocalEndpoint).Port;
      new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port { get; private set; }

    public void Dispose() {
      listener.Stop();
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
          string[] requestLine = head[0].Split(' ');
          if (requestLine[0] != "CONNECT") {
            Write(stream, 405, "text/plain", Encoding.ASCII.GetBytes("only CONNECT"));
            return;
          }
          string host = requestLine[1].Split(':')[0];
          Connected.Enqueue(host);
          if (!Hosts.Contains(host, StringComparer.OrdinalIgnoreCase)) {
            Write(stream, 403, "text/plain", Encoding.ASCII.GetBytes("no such host here"));
            return;
          }
          byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
          stream.Write(ok, 0, ok.Length);
          using (SslStream tls = new SslStream(stream, false)) {
            tls.AuthenticateAsServer(certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
            Forward(tls);
          }
        } catch (Exception) {
        }
      }
    }

    private void Forward(Stream tls) {
      List<string> head = ReadHead(tls);
      string[] requestLine = head[0].Split(' ');
      Dictionary<string, string> headers = head.Skip(1).Where(l => l.Contains(":")).ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim(), StringComparer.OrdinalIgnoreCase);
      string length;
      byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
      for (int read = 0; read < body.Length;) {
        int n = tls.Read(body, read, body.Length - read);
        if (n <= 0) break;
        read += n;
      }
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(server.Url + requestLine[1]);
      request.Method = requestLine[0];
      foreach (KeyValuePair<string, string> header in headers) {
        if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = header.Value;
        else if (header.Key.Equals("Accept", StringComparison.OrdinalIgnoreCase)) request.Accept = header.Value;
        else if (header.Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || header.Key.StartsWith("X-", StringComparison.OrdinalIgnoreCase) || header.Key.StartsWith("OData-", StringComparison.OrdinalIgnoreCase)) request.Headers[header.Key] = header.Value;
      }
      if (body.Length > 0) {
        using (Stream upload = request.GetRequestStream()) upload.Write(body, 0, body.Length);
      }
      HttpWebResponse response;
      try {
        response = (HttpWebResponse)request.GetResponse();
      } catch (WebException ex) when (ex.Response is HttpWebResponse) {
        response = (HttpWebResponse)ex.Response;
      }
      using (response)
      using (MemoryStream memory = new MemoryStream()) {
        response.GetResponseStream().CopyTo(memory);
        Write(tls, (int)response.StatusCode, response.ContentType, memory.ToArray());
      }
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

    private static void Write(Stream stream, int status, string contentType, byte[] body) {
      byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status < 400 ? "OK" : "Error") + "\r\nContent-Type: " + (contentType ?? "application/json") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
      stream.Write(head, 0, head.Length);
      stream.Write(body, 0, body.Length);
      stream.Flush();
    }
  }
}
